/*
 * A reusable view that wraps the PanCardView CardsView named carouselView and exposes two bindable
 * properties, ItemsSource and ItemTemplateSelector. The constructor binds the inner view's items
 * and template to those properties, so values a parent sets on this control reach the cards.
 */
using System.Collections.Generic;
using Ralrevel.Shared.Models.Featured;
using PanCardView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Controls.Carousel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Carousel : ContentView
    {
        /// <summary>
        /// Typed as DataTemplate, so a DataTemplateSelector can also be assigned, since it derives
        /// from DataTemplate.
        /// </summary>
        public static readonly BindableProperty ItemTemplateSelectorProperty =
        BindableProperty.Create(nameof(ItemTemplateSelector),
            typeof(DataTemplate),
            typeof(Carousel));

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource),
            typeof(List<FeaturedCarouselItemPageModel>),
            typeof(Carousel));
		public Carousel()
		{
			InitializeComponent ();
            // The binding source is this control rather than its BindingContext, so the inner view
            // follows these properties whatever context a parent page sets.
            carouselView.SetBinding(CardsView.ItemsSourceProperty, new Binding(nameof(ItemsSource), source: this));
            carouselView.SetBinding(CardsView.ItemTemplateProperty, new Binding(nameof(ItemTemplateSelector), source: this));
        }

        public DataTemplate ItemTemplateSelector
        {
            get => (DataTemplate)GetValue(ItemTemplateSelectorProperty);
            set => SetValue(ItemTemplateSelectorProperty, value);
        }

        public List<FeaturedCarouselItemPageModel> ItemsSource
        {
            get => (List<FeaturedCarouselItemPageModel>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }
    }
}
