// Stand-in for Sitecore.MobileSDK: a built request naming the item it reads.
namespace Sitecore.MobileSDK.API.Request
{
    public interface IReadItemByIdRequest
    {
        string ItemId { get; }
    }

    public class ReadItemByIdRequest : IReadItemByIdRequest
    {
        public ReadItemByIdRequest(string itemId)
        {
            ItemId = itemId;
        }

        public string ItemId { get; }
    }
}
