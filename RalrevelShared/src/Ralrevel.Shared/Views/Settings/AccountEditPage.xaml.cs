/*
 * A single lazily created account-editing page that gets a form-controls service from the app
 * container and forwards picker events to it. Picking a country passes the state picker to that
 * service as the target. Each time the page appears, its text inputs are unfocused before the base
 * page logic runs.
 */
using System;
using Autofac;
using Ralrevel.Shared.Controls.TextInput;
using Ralrevel.Shared.Core.ApplicationState.States;
using Ralrevel.Shared.Core.DTO;
using Ralrevel.Shared.Core.EventArguments;
using Ralrevel.Shared.Core.Pages;
using Ralrevel.Shared.Services.Notifications;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Views.Settings {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountEditPage : BaseTabPage<ViewModels.Settings.AccountEditViewModel>
    {
        private static AccountEditPage _instance;
        public static AccountEditPage Instance
        {
            // Built on first access and then reused for every later use.
            get { return _instance ?? (_instance = new AccountEditPage()); }
        }

        private readonly IFormControls _formControls;

        public override NavigationStates NavigationState
        {
            get { return NavigationStates.Editing; }
        }
        private AccountEditPage() {
            // Resolved before InitializeComponent, so the field is already set if a picker handler
            // fires while the XAML loads.
            _formControls = App.Container.Resolve<IFormControls>();

            InitializeComponent();
        }
        void Country_OnSelectedIndexChanged(object sender, EventArgs e) {
            // Target is the State picker, so the service acts on the state list for the account
            // edit mode.
            var eventArgs = new FormControlEventArgs(EditModeEnum.AccountEdit) { Target = State };
            // Nothing is forwarded when the country selection is cleared and SelectedItem is null.
            if (Country != null && Country.SelectedItem != null) {
                _formControls.OnStatePicked(sender, eventArgs);
            }
        }
        void State_OnSelectedIndexChanged(object sender, EventArgs e) {
            // Do Nothing
        }

        protected override void OnAppearing()
        {
            // Only TextInputControl children are unfocused; any other child is skipped.
            foreach (var inputControl in TextInputControls.Children)
            {
                if (inputControl is TextInputControl control)
                {
                    control.UnfocusControl();
                }
            }

            base.OnAppearing();
        }
    }
}
