/*
 * Renderer for LineSpacingLabel that applies the element's LineSpacing to the native TextView each
 * time the element changes, then re-lays out the control.
 */
using Android.Util;
using Bravatec.Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(LineSpacingLabel), typeof(Bravatec.Xamarin.Droid.LineSpacingLabelRenderer))]

namespace Bravatec.Xamarin.Droid
{
    public class LineSpacingLabelRenderer : LabelRenderer
    {
        protected LineSpacingLabel LineSpacingLabel { get; private set; }

        protected override void OnElementChanged(ElementChangedEventArgs<global::Xamarin.Forms.Label> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null) LineSpacingLabel = (LineSpacingLabel)Element;
            Control.SetLineSpacing(1, (float)LineSpacingLabel.LineSpacing);
            UpdateLayout();
        }
    }
}
