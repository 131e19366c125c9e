/*
 * A Label with a bindable double LineSpacing that defaults to 1; bindings and styles can set it
 * like any other property.
 */
using Xamarin.Forms;

namespace Bravatec.Xamarin.Forms
{
    public class LineSpacingLabel : Label
    {
        public static readonly BindableProperty LineSpacingProperty =
            BindableProperty.Create(nameof(LineSpacing), typeof(double), typeof(LineSpacingLabel), 1d);

        public double LineSpacing
        {
            get { return (double)GetValue(LineSpacingProperty); }
            set { SetValue(LineSpacingProperty, value); }
        }
    }
}
