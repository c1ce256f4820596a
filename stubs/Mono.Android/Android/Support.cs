// Stand-in for the Android support libraries (v4, v7, design): ViewCompat, CardView and the bottom navigation views, plain.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Support.Design.Internal;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.View
{
    public static class ViewCompat
    {
        public static void SetBackground(Android.Views.View view, Drawable background) => view.Background = background;

        public static void SetElevation(Android.Views.View view, float elevation) => view.Elevation = elevation;
    }
}

namespace Android.Support.V7.Widget
{
    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context)
        {
        }
    }
}

namespace Android.Support.Design.BottomNavigation
{
    public static class LabelVisibilityMode
    {
        public const int LabelVisibilityAuto = -1;
        public const int LabelVisibilitySelected = 0;
        public const int LabelVisibilityLabeled = 1;
        public const int LabelVisibilityUnlabeled = 2;
    }
}

namespace Android.Support.Design.Internal
{
    public class MenuItemImpl : Java.Lang.Object, IMenuItem
    {
        public MenuItemImpl(int itemId, string title)
        {
            ItemId = itemId;
            TitleFormatted = title;
        }

        public int ItemId { get; }
        public string TitleFormatted { get; }
        public Drawable Icon { get; } = new Drawable();
        public bool IsChecked { get; set; }
    }

    public class BottomNavigationMenuView : ViewGroup
    {
        public BottomNavigationMenuView(Context context) : base(context)
        {
        }

        /// <summary>
        /// Empty here, so nothing is rebuilt from the menu.
        /// </summary>
        public void UpdateMenuView()
        {
        }
    }

    public class BottomNavigationItemView : FrameLayout
    {
        public BottomNavigationItemView(Context context, MenuItemImpl itemData) : base(context)
        {
            ItemData = itemData;
        }

        public MenuItemImpl ItemData { get; }
        public bool IsShifting { get; private set; }
        public Android.Content.Res.ColorStateList TextColor { get; private set; }

        public void SetShifting(bool shifting) => IsShifting = shifting;

        public void SetChecked(bool isChecked) => ItemData.IsChecked = isChecked;

        public void SetTextColor(Android.Content.Res.ColorStateList color) => TextColor = color;
    }
}

namespace Android.Support.Design.Widget
{
    public class BottomNavigationView : FrameLayout
    {
        readonly BottomNavigationMenuView _menuView;
        int _selectedItemId;

        /// <summary>
        /// Takes titles, which BottomNavigationView does not; each item's id is its position,
        /// counting from 0.
        /// </summary>
        public BottomNavigationView(Context context, IEnumerable<string> titles) : base(context)
        {
            _menuView = new BottomNavigationMenuView(context);
            AddView(_menuView);
            foreach (var title in titles)
                _menuView.AddView(new BottomNavigationItemView(context, new MenuItemImpl(_menuView.ChildCount, title)));
        }

        public interface IOnNavigationItemSelectedListener
        {
            bool OnNavigationItemSelected(IMenuItem item);
        }

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem item)
            {
                Handled = handled;
                Item = item;
            }

            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        public int LabelVisibilityMode { get; set; }

        public IReadOnlyList<MenuItemImpl> Items => Enumerable.Range(0, _menuView.ChildCount).Select(i => ((BottomNavigationItemView)_menuView.GetChildAt(i)).ItemData).ToList();

        IOnNavigationItemSelectedListener Listener { get; set; }

        public void SetOnNavigationItemSelectedListener(IOnNavigationItemSelectedListener listener) => Listener = listener;

        public int SelectedItemId
        {
            get => _selectedItemId;
            // The listener's return value is ignored, so the item is checked even when it returns
            // false, unlike the support library, which then keeps the old selection.
            set
            {
                var item = Items.FirstOrDefault(i => i.ItemId == value);
                if (item == null)
                    return;
                _selectedItemId = value;
                foreach (var other in Items)
                    other.IsChecked = other == item;
                if (NavigationItemSelected != null)
                    NavigationItemSelected(this, new NavigationItemSelectedEventArgs(true, item));
                else
                    Listener?.OnNavigationItemSelected(item);
            }
        }
    }
}
