/*
 * Builds the featured page in code. It registers the page's styles, slide templates and carousel
 * template selector in a resource dictionary. It then lays out a pull-down title, a scrolling
 * carousel and slider, and a countdown, each bound to view-model properties.
 */
using FFImageLoading.Forms;
using Ralrevel.Shared.Controls.Countdown;
using Ralrevel.Shared.Core.DataTemplateSelectors;
using Ralrevel.Shared.Core.Pages;
using Ralrevel.Shared.Extensions;
using Ralrevel.Shared.ViewModels.Featured;
using Xamarin.Forms;

namespace Ralrevel.Shared.Views.Featured
{
    public partial class FeaturedPage : BaseTabPage<FeaturedViewModel>
    {
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();

            var carouselStyle = new Style(typeof(Ralrevel.Shared.Controls.Carousel.Carousel));
            carouselStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            carouselStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            resources.Add(carouselStyle);

            var sliderTitleStyle = new Style(typeof(Label))
            {
                BasedOn = GetStaticResource(resources, "MediumTitleCentered500") as Style
            };
            sliderTitleStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 25, 0, 0) });
            resources.Add("SliderTitleStyle", sliderTitleStyle);

            var sliderTitleSeparatorStyle = new Style(typeof(BoxView));
            sliderTitleSeparatorStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 1d });
            sliderTitleSeparatorStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            sliderTitleSeparatorStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#D8D8D8") });
            sliderTitleSeparatorStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(15, 3, 14, 0) });
            resources.Add("SliderTitleSeparatorStyle", sliderTitleSeparatorStyle);

            var featuredSliderStyle = new Style(typeof(Ralrevel.Shared.Controls.FeaturedSlider.FeaturedSlider));
            featuredSliderStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 15, 0, 15) });
            resources.Add(featuredSliderStyle);

            var sliderTemplate = new DataTemplate(LoadSliderTemplate);
            resources.Add("SliderTemplate", sliderTemplate);

            var contentSlideTemplate = new DataTemplate(LoadContentSlideTemplate);
            resources.Add("ContentSlideTemplate", contentSlideTemplate);

            var productSlideTemplate = new DataTemplate(LoadProductSlideTemplate);
            resources.Add("ProductSlideTemplate", productSlideTemplate);

            var carouselSliderSelector = new RalrevelCarouselDataTemplateSelector
            {
                ContentSlideTemplate = contentSlideTemplate,
                ProductSlideTemplate = productSlideTemplate
            };
            resources.Add("carouselSliderSelector", carouselSliderSelector);

            var contentSlideButton = new Style(typeof(Button));
            contentSlideButton.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.White });
            contentSlideButton.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 1d });
            contentSlideButton.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = Color.White });
            contentSlideButton.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            contentSlideButton.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = 15d });
            contentSlideButton.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            contentSlideButton.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 44d });
            contentSlideButton.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 45, 0, 0) });
            contentSlideButton.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = 0 });
            contentSlideButton.Setters.Add(new Setter { Property = Button.FontFamilyProperty, Value = GetStaticResource(resources, "Font700") });
            resources.Add("ContentSlideButton", contentSlideButton);

            var productSlideButton = new Style(typeof(Button));
            productSlideButton.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.Black });
            productSlideButton.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 1d });
            productSlideButton.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = Color.Black });
            productSlideButton.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            productSlideButton.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = 15d });
            productSlideButton.Setters.Add(new Setter { Property = Button.FontFamilyProperty, Value = GetStaticResource(resources, "Font700") });
            productSlideButton.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            productSlideButton.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 44d });
            productSlideButton.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 16, 0, 0) });
            productSlideButton.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = 0 });
            resources.Add("ProductSlideButton", productSlideButton);

            var carouselTitleSeparator = new Style(typeof(BoxView));
            carouselTitleSeparator.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            carouselTitleSeparator.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            carouselTitleSeparator.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 2d });
            resources.Add("CarouselTitleSeparator", carouselTitleSeparator);

            var contentSlideWrapper = new Style(typeof(StackLayout));
            contentSlideWrapper.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.EndAndExpand });
            contentSlideWrapper.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(15, 0, 15, 0) });
            resources.Add("ContentSlideWrapper", contentSlideWrapper);

            var itemTagLabelStyle = new Style(typeof(Label));
            itemTagLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = GetStaticResource(resources, "WhiteColor") });
            itemTagLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            itemTagLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 15d });
            itemTagLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource(resources, "Font700") });
            resources.Add("ItemTagLabelStyle", itemTagLabelStyle);

            var productSlideWrapper = new Style(typeof(StackLayout));
            productSlideWrapper.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            productSlideWrapper.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            productSlideWrapper.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            productSlideWrapper.Setters.Add(new Setter { Property = StackLayout.SpacingProperty, Value = 0d });
            productSlideWrapper.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(0, 0, 0, 7) });
            resources.Add("ProductSlideWrapper", productSlideWrapper);

            var productSlideImageWrapper = new Style(typeof(StackLayout));
            productSlideImageWrapper.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            productSlideImageWrapper.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            productSlideImageWrapper.Setters.Add(new Setter { Property = StackLayout.SpacingProperty, Value = 0d });
            productSlideImageWrapper.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 24, 0, 10) });
            resources.Add("ProductSlideImageWrapper", productSlideImageWrapper);

            var tagWrapper = new Style(typeof(StackLayout));
            tagWrapper.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
            tagWrapper.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#2B3998") });
            tagWrapper.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(22, 4, 22, 4) });
            resources.Add("TagWrapper", tagWrapper);

            var productSlideContentWrapper = new Style(typeof(StackLayout));
            productSlideContentWrapper.Setters.Add(new Setter { Property = StackLayout.SpacingProperty, Value = 0d });
            productSlideContentWrapper.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.End });
            productSlideContentWrapper.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(15, 0, 15, 0) });
            resources.Add("ProductSlideContentWrapper", productSlideContentWrapper);

            var productSlideScrollDownImage = new Style(typeof(CachedImage));
            productSlideScrollDownImage.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 65, 0, 12) });
            productSlideScrollDownImage.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            resources.Add("ProductSlideScrollDownImage", productSlideScrollDownImage);

            var contentSlideScrollDownImage = new Style(typeof(CachedImage));
            contentSlideScrollDownImage.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 60, 0, 18) });
            contentSlideScrollDownImage.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            contentSlideScrollDownImage.Setters.Add(new Setter
            {
                Property = CachedImage.SourceProperty,
                Value = new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("icon_down_arrow_large")
            });
            resources.Add("ContentSlideScrollDownImage", contentSlideScrollDownImage);

            BackgroundColor = Color.White;
            Resources = resources;

            var rootLayout = new StackLayout { Spacing = 0 };

            var pullDownTitle = new Ralrevel.Shared.Controls.Title.PullDownTitle();
            pullDownTitle.SetBinding(Ralrevel.Shared.Controls.Title.PullDownTitle.TitleProperty, "Title");
            rootLayout.Children.Add(pullDownTitle);

            var contentScroll = new ParentScrollView { VerticalOptions = LayoutOptions.StartAndExpand };
            var scrollLayout = new StackLayout { Spacing = 0 };

            var carousel = new Ralrevel.Shared.Controls.Carousel.Carousel
            {
                ItemTemplateSelector = carouselSliderSelector
            };
            carousel.SetBinding(Ralrevel.Shared.Controls.Carousel.Carousel.ItemsSourceProperty, "CarouselSource");
            scrollLayout.Children.Add(carousel);

            var sliderLayout = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.End
            };

            var sliderTitle = new Label { Style = sliderTitleStyle };
            sliderTitle.SetBinding(Label.TextProperty, "SliderTitle");
            sliderLayout.Children.Add(sliderTitle);

            sliderLayout.Children.Add(new BoxView { Style = sliderTitleSeparatorStyle });

            var slider = new Ralrevel.Shared.Controls.FeaturedSlider.FeaturedSlider
            {
                ItemTemplate = sliderTemplate
            };
            slider.SetBinding(Ralrevel.Shared.Controls.FeaturedSlider.FeaturedSlider.ItemsSourceProperty, "SliderSource");
            sliderLayout.Children.Add(slider);

            scrollLayout.Children.Add(sliderLayout);
            contentScroll.Content = scrollLayout;
            rootLayout.Children.Add(contentScroll);

            var countdown = new CountdownControl { VerticalOptions = LayoutOptions.End };
            rootLayout.Children.Add(countdown);

            FeaturedPageWrapper = this;
            PullDownTitle = pullDownTitle;
            ContentScroll = contentScroll;
            featuredCarousel = carousel;
            featuredSlider = slider;
            countdownComponent = countdown;

            Content = rootLayout;
        }

        /// <summary>
        /// Looks in the page's own dictionary first, then the application's resources, and returns
        /// null if neither has the key.
        /// </summary>
        private static object GetStaticResource(ResourceDictionary resources, string key)
        {
            if (resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
