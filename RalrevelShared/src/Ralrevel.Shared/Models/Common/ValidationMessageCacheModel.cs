/*
 * Cached validation message texts under a fixed Id. EmptyStringRule, PasswordComplexityRule and
 * ValidEmailRule read their ErrorMessage from these properties.
 */
using System;
using Ralrevel.Shared.Core.Caching.Models;

namespace Ralrevel.Shared.Models.Common
{
    public class ValidationMessageCacheModel : BaseCacheModel
    {
        public override Guid Id => Guid.Parse("6c1c1722-b63f-448a-96bd-8b69e4e58ccd");

        public string PasswordValidationError { get; set; }
        public string PasswordNotMatchingError { get; set; }
        public string EmptyStringError { get; set; }
        public string InvalidEmailAddressError { get; set; }
    }
}
