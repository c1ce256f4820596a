/*
 * A ScrollView subclass with no members, giving the featured page's scroll area a type of its own.
 */
using Xamarin.Forms;

namespace Ralrevel.Shared.Extensions
{
    public class ParentScrollView : ScrollView
    {
    }
}
