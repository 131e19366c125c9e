/*
 * A Picker with a bindable PlaceholderTextColor; its default, Color.Default, stands for the
 * platform's own colour rather than a fixed one.
 */
using Xamarin.Forms;

namespace Bravatec.Xamarin.Forms
{
    public class PickerExtended : Picker
    {
        public static readonly BindableProperty PlaceholderTextColorProperty =
            BindableProperty.Create(nameof(PlaceholderTextColor), typeof(Color), typeof(PickerExtended), Color.Default);

        public Color PlaceholderTextColor
        {
            get { return (Color)GetValue(PlaceholderTextColorProperty); }
            set { SetValue(PlaceholderTextColorProperty, value); }
        }
    }
}
