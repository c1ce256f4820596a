/*
 * Runs a title bar that mirrors shared application state: the constructor resolves its services
 * from the app container and applies the current visual state, and OnParentSet wires event
 * handlers while the control has a parent. View-state changes restyle the bar's elements through
 * SetVisualState. The user's first name comes from the current user on attach and from user-data
 * events after that. Taps and commands are forwarded to IFormControls; save and cancel carry an
 * edit mode picked from the parent page's type name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Autofac;
using Ralrevel.Shared.Core.ApplicationState;
using Ralrevel.Shared.Core.ApplicationState.EventArguments;
using Ralrevel.Shared.Core.ApplicationState.States;
using Ralrevel.Shared.Core.DTO;
using Ralrevel.Shared.Core.EventArguments;
using Ralrevel.Shared.Models.User;
using Ralrevel.Shared.Services.Config;
using Ralrevel.Shared.Services.Notifications;
using Ralrevel.Shared.Services.User;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Controls.Titlebar
{
    [SuppressMessage("ReSharper", "NotAccessedField.Local")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TitlebarControl
    {
        protected readonly IApplicationState ApplicationState;
        protected readonly IConfigurationService _config;
        protected readonly IFormControls _formControls;
        protected readonly IUserService _userService;
        /// <summary>
        /// One recognizer is created in the constructor and reused, so OnParentSet can remove the
        /// same instance it added.
        /// </summary>
        protected readonly TapGestureRecognizer actionRightIconTapGestureRecognizer;
        
        public TitlebarControl()
        {
            InitializeComponent();

            ApplicationState = App.Container.Resolve<IApplicationState>();
            _config = App.Container.Resolve<IConfigurationService>();
            _userService = App.Container.Resolve<IUserService>();
            _formControls = App.Container.Resolve<IFormControls>();

            actionRightIconTapGestureRecognizer = new TapGestureRecognizer();
            
            // Applies the current state at construction, so the bar starts styled before any
            // ViewStateChanged event arrives.
            SetVisualState(ApplicationState.VisualState);
        }

        /// <summary>
        /// called whenever a user is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void OnUserDataChangedEvent(object sender, UserDataEventArgs args)
        {
            // A null args sets the text to null, which leaves the name label empty.
            UserName.Text = args?.FirstName;
        }

        protected override void OnParentSet()
        {
            // Each attach subscribes the handlers and each detach unsubscribes them, so a detached
            // bar stops reacting to user and view-state events.
            base.OnParentSet();

            // view is being shown
            if (Parent != null)
            {
                _userService.UserDataChangedEvent += OnUserDataChangedEvent;
                ApplicationState.ViewStateChanged += OnViewStateChanged;
                
                // add view bindings
                actionRightIconTapGestureRecognizer.Tapped += OnActionRightIconClicked;
                ActionRightIconWrapper.GestureRecognizers.Add(actionRightIconTapGestureRecognizer);

                // default UI elements associated with the current user
                UserName.Text = _userService.CurrentUser?.FirstName;
            }
            // view is being hidden
            else
            {
                _userService.UserDataChangedEvent -= OnUserDataChangedEvent;
                ApplicationState.ViewStateChanged -= OnViewStateChanged;
                
                // remove view bindings
                actionRightIconTapGestureRecognizer.Tapped -= OnActionRightIconClicked;
                ActionRightIconWrapper.GestureRecognizers.Remove(actionRightIconTapGestureRecognizer);
            }  
        }

        /// <summary>
        /// Settings navigation is ignored while the navigation state is Editing or Profile; in
        /// every other state it is forwarded.
        /// </summary>
        private void OnNavigateToSettingsCommand(object sender, EventArgs args)
        {
            // guard the edit mode
            if (ApplicationState.NavigationState != NavigationStates.Editing && ApplicationState.NavigationState != NavigationStates.Profile)
            {
                _formControls.NavigateToSettings(sender, args);
            }
        }

        private void OnNavigateToWatchCommand(object sender, EventArgs args)
        {
            _formControls.NavigateToWatch(sender, args);
        }

        private async void OnActionRightIconClicked(object sender, EventArgs args)
        {
            // The four streaming and pending states open the watch view, and Sharing opens the
            // platform share sheet. Editing and any state not listed do nothing.
            switch (ApplicationState.VisualState)
            {
                case VisualStates.Streaming:
                case VisualStates.Pending:
                case VisualStates.ProfileStreaming:
                case VisualStates.ProfilePending:
                    _formControls.NavigateToWatch(sender, args);
                    break;

                case VisualStates.Sharing:
                    // The shared URI is the two config values joined with no separator, so the
                    // endpoint must already end where the share path begins.
                    await Xamarin.Essentials.Share.RequestAsync(new ShareTextRequest
                    {
                        Uri   = $"{_config.SitecoreEndpoint}{_config.ApplicationShare}",
                        Title = "Ralrevel Church"
                    });
                    break;

                case VisualStates.Editing:
                    break;
            }
        }

        private void OnViewStateChanged(object sender, ViewStateEventArgs e)
        {
            SetVisualState(e.NewState);
        }

        private void SetVisualState(VisualStates state)
        {
            // The enum name is used as the visual state name, so VisualStates.Sharing goes to the
            // state "Sharing"; each of these elements needs XAML states named to match.
            VisualStateManager.GoToState(ActionRightIcon, state.ToString());
            VisualStateManager.GoToState(EditingRightLabel, state.ToString());
            VisualStateManager.GoToState(EditingLeftLabel, state.ToString());
            VisualStateManager.GoToState(LinkLeftImage, state.ToString());
            VisualStateManager.GoToState(LeftLinkGroup, state.ToString());
        }

        public void SaveClickedCommand(object sender, EventArgs e)
        {
            // clear the keyboard on mobile
            if (sender is VisualElement element) element.Focus();

            // Save and cancel send the same edit mode, so the handler in IFormControls can tell
            // which page raised the request.
            _formControls.Save(sender, new FormControlEventArgs(GetEditMode()));
        }

        private void CancelClickedCommand(object sender, EventArgs e)
        {
            // clear the keyboard on mobile
            if (sender is VisualElement element) element.Focus();

            _formControls.Cancel(sender, new FormControlEventArgs(GetEditMode()));
        }

        private EditModeEnum GetEditMode()
        {
            // Only the simple runtime type name of the direct parent is compared. A parent of type
            // AccountEditPage gives AccountEdit, while any other parent, such as a layout wrapping
            // the bar, gives None.
            switch (Parent.GetType().Name)
            {
                case "ResetPasswordPage":
                    return EditModeEnum.ResetPassword;
                case "AccountEditPage":
                    return EditModeEnum.AccountEdit;
                default:
                    return EditModeEnum.None;
            }
        }
    }
}
