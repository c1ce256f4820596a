/*
 * Posts newsletter subscription changes to a remote API and reads the current user's subscription
 * list, attaching the user's token to each call. Both methods check the shared connectivity state
 * first. When offline, SubscribeToNewsletter shows a warning and returns false, while
 * GetSubscriptions returns an empty sequence without any message. Exceptions inside the try blocks
 * become error notifications, so callers see false or an empty sequence rather than an exception.
 * Two API services are injected: the JObject one posts the change, and the JArray one fetches the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ralrevel.Shared.Models.User;
using Ralrevel.Shared.Services.Notifications;
using Ralrevel.Shared.Services.API;
using Newtonsoft.Json.Linq;
using Ralrevel.Shared.Core.ApplicationState;
using Ralrevel.Shared.Core.ApplicationState.States;
using Newtonsoft.Json;
using Ralrevel.Shared.Core.API;
using Ralrevel.Shared.Core.DTO;

namespace Ralrevel.Shared.Services.User
{
    public class SubscriptionService : ISubscriptionService
    {
        private readonly IUserService _userService;
        private readonly IApplicationState _applicationState;
        private readonly INotificationService _notificationService;
        private readonly IApiService<JObject> _apiObjectService;
        private readonly IApiService<JArray> _apiArrayService;

        public SubscriptionService(IUserService userService,
          IApplicationState applicationState,
          INotificationService notificationService,
          IApiService<JObject> apiObjectService,
          IApiService<JArray> apiArrayService)
        {
            _userService = userService;
            _applicationState = applicationState;
            _notificationService = notificationService;
            _apiObjectService = apiObjectService;
            _apiArrayService = apiArrayService;
        }

        public async Task<bool> SubscribeToNewsletter(bool status, string listName)
        {
            if (_applicationState.ConnectivityState == ConnectivityStates.Offline)
            {
                _notificationService.AddWarningNotification("Offline", "You are currently offline. Please try again later.");

                return false;
            }

            // The token is fetched before the try block, so an exception from GetToken reaches the
            // caller and does not become a notification.
            var token = await _userService.GetToken();
            // status.ToString() sends "True" or "False", with a leading capital, as the
            // IsSubscribed value.
            var request = new Dictionary<string, string>
            {
                { "ListName", listName },
                { "IsSubscribed", status.ToString()}
            };

            try
            {
                var response = await _apiObjectService.PostRequest(ConstConfig.Crm.CrmContactSubscription, request, token);

                // Only the success flag is returned, and the response body is not read.
                return response.IsSuccessful;
            }
            catch (Exception ex)
            {
                _notificationService.AddErrorNotification("Error", "An internal system error has occurred. Please try again later.", ex);

                return false;
            }
        }

        public async Task<IEnumerable<UserSubscription>> GetSubscriptions()
        {
            if (_applicationState.ConnectivityState != ConnectivityStates.Offline)
            {
                try
                {
                    var token = await _userService.GetToken();
                    var response = await _apiArrayService.GetRequest(ConstConfig.Crm.CrmContactSubscriptions, token);

                    // An unsuccessful response raises no notification and falls through to the
                    // empty result below.
                    if (response.IsSuccessful)
                    {
                        return response.Content.ToObject<IEnumerable<UserSubscription>>();
                    }

                }
                catch (Exception ex)
                {
                    _notificationService.AddErrorNotification("Error", "An internal system error has occurred. Please try again later.", ex);
                }
            }

            // Reached when offline, on an unsuccessful response or after a caught exception.
            return Enumerable.Empty<UserSubscription>();
        }
    }
}
