/*
 * A NavigationPage subclass that hands its root page to the base constructor and adds nothing
 * else.
 */
using Xamarin.Forms;

namespace Ralrevel.Shared.Core.Pages
{
    public class RalrevelNavigationPage : NavigationPage
    {
        public RalrevelNavigationPage(Page root) : base(root)
        {
        }
    }
}
