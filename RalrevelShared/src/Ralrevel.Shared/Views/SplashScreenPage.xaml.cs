/*
 * Splash screen page that can pass an optional screen string on through SetNavigationData.
 */
using Ralrevel.Shared.Core.Pages;
using Ralrevel.Shared.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SplashScreenPage : BaseContentPage<SplashScreenViewModel>
    {
        public SplashScreenPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to this() so the components are initialized before the data is set.
        /// </summary>
        public SplashScreenPage(string screen) : this()
        {
            SetNavigationData(screen);
        }
    }
}
