/*
 * Builds in code one product slide for the featured page: an image area holding an optional tag
 * and a square background image, then a content column with title, half-width separator, lead-in
 * text, subtext, link button and scroll-down arrow. LoadProductSlideTemplate makes a new
 * ProductSlideTemplate and a new view tree on each call, so no views are shared between slides.
 * Item fields reach the views through bindings on the inherited binding context. The button's
 * command comes from the page's FeaturedPageWrapper and the arrow's tap from the page itself.
 * Styles and converters come from the page's resources, else from the application's.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Ralrevel.Shared.Views.Featured
{
    public partial class FeaturedPage
    {
        private object LoadProductSlideTemplate()
        {
            return new ProductSlideTemplate(this).LoadDataTemplate();
        }

        private sealed partial class ProductSlideTemplate
        {
            /// <summary>
            /// The owning page, used for the first resource lookup, for the wrapper whose binding
            /// context supplies the link command, and for the ScrollBottom handler of the arrow.
            /// </summary>
            private readonly FeaturedPage root;

            internal ProductSlideTemplate(FeaturedPage root)
            {
                this.root = root;
            }

            internal object LoadDataTemplate()
            {
                var slide = new StackLayout
                {
                    Style = GetResource<Style>("ProductSlideWrapper")
                };

                var imageWrapper = new StackLayout
                {
                    Style = GetResource<Style>("ProductSlideImageWrapper")
                };

                var tagWrapper = new StackLayout
                {
                    Style = GetResource<Style>("TagWrapper")
                };
                // The tag box and its label show or hide together with ItemTag as passed through
                // the HasValueConverter resource, so that converter decides per item whether the
                // tag appears at all.
                tagWrapper.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("ItemTag", converter: GetResource<IValueConverter>("HasValueConverter")));

                var tagLabel = new Label
                {
                    Style = GetResource<Style>("ItemTagLabelStyle")
                };
                tagLabel.SetBinding(Label.TextProperty, new Binding("ItemTag"));
                tagWrapper.Children.Add(tagLabel);
                imageWrapper.Children.Add(tagWrapper);

                var imageStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                var imageLayout = new RelativeLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                var backgroundImage = new Image
                {
                    Aspect = Aspect.AspectFill,
                    IsOpaque = true
                };
                // Width is tied to the parent's Height too, not its Width, so the image is a
                // square as tall as the RelativeLayout: a 300-unit-tall layout gives a 300 by 300
                // image, and AspectFill crops the picture to cover that square.
                RelativeLayout.SetHeightConstraint(backgroundImage, Constraint.RelativeToParent(parent => parent.Height));
                RelativeLayout.SetWidthConstraint(backgroundImage, Constraint.RelativeToParent(parent => parent.Height));
                backgroundImage.SetBinding(Image.SourceProperty, new Binding("BackgroundImageUrl"));

                imageLayout.Children.Add(backgroundImage);
                imageStack.Children.Add(imageLayout);
                imageWrapper.Children.Add(imageStack);
                slide.Children.Add(imageWrapper);

                var content = new StackLayout
                {
                    Style = GetResource<Style>("ProductSlideContentWrapper")
                };

                var titleLabel = new Label
                {
                    Style = GetResource<Style>("MicroTitle900")
                };
                titleLabel.SetBinding(Label.TextProperty,
                    new Binding("Title", converter: GetResource<IValueConverter>("StringCaseConverter"), converterParameter: "u"));
                content.Children.Add(titleLabel);

                var separatorGrid = new Grid
                {
                    ColumnSpacing = 0
                };
                // Two equal star columns with no spacing split the width in half, and the
                // separator sits only in column 0, so it spans the left half: in a 320-unit-wide
                // content column it is 160 wide.
                separatorGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
                separatorGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });

                // Margin and BackgroundColor are set as local values, which in Xamarin.Forms win
                // over setters for the same properties in the CarouselTitleSeparator style.
                var separator = new BoxView
                {
                    Margin = new Thickness(0, 5, 0, 7),
                    BackgroundColor = Color.Black,
                    Style = GetResource<Style>("CarouselTitleSeparator")
                };
                Grid.SetColumn(separator, 0);
                separatorGrid.Children.Add(separator);
                content.Children.Add(separatorGrid);

                var leadInLabel = new Label
                {
                    Style = GetResource<Style>("MediumText900")
                };
                leadInLabel.SetBinding(Label.TextProperty, new Binding("LeadInText"));
                content.Children.Add(leadInLabel);

                var subtextLabel = new Label
                {
                    Style = GetResource<Style>("LargeText300")
                };
                subtextLabel.SetBinding(Label.TextProperty, new Binding("Subtext"));
                content.Children.Add(subtextLabel);

                var linkButton = new Button();
                // FeaturedPageWrapper is the explicit source, so the path
                // BindingContext.ExternalLinkCommand reaches the page-level context from inside
                // the item's own; the item's LinkUrl becomes the parameter handed to that command.
                linkButton.SetBinding(Button.CommandProperty,
                    new Binding("BindingContext.ExternalLinkCommand", source: root.FeaturedPageWrapper));
                linkButton.SetBinding(Button.CommandParameterProperty, new Binding("LinkUrl"));
                linkButton.Style = GetResource<Style>("ProductSlideButton");
                linkButton.SetBinding(Button.TextProperty,
                    new Binding("LinkText", converter: GetResource<IValueConverter>("StringCaseConverter"), converterParameter: "u"));
                // The name Ralrevel is turned into an IVisual, so renderers registered for that
                // visual, rather than the default ones, are chosen for this button.
                linkButton.Visual = (IVisual)new VisualTypeConverter().ConvertFromInvariantString("Ralrevel");
                content.Children.Add(linkButton);

                var scrollDownImage = new CachedImage
                {
                    Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("icon_down_arrow_large"),
                    Style = GetResource<Style>("ProductSlideScrollDownImage")
                };
                var scrollDownTap = new TapGestureRecognizer();
                // Every slide's arrow adds the same page handler, so a tap on any slide runs
                // FeaturedPage.ScrollBottom.
                scrollDownTap.Tapped += root.ScrollBottom;
                scrollDownImage.GestureRecognizers.Add(scrollDownTap);
                content.Children.Add(scrollDownImage);

                slide.Children.Add(content);

                return slide;
            }

            /// <summary>
            /// Looks in the page's own Resources first, then in the application's. A key missing
            /// from both makes the application dictionary's indexer throw KeyNotFoundException, and
            /// a value of another type makes the cast throw InvalidCastException.
            /// </summary>
            private T GetResource<T>(string key)
            {
                if (root.Resources != null && root.Resources.TryGetValue(key, out var value))
                {
                    return (T)value;
                }

                return (T)Application.Current.Resources[key];
            }
        }
    }
}
