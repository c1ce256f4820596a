/*
 * Lifecycle contract for view models: they receive navigation, load cached and passed-in data, and
 * register or deregister their event handlers.
 */
using System.Threading.Tasks;

namespace Ralrevel.Shared.Core.ViewModel.Interface
{
  public interface IViewModel
  {
    bool IsBusy { get; set; }
    string Title { get; }

    void InjectNavigationService(INavigablePage navigablePage);

    void LoadCacheModel();
    Task InitializeViewModelData(object navigationData);

    void RegisterEvents();
    void DeregisterEvents();
  }
}
