/*
 * Navigation contract handed to view models, covering pushing pages, modal display, popping and
 * switching pages, with optional data for the target.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Ralrevel.Shared.Core.ViewModel.Interface
{
    public interface INavigablePage
    {
        Task NavigateToPageAsync(Page page, object navigationData = null);
        Task NavigateToModalAsync(Page page, object navigationData = null);

        Task PushModalAsync(Page page);
        Task PopModalAsync(bool animated = false);
        Task PopAsync(bool animated = false);

        void MoveToPage(Page page, object navigationData = null);
    }
}
