/*
 * Loads the signed-in user's record and the country and state lists into an editable page model,
 * then turns shared form-control events into saving or discarding the edits.
 * InitializeViewModelData must run before any handler, since every handler reads Model and the
 * _user fetched there. RegisterEvents hooks Save, Cancel and StatePicked. Save builds a new user
 * from the model and hands it to the user service with this object as callback; OnLoginSuccess and
 * OnLoginError clear the busy flag, post a notification and, on success, pop the page. Cancel asks
 * for confirmation, and OnMessageResult pops the page for any answer other than Cancel.
 */
using System.Linq;
using Ralrevel.Shared.Core.Authentication.Enums;
using Ralrevel.Shared.Core.Authentication.Interface;
using Ralrevel.Shared.Core.DTO;
using Ralrevel.Shared.Core.Exceptions;
using Ralrevel.Shared.Core.ViewModel;
using Ralrevel.Shared.Models.Authentication;
using Ralrevel.Shared.Models.Common;
using Ralrevel.Shared.Models.Settings;
using Ralrevel.Shared.Models.User;
using Ralrevel.Shared.Services.Notifications;
using Ralrevel.Shared.Services.Shared;
using Ralrevel.Shared.Services.User;

using System.Threading.Tasks;
using Ralrevel.Shared.Core.EventArguments;
using Ralrevel.Shared.Services.Notifications.Enums;
using Xamarin.Forms;

namespace Ralrevel.Shared.ViewModels.Settings
{
    public class AccountEditViewModel : BaseViewModel<EmptyCacheModel>, IAuthenticationCallback, IMessageCallback
    {
        private readonly ICrmMetadataService _crmMetadataService;
        private readonly INotificationService _notificationService;
        private readonly IFormControls _formControls;
        private readonly IUserService _userService;
        /// <summary>
        /// Record loaded in InitializeViewModelData; its Token authorises every metadata call, and
        /// its Token and Id carry over into the saved user.
        /// </summary>
        private RalrevelUser _user;
        private AccountEditPageModel _model;

        public AccountEditViewModel(IUserService userService, ICrmMetadataService crmMetadataService,
            INotificationService notificationService, IFormControls formControls)
        {
            _userService = userService;
            _crmMetadataService = crmMetadataService;
            _notificationService = notificationService;
            _formControls = formControls;
        }

        /// <summary>
        /// Refills the state picker for the country currently selected and re-selects the user's
        /// stored state. It does nothing when no country is selected or when the event target is
        /// not a Picker.
        /// </summary>
        public async void OnStatePicked(object sender, FormControlEventArgs e)
        {
            var statePicker = e.Target as Picker;
            var country = Model.SelectedCountry;

            if (country != null && statePicker != null)
            {
                var states = await _crmMetadataService.GetStates(_user.Token, country);
                Model.States = states?.Select(x=>x.Name).ToList();
                statePicker.ItemsSource = Model.States;
                // Re-selects the state from the loaded record, not any state picked since.
                statePicker.SelectedItem = _user.State;
            }
        }

        public override void RegisterEvents()
        {
            _formControls.SaveClicked += OnSaveClicked;
            _formControls.CancelClicked += OnCancelClicked;
            _formControls.StatePicked += OnStatePicked;
        }

        public override void DeregisterEvents()
        {
            _formControls.SaveClicked -= OnSaveClicked;
            _formControls.CancelClicked -= OnCancelClicked;
            _formControls.StatePicked -= OnStatePicked;
            // Clearing the model means a fresh one is built on the next InitializeViewModelData.
            Model = null;
        }

        public override string Title => "Edit Account";

        public async void OnLoginSuccess(LoginResponseModel model, AuthenticationType type)
        {
            IsBusy = false;
            _notificationService.AddInformationNotification("Account Saved",
                "Your Account has been successfully updated");
            // A successful save closes the edit page without animation.
            await Navigation.PopAsync(false);
        }

        public void OnLoginError(AuthenticationException exception, AuthenticationType type)
        {
            IsBusy = false;
            // A lost connection is shown as a warning and returns early; every other failure
            // becomes an error notification carrying the exception. In both cases the page stays
            // open so the user can try again.
            if (exception.ExceptionType.Equals(AuthenticationExceptionType.NoConnection))
            {
                _notificationService.AddWarningNotification("Offline", exception.Message);
                return;
            }

            _notificationService.AddErrorNotification("Error", exception.Message, exception);
        }

        public void OnLoginCanceled(AuthenticationType type)
        {
        }

        public async void OnMessageResult(MessageResultEnum result)
        {
            // Any answer other than Cancel leaves the page; Cancel keeps the user editing.
            if (result != MessageResultEnum.Cancel)
                await Navigation.PopAsync(false);
        }

        public override async Task InitializeViewModelData(object navigationData)
        {
            IsBusy = true;
            // Fetches a full record by the current user's Id, and requests the states of that
            // record's saved country.
            var user = await _userService.GetUserRecord(_userService.CurrentUser.Id);
            _user = user;

            var countries = await _crmMetadataService.GetCountries(user.Token);
            var states = await _crmMetadataService.GetStates(user.Token, user.Country);

            // Email, FirstName and the other braced members are nested initializers: they set
            // Value on field objects the page model already holds, so those objects must exist
            // after its constructor runs. StreetAddress2 and the selections are plain strings. A
            // null list from the metadata service stays null instead of throwing.
            Model = new AccountEditPageModel
            {
                Email = {Value = user.Email},
                FirstName = {Value = user.FirstName},
                LastName = {Value = user.LastName},
                StreetAddress1 = {Value = user.StreetAddress1},
                StreetAddress2 = user.StreetAddress2,
                SelectedCountry = user.Country,
                Postcode = {Value = user.PostalCode},
                City = {Value = user.City},
                AllCountries = countries?.Select(x=>x.Name).ToList(),
                States = states?.Select(x => x.Name).ToList(),
                SelectedState = user.State,
            };

            IsBusy = false;
        }

        public async void OnSaveClicked(object sender, FormControlEventArgs eventArgs)
        {
            // The form-control events are shared across edit modes, so events for any other mode
            // are ignored.
            if (!eventArgs.Mode.Equals(EditModeEnum.AccountEdit))
                return;

            // If validation fails, nothing is saved and IsBusy is left untouched.
            if (Model.Validate())
            {
                IsBusy = true;

                // Token and Id come from the loaded record; every other value is read from the
                // edited model.
                var updatedUser = new RalrevelUser(_user.Token, _user.Id, Model.Email.Value, Model.FirstName.Value,
                    Model.LastName.Value)
                {
                    StreetAddress1 = Model.StreetAddress1.Value,
                    StreetAddress2 = Model.StreetAddress2,
                    Country = Model.SelectedCountry,
                    PostalCode = Model.Postcode.Value,
                    City = Model.City.Value,
                    State = Model.SelectedState,
                };

                // This view model is passed as the callback; OnLoginSuccess or OnLoginError clears
                // the busy flag set above.
                await _userService.UpdateUserInfo(this, updatedUser);
            }
        }

        public void OnCancelClicked(object sender, FormControlEventArgs eventArgs)
        {
            if (!eventArgs.Mode.Equals(EditModeEnum.AccountEdit))
                return;

            // Passes itself as the callback, so the answer reaches OnMessageResult.
            _notificationService.AddConfirmationNotification("Discard Unsaved Changes?",
                "Are you sure you want to cancel edits to your account?", this);
        }

        public AccountEditPageModel Model
        {
            get => _model;
            set => SetProperty(ref _model, value);
        }
    }
}
