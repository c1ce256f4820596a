/*
 * Builds the speakers page model from cached speaker data, both on first navigation and whenever
 * ReloadItems runs. Both paths go through LoadItems, which replaces Model with a new instance
 * built from CacheModel and sets IsBusy around the build.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Ralrevel.Shared.Core.ViewModel;
using Ralrevel.Shared.Models.Speakers;
using Xamarin.Forms;

namespace Ralrevel.Shared.ViewModels.Speakers
{
    public class SpeakersViewModel : BaseViewModel<SpeakersPageCacheModel>
    {
        private SpeakersPageModel _model;

        public SpeakersViewModel()
        {
        }

        #region Command

        public ICommand ReloadItems => new Command(async () => await LoadItems());

        #endregion

        #region Lifecycle

        public override async Task InitializeViewModelData(object navigationData)
        {
            await LoadItems();
        }

        #endregion

        #region Implementation

        private async Task LoadItems()
        {
            // Completes at once, so the rest of the method runs synchronously.
            await Task.FromResult(0);

            IsBusy = true;

            Model = new SpeakersPageModel(CacheModel);

            IsBusy = false;
        }

        #endregion

        #region Properties
        public SpeakersPageModel Model
        {
            get => _model;
            set => SetProperty(ref _model, value);
        }

        #region Overrides

        public override string Title => "Speakers";

        #endregion

        #endregion

    }
}
