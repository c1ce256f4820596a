/*
 * Supplies one shared XAML page whose base page is typed on ConfirmYourEmailViewModel, created
 * only when first requested.
 */
using Ralrevel.Shared.Core.Pages;
using Ralrevel.Shared.ViewModels.Account;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmailSentPage : BaseContentPage<ConfirmYourEmailViewModel>
    {
        private static EmailSentPage _instance;
        /// <summary>
        /// The first read builds the page and stores it, and later reads return that same page.
        /// </summary>
        public static EmailSentPage Instance => _instance ?? (_instance = new EmailSentPage());

        /// <summary>
        /// Being private, this leaves Instance as the only way to get a page.
        /// </summary>
        private EmailSentPage()
        {
            InitializeComponent();
        }
    }
}
