/*
 * A StackLayout that carries the two colors and the direction of a gradient as bindable
 * properties, so XAML, styles and bindings can set them. The class only stores these values and
 * holds no drawing code itself.
 */
using Xamarin.Forms;

namespace Ralrevel.Shared.Controls.Gradient
{
    public class GradientLayout : StackLayout
    {
        /// <summary>
        /// Both colors default to white, so the gradient runs from white to white until at least
        /// one color is changed.
        /// </summary>
        public static readonly BindableProperty StartColorProperty = BindableProperty.Create(propertyName: "StartColorProperty", returnType: typeof(Color), declaringType: typeof(GradientLayout), defaultValue: Color.White);
        public static readonly BindableProperty EndColorProperty = BindableProperty.Create(propertyName: "EndColorProperty", returnType: typeof(Color), declaringType: typeof(GradientLayout), defaultValue: Color.White);
        /// <summary>
        /// The orientation defaults to vertical when it is not set.
        /// </summary>
        public static readonly BindableProperty GradientOrientationProperty = BindableProperty.Create(propertyName: "GradientOrientation", returnType: typeof(GradientOrientationType), declaringType: typeof(GradientLayout), defaultValue: GradientOrientationType.Vertical);

        /// <summary>
        /// Each wrapper reads and writes through the bindable store, so a value set in code and one
        /// set by a binding are the same value.
        /// </summary>
        public Color StartColor
        {
            get => (Color)GetValue(StartColorProperty);
            set => SetValue(StartColorProperty, value);
        }

        public Color EndColor
        {
            get => (Color)GetValue(EndColorProperty);
            set => SetValue(EndColorProperty, value);
        }

        public GradientOrientationType GradientOrientation
        {
            get => (GradientOrientationType)GetValue(GradientOrientationProperty);
            set => SetValue(GradientOrientationProperty, value);
        }
    }
}
