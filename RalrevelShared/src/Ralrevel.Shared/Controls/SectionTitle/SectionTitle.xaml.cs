/*
 * A content view that shows its bindable Text in a label named Title, which its XAML defines.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Controls.SectionTitle
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SectionTitle : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(propertyName: "Text", returnType: typeof(string), declaringType: typeof(string), defaultValue: null);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public SectionTitle()
        {
            InitializeComponent();

            // This binding uses the view itself as its source, so the label shows Text and follows
            // later changes to it. It must come after InitializeComponent, because that call
            // creates Title.
            Title.SetBinding(Label.TextProperty, new Binding("Text", BindingMode.Default, null, null, null, this));
        }
    }
}
