/*
 * Code-behind for a support page whose XAML is compiled at build time.
 */
using Ralrevel.Shared.ViewModels.Support;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Views.Support
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupportPage
    {
        public SupportPage()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
