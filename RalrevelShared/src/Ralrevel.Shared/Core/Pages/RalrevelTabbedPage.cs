/*
 * A TabbedPage subclass with no members of its own.
 */
using Xamarin.Forms;

namespace Ralrevel.Shared.Core.Pages
{
    public class RalrevelTabbedPage : TabbedPage
    {
    }
}
