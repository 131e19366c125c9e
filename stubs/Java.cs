// Stand-in for the Java runtime under Android's bindings: the base of its objects, and files.
namespace Java.Lang
{
    public class Object : System.IDisposable
    {
        public virtual void Dispose() => System.GC.SuppressFinalize(this);
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) => Path = path;

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
    }
}
