/*
 * Loads the validation-message item from Sitecore by id and maps its fields into a
 * ValidationMessageCacheModel holding form error texts.
 */
using System;
using System.Threading.Tasks;
using Ralrevel.Shared.Core.Caching.Interface;
using Ralrevel.Shared.Models.Common;
using Ralrevel.Shared.Services.Sitecore;

namespace Ralrevel.Shared.Services.Core
{
    public class ValidationMessageCacheService : ICacheService<ValidationMessageCacheModel>
    {
        private readonly ISitecoreSync _sitecoreSync;

        public ValidationMessageCacheService(ISitecoreSync sitecoreSync)
        {
            _sitecoreSync = sitecoreSync;
        }

        public async Task<ValidationMessageCacheModel> SyncCacheModel(Guid id)
        {
            var item = await _sitecoreSync.GetSitecoreItemAsync(id);

            if (item == null)
            {
                // A missing item yields a model with its default values, without setting IsEmpty
                // to false as the populated path does.
                return new ValidationMessageCacheModel();
            }

            var fields = _sitecoreSync.GetFields(item);

            return new ValidationMessageCacheModel
            {
                IsEmpty = false,
                PasswordNotMatchingError = fields["Password Not Matching Error"],
                PasswordValidationError = fields["Password Validation Error"],
                EmptyStringError = fields["Empty String Error"] ?? "*Required",
                InvalidEmailAddressError = fields["Invalid Email Address Error"] ?? "*Email is not valid"
            };
        }
    }
}
