/*
 * A popup page whose content comes from its XAML, which the constructor builds.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Controls.Loader
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoaderView : PopupPage
    {
        public LoaderView()
        {
            InitializeComponent();
        }
    }
}
