/*
 * Customises the bottom tab bar of the shared RalrevelTabbedPage. OnElementChanged finds the
 * native BottomNavigationView inside the base renderer's layout, hooks the selection handler and
 * turns off shifting mode. OnLayout then forces labels to show, once. Each tab tap recolours the
 * new tab's icon and label, restores the previous one to the normal colour, and is passed to the
 * base renderer. Both colours come from Android colour resources read in the constructor.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.Design.Internal;
using Android.Views;
using Android.Widget;
using Ralrevel.Droid;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;

[assembly: ExportRenderer(typeof(Ralrevel.Shared.Core.Pages.RalrevelTabbedPage), typeof(Ralrevel.Droid.Renderers.RalrevelTabbedPageRenderer))]

namespace Ralrevel.Droid.Renderers
{
    public partial class RalrevelTabbedPageRenderer : Xamarin.Forms.Platform.Android.AppCompat.TabbedPageRenderer
    {
        private BottomNavigationView _bottomNavigationView;
        /// <summary>
        /// Static, so the last tinted menu item is shared by every instance of this renderer.
        /// </summary>
        private static IMenuItem _menuItem;
        private readonly Android.Graphics.Color _selectedColor;
        private readonly Android.Graphics.Color _normalColor;

        private float? _size;
        /// <summary>
        /// Child index of the tab whose label currently has the selected colour; -1 means no label
        /// has been coloured yet.
        /// </summary>
        private int _lastSelectedIndex = -1;
        /// <summary>
        /// Guards OnLayout so that label visibility is set only on the first layout that has found
        /// the bottom bar.
        /// </summary>
        private bool _firstRun = true;
        public RalrevelTabbedPageRenderer(Context context) : base(context)
        {
            _selectedColor = new Android.Graphics.Color(context.GetColor(Resource.Color.tabSelectedColor));
            _normalColor = new Android.Graphics.Color(context.GetColor(Resource.Color.tabNormalColor));
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            if (!_firstRun || _bottomNavigationView == null)
                return;

            for (int i = 0; i < Element.Children.Count; i++)
            {
                _bottomNavigationView.LabelVisibilityMode =
                    Android.Support.Design.BottomNavigation.LabelVisibilityMode.LabelVisibilityLabeled;
            }

            _firstRun = false;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TabbedPage> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                // Relies on the base renderer's view hierarchy: the bar is taken as the second
                // child of a RelativeLayout that is the first child. Any other layout yields null,
                // and no handler is attached.
                _bottomNavigationView = ((this.GetChildAt(0) as Android.Widget.RelativeLayout)?.GetChildAt(1)) as
                    BottomNavigationView;
                if (_bottomNavigationView != null)
                {
                    _bottomNavigationView.NavigationItemSelected += BottomNavigationView_NavigationItemSelected;
                    _bottomNavigationView.SelectedItemId = 0;
                }
            }

            SetShiftMode(_bottomNavigationView, false, false);

            if (e.OldElement == null)
                return;
            if (_bottomNavigationView != null)
            {
                _bottomNavigationView.NavigationItemSelected -= BottomNavigationView_NavigationItemSelected;
            }
        }

        private void BottomNavigationView_NavigationItemSelected(object sender,
            BottomNavigationView.NavigationItemSelectedEventArgs e)
        {
            _menuItem?.Icon.SetColorFilter(_normalColor, PorterDuff.Mode.SrcIn);
            _menuItem = e.Item;
            _menuItem.Icon.SetColorFilter(_selectedColor, PorterDuff.Mode.SrcIn);
            if (!(_bottomNavigationView.GetChildAt(0) is BottomNavigationMenuView bottomNavigationMenuView))
                return;
            if (_lastSelectedIndex != -1)
            {
                SetTabItemTextColor(bottomNavigationMenuView.GetChildAt(_lastSelectedIndex) as BottomNavigationItemView,
                    _normalColor);
            }

            // The item id is used as the menu view's child index, which matches when tab ids equal
            // their positions; for example, the third tab with id 2 recolours child 2.
            _lastSelectedIndex = e.Item.ItemId;
            SetTabItemTextColor(
                bottomNavigationMenuView.GetChildAt(_lastSelectedIndex) as BottomNavigationItemView,
                _selectedColor);
            // Handing the item to the base renderer is what switches the displayed page.
            base.OnNavigationItemSelected(e.Item);
        }

        public void SetShiftMode(BottomNavigationView bottomNavigationView, bool enableShiftMode, bool enableItemShiftMode)
        {
            try
            {
                if (!(bottomNavigationView.GetChildAt(0) is BottomNavigationMenuView menuView))
                    return;
                // The shifting flag is a private field of the support-library menu view, so it is
                // set through Java reflection. If the field is missing, the exception skips the
                // rest of the method and is swallowed below.
                var shiftingMode = menuView.Class.GetDeclaredField("mShiftingMode");
                shiftingMode.Accessible = true;
                shiftingMode.SetBoolean(menuView, enableShiftMode);
                shiftingMode.Accessible = false;
                shiftingMode.Dispose();
                for (int i = 0; i < menuView.ChildCount; ++i)
                {
                    if (!(menuView.GetChildAt(i) is BottomNavigationItemView item))
                        continue;
                    item.SetShifting(enableItemShiftMode);
                    // Re-applies each item's checked state so the item redraws with the new
                    // shifting setting before UpdateMenuView refreshes the whole menu.
                    item.SetChecked(item.ItemData.IsChecked);
                }

                menuView.UpdateMenuView();
            }
            catch (Exception ignore)
            {
            }
        }

        private void SetTabItemTextColor(BottomNavigationItemView item, Android.Graphics.Color color)
        {
            item?.SetTextColor(Android.Content.Res.ColorStateList.ValueOf(color));
        }
    }
}
