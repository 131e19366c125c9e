/*
 * Android renderer registered for ColorDatePicker: after the base DatePickerRenderer builds the
 * native control, it copies the element's TextColor onto that control's text.
 */
using Bravatec.Xamarin.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;

[assembly: ExportRenderer(typeof(ColorDatePicker), typeof(Bravatec.Xamarin.Droid.ColorDatePickerRenderer))]

namespace Bravatec.Xamarin.Droid
{
    public class ColorDatePickerRenderer : DatePickerRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<global::Xamarin.Forms.DatePicker> e)
        {
            base.OnElementChanged(e);

            // Skips colouring while the renderer is detached or before a native control exists,
            // since the cast and SetTextColor need both.
            if (Element == null || Control == null)
                return;

            Control.SetTextColor(((ColorDatePicker)Element).TextColor.ToAndroid());
        }
    }
}
