/*
 * A Label with an extra bindable float for letter spacing. The class only stores the value and
 * holds no code that applies it.
 */
using Xamarin.Forms;

namespace Ralrevel.Shared.Controls.LetterSpacingLabel
{
    public class LetterSpacingLabel : Label
    {
        /// <summary>
        /// The default is 0f, meaning no added spacing, written as a float to match the declared
        /// type.
        /// </summary>
        public static readonly BindableProperty LetterSpacingProperty = BindableProperty.Create(propertyName: "LetterSpacing", returnType: typeof(float), declaringType: typeof(LetterSpacingLabel), defaultValue: 0f);
        public float LetterSpacing
        {
            get => (float)GetValue(LetterSpacingProperty);
            set => SetValue(LetterSpacingProperty, value);
        }
    }
}
