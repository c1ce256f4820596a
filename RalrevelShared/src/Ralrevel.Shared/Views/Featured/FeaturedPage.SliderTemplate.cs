using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Ralrevel.Shared.Views.Featured
{
    public partial class FeaturedPage
    {
        /// <summary>
        /// Row 0 is a 4-unit coloured header. Row 1 holds the background image with the content
        /// stack drawn on top of it in the same row.
        /// </summary>
        private object LoadSliderTemplate()
        {
            var grid = new Grid
            {
                HeightRequest = 140d,
                RowSpacing = 0d,
                WidthRequest = 240d
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4d) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var header = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(header, 0);
            // Binding "." hands the whole item to the converter. The converter parameter is this
            // Binding object itself: converter parameters are not evaluated.
            header.SetBinding(VisualElement.BackgroundColorProperty, new Binding(
                ".",
                converter: (IValueConverter)FindResource("SliderTopHeaderColorConverter"),
                converterParameter: new Binding(".", source: featuredSlider)));
            grid.Children.Add(header);

            var background = new CachedImage
            {
                Aspect = Aspect.AspectFill,
                IsOpaque = true
            };
            Grid.SetRow(background, 1);
            background.SetBinding(CachedImage.SourceProperty, "BackgroundImage");
            // The image and the content stack each get their own recognizer. Both run the same
            // page command with the item's LinkUrl.
            background.GestureRecognizers.Add(CreateExternalLinkGesture());
            grid.Children.Add(background);

            var content = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 18d,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(content, 1);
            content.GestureRecognizers.Add(CreateExternalLinkGesture());

            var title = new Label
            {
                Style = (Style)FindResource("WhiteMicroTitleCentered900")
            };
            title.SetBinding(Label.TextProperty, "Title");
            content.Children.Add(title);

            var link = new StackLayout
            {
                Margin = new Thickness(21d, 0d, 0d, 18d),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 11d
            };

            var linkText = new Label
            {
                Style = (Style)FindResource("WhiteSmallTextCentered700")
            };
            linkText.SetBinding(Label.TextProperty, "LinkText");
            link.Children.Add(linkText);

            link.Children.Add(new CachedImage
            {
                Source = "icon_arrow_small",
                VerticalOptions = LayoutOptions.Center
            });

            content.Children.Add(link);
            grid.Children.Add(content);

            return grid;
        }

        /// <summary>
        /// The command is read from the page's BindingContext through FeaturedPageWrapper. The
        /// parameter is read from the tapped item.
        /// </summary>
        private TapGestureRecognizer CreateExternalLinkGesture()
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.ExternalLinkCommand", source: FeaturedPageWrapper));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "LinkUrl");
            return tap;
        }

        /// <summary>
        /// Page resources win over application resources. This returns null when neither has the
        /// key or there is no current application, and callers cast that null as is.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
