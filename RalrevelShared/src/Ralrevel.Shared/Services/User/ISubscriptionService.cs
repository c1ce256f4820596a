/*
 * Newsletter subscription contract that turns a subscription on or off for a named list and lists
 * current subscriptions.
 */
using Ralrevel.Shared.Models.User;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ralrevel.Shared.Services.User
{
    public interface ISubscriptionService
    {
        Task<bool> SubscribeToNewsletter(bool status, string listName);
        Task<IEnumerable<UserSubscription>> GetSubscriptions();
    }
}
