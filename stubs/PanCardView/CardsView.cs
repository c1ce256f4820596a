// Stand-in for PanCardView: CardsView and CarouselView create a view per item from ItemTemplate (or its selector), kept among their children.
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

namespace PanCardView
{
    public class CardsView : Layout<View>
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CardsView),
            propertyChanged: (bindable, oldValue, newValue) => ((CardsView)bindable).CreateViews());
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CardsView),
            propertyChanged: (bindable, oldValue, newValue) => ((CardsView)bindable).CreateViews());
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CardsView), 0, BindingMode.TwoWay);
        /// <summary>
        /// Only stored: this stub handles no pan gestures, unlike PanCardView, whose cards are
        /// swiped.
        /// </summary>
        public static readonly BindableProperty VerticalSwipeThresholdDistanceProperty = BindableProperty.Create(nameof(VerticalSwipeThresholdDistance), typeof(double), typeof(CardsView), 0d);

        readonly List<View> _views = new List<View>();

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public double VerticalSwipeThresholdDistance { get => (double)GetValue(VerticalSwipeThresholdDistanceProperty); set => SetValue(VerticalSwipeThresholdDistanceProperty, value); }

        public IReadOnlyList<View> Views => _views;

        /// <summary>
        /// Builds a view for every item at once, and only when ItemsSource or ItemTemplate is
        /// replaced; PanCardView keeps views for the current card and its neighbours.
        /// </summary>
        void CreateViews()
        {
            foreach (var view in _views)
                Children.Remove(view);
            _views.Clear();
            if (ItemsSource == null || ItemTemplate == null)
                return;
            foreach (var item in ItemsSource)
            {
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                var view = (View)template.CreateContent();
                Children.Insert(_views.Count, view);
                _views.Add(view);
                view.BindingContext = item;
            }
        }
    }

    public class CarouselView : CardsView
    {
    }
}
