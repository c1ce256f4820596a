/*
 * Keeps one lazily created confirmation-email page, built from compiled XAML and typed to
 * ConfirmYourEmailViewModel through its base page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Ralrevel.Shared.ViewModels.Account;

namespace Ralrevel.Shared.Views.Account
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ConfirmYourEmailPage : Core.Pages.BaseContentPage<ConfirmYourEmailViewModel>
	{
		#region Singleton

		private static ConfirmYourEmailPage _instance;

		public static ConfirmYourEmailPage Instance
		{
			get
			{
				// The first read builds the page and later reads reuse it.
				return _instance ?? (_instance = new ConfirmYourEmailPage());
			}
		}

		#endregion

		/// <summary>
		/// Private, so Instance is the only way to get the page.
		/// </summary>
		private ConfirmYourEmailPage()
		{
			InitializeComponent();
		}
	}
}
