/*
 * Xamarin Forms page, compiled from XAML, built on a base page typed with CreatePasswordViewModel,
 * that receives one navigation string.
 */
using Ralrevel.Shared.Core.Pages;
using Ralrevel.Shared.ViewModels.Account;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreatePasswordPage : BaseContentPage<CreatePasswordViewModel>
    {
        public CreatePasswordPage(string param)
        {
            InitializeComponent();
            // Passes the string on only after InitializeComponent has built the XAML layout.
            SetNavigationData(param);
        }
    }
}
