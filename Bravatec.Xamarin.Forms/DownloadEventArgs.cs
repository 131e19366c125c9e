/*
 * Carries a document download's outcome to a callback: its reference, whether it completed, the
 * file and folder it landed in, any exception, and the HasIntented flag.
 */
using System;
using PCLStorage;

namespace Bravatec.Xamarin.Forms
{
    public class DownloadEventArgs : EventArgs
    {
        public Guid Refrence { get; set; }

        public bool Complete { get; set; }

        public string FilePath { get; set; }

        public IFile File { get; set; }

        public IFolder FileFolder { get; set; }

        public Exception Exception { get; set; }

        public Action<DownloadEventArgs> Callback { get; set; }

        public bool HasIntented { get; set; }
    }
}
