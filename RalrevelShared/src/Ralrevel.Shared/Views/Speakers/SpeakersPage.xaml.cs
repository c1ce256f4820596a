/*
 * Code-behind for the tabbed speakers page, wiring list view events to page behaviour. The
 * appearing and disappearing handlers call FadeInTitle or FadeOutTitle when the top entry of the
 * speaker list scrolls into or out of view. The select and tap handlers clear the selection, and
 * on Android each cell is re-measured as it appears.
 */
using Ralrevel.Shared.Core.Pages;
using Ralrevel.Shared.Core.Extensions;
using Ralrevel.Shared.Models.Speakers;
using Ralrevel.Shared.ViewModels.Speakers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Views.Speakers
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpeakersPage : BaseTabPage<SpeakersViewModel>
    {
        public SpeakersPage() : base()
        {
            InitializeComponent();
        }

        private void ItemsListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {

            // Returns early when SafeAny reports no speakers, so the Speakers[0] lookup below is
            // never reached on an empty list.
            if (!ViewModel.Model.Speakers.SafeAny())
            {
                return;
            }

            var appearedItem = e.Item as SpeakerPageListModel;
            var firstItem = ViewModel.Model.Speakers[0];

            // Only the first entry of the first speaker element triggers the fade; an item of
            // another type becomes null and is ignored.
            if (appearedItem != null && appearedItem[0] == firstItem[0])
            {
                FadeInTitle();
            }
        }

        private void ItemsListView_ItemDisappearing(object sender, ItemVisibilityEventArgs e)
        {

            if (!ViewModel.Model.Speakers.SafeAny())
            {
                return;
            }

            var disappearingItem = e.Item as SpeakerPageListModel;
            var firstItem = ViewModel.Model.Speakers[0];

            // Mirrors the appearing check, so the title fades out when that same top entry leaves
            // view.
            if (disappearingItem != null && disappearingItem[0] == firstItem[0])
            {
                FadeOutTitle();
            }
        }

        void ListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (!(sender is ListView listView))
            {
                return;
            }

            // Resetting SelectedItem to null stops rows from staying highlighted after selection.
            listView.SelectedItem = null;
        }

        void Cell_OnAppearing(object sender, System.EventArgs e)
        {
            // Re-measures the cell each time it appears, on Android only.
            if (Device.RuntimePlatform == Device.Android) (sender as ViewCell)?.ForceUpdateSize();
        }

        void ListViewItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (!(sender is ListView listView))
            {
                return;
            }

            // Tapping also clears the selection, covering taps that do not change SelectedItem.
            listView.SelectedItem = null;
        }


    }
}
