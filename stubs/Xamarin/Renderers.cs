// Stand-in for the Android half of Xamarin.Forms: renderer bases, image source handlers, and the platform.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Internals;
using AColor = Android.Graphics.Color;
using AView = Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer : IRegisterable
    {
        AView View { get; }

        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) => (OldElement, NewElement) = (oldElement, newElement);

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public abstract class ViewRenderer<TView, TNativeView> : ViewGroup, IVisualElementRenderer where TView : View where TNativeView : AView, new()
    {
        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }
        public AView View => this;

        public void SetElement(VisualElement element)
        {
            TView oldElement = Element;
            Element = (TView)element;
            OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, Element));
        }

        /// <summary>
        /// Creates and adds a TNativeView when there is none, whereas in Xamarin.Forms the base
        /// leaves this to the renderer, which calls SetNativeControl.
        /// </summary>
        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            if (Control != null)
                return;
            Control = new TNativeView();
            AddView(Control);
        }

        public void UpdateLayout() => Control.Layout(0, 0, Width, Height);
    }

    /// <summary>
    /// This renderer and the others below copy no element property onto the control, unlike those
    /// of Xamarin.Forms.
    /// </summary>
    public class DatePickerRenderer : ViewRenderer<DatePicker, EditText>
    {
    }

    public class PickerRenderer : ViewRenderer<Picker, EditText>
    {
    }

    public class LabelRenderer : ViewRenderer<Label, TextView>
    {
    }

    public class ListViewRenderer : ViewRenderer<ListView, global::Android.Widget.ListView>
    {
    }

    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
    }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self) => AColor.Argb((int)(255 * self.A), (int)(255 * self.R), (int)(255 * self.G), (int)(255 * self.B));
    }

    public interface IImageSourceHandler : IRegisterable
    {
        Task<Bitmap> LoadImageAsync(ImageSource imagesource, Context context, CancellationToken cancelationToken = default);
    }

    public sealed class FileImageSourceHandler : IImageSourceHandler
    {
        public Task<Bitmap> LoadImageAsync(ImageSource imagesource, Context context, CancellationToken cancelationToken = default) => Task.FromResult(BitmapFactory.DecodeFile(((FileImageSource)imagesource).File));
    }

    public sealed class StreamImagesourceHandler : IImageSourceHandler
    {
        public async Task<Bitmap> LoadImageAsync(ImageSource imagesource, Context context, CancellationToken cancelationToken = default) => BitmapFactory.DecodeStream(await ((StreamImageSource)imagesource).Stream(cancelationToken));
    }

    public sealed class ImageLoaderSourceHandler : IImageSourceHandler
    {
        public async Task<Bitmap> LoadImageAsync(ImageSource imagesource, Context context, CancellationToken cancelationToken = default)
        {
            // Downloads with a new HttpClient and no cache, whereas Xamarin.Forms reads through
            // UriImageSource and its cache.
            byte[] data = await new HttpClient().GetByteArrayAsync(((UriImageSource)imagesource).Uri, cancelationToken);
            return BitmapFactory.DecodeByteArray(data, 0, data.Length);
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public static class Platform
    {
        public static List<AlertArguments> Alerts { get; } = new List<AlertArguments>();

        // The host's answer to alerts: true for accept, false for cancel.
        public static bool AlertAnswer { get; set; }

        /// <summary>
        /// Alerts are recorded and answered at once with AlertAnswer instead of being shown as a
        /// dialog, as Xamarin.Forms does.
        /// </summary>
        public static void SetPage(Page page)
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(Alerts, Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(Alerts, Page.AlertSignalName, (sender, arguments) =>
            {
                Alerts.Add(arguments);
                arguments.SetResult(AlertAnswer);
            });
            page.IsPlatformEnabled = true;
        }

        public static IVisualElementRenderer CreateRenderer(VisualElement element)
        {
            var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element);
            renderer.SetElement(element);
            return renderer;
        }
    }
}
