/*
 * Code-behind for a forgot-password page built from compiled XAML and typed to
 * ForgotPasswordViewModel; outside code gets pages through the static Instance property.
 */
using System.Runtime.CompilerServices;
using FFImageLoading.Forms;
using Ralrevel.Shared.Core.Pages;
using Ralrevel.Shared.ViewModels.Account;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordPage : BaseContentPage<ForgotPasswordViewModel>
    {
        private static ForgotPasswordPage _instance;

        public static ForgotPasswordPage Instance => _instance ?? new ForgotPasswordPage();

        private ForgotPasswordPage()
        {
            // Builds the controls declared in the XAML, so it must run before they are used.
            InitializeComponent();
        }
    }
}
