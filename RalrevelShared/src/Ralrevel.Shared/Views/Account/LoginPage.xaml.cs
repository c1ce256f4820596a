/*
 * Exposes one lazily created login page through a static property, and its private constructor
 * loads the compiled XAML before setting a title.
 */
using Ralrevel.Shared.Core.Pages;
using Ralrevel.Shared.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage
    {
        private static LoginPage _instance;

        public static LoginPage Instance => _instance ?? (_instance = new LoginPage());

        private LoginPage()
        {
            InitializeComponent();
            // Keeps a title set in XAML; otherwise the title becomes the type name, "LoginPage".
            Title = Title ?? GetType().Name;
        }
    }
}
