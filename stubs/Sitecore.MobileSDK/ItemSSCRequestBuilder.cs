// Stand-in for Sitecore.MobileSDK: the builders of "read item by id" and "read children" requests.
using Sitecore.MobileSDK.API.Request;

namespace Sitecore.MobileSDK.API
{
    public class ItemSSCRequestBuilder
    {
        private readonly string _itemId;

        private ItemSSCRequestBuilder(string itemId)
        {
            _itemId = itemId;
        }

        public static ItemSSCRequestBuilder ReadItemsRequestWithId(string itemId) => new ItemSSCRequestBuilder(itemId);

        public static ItemSSCRequestBuilder ReadChildrenRequestWithId(string itemId) => new ItemSSCRequestBuilder(itemId);

        public IReadItemByIdRequest Build() => new ReadItemByIdRequest(_itemId);
    }
}
