/*
 * Renderer for PickerExtended that copies the element's background, text and placeholder colours
 * onto the native control once the base renderer has created it. Nothing is applied when the
 * element or control is missing.
 */
using Bravatec.Xamarin.Forms;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(PickerExtended), typeof(Bravatec.Xamarin.Droid.PickerExtendedRenderer))]

namespace Bravatec.Xamarin.Droid
{
	public class PickerExtendedRenderer : PickerRenderer
	{
        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            if (Element == null || Control == null)
                return;

            Control.SetBackgroundColor(((PickerExtended)Element).BackgroundColor.ToAndroid());
            Control.SetTextColor(((PickerExtended)Element).TextColor.ToAndroid());
            Control.SetHintTextColor(((PickerExtended)Element).PlaceholderTextColor.ToAndroid());
        }
	}
}
