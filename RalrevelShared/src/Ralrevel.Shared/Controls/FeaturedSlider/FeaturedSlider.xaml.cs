/*
 * Declares a Xamarin.Forms view that exposes bindable items, item template and spacing for
 * featured slider entries. Its constructor loads the compiled XAML and then ties the wrapper
 * layout's spacing to SliderSpacing.
 */
using Ralrevel.Shared.Models.Featured;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Controls.FeaturedSlider
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class FeaturedSlider : ContentView
    {
        public FeaturedSlider()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because slidersLayoutWrapper exists only after
            // the XAML loads. Using this as the binding source means any change to SliderSpacing
            // updates StackLayout.Spacing at once.
            slidersLayoutWrapper.SetBinding(StackLayout.SpacingProperty,
                new Binding(nameof(SliderSpacing),
                source: this));
        }

        #region BindableProperties

        /// <summary>
        /// The default binding mode is TwoWay, so a value the control sets flows back to a bound
        /// source without the consumer asking for it.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty
            .Create(
                nameof(ItemsSource),
                typeof(List<FeaturedSliderItemPageModel>),
                typeof(FeaturedSlider),
                defaultBindingMode: BindingMode.TwoWay);


        /// <summary>
        /// Until a consumer sets another value, the wrapper layout gets a spacing of 6 through the
        /// constructor's binding.
        /// </summary>
        public static readonly BindableProperty SliderSpacingProperty =
            BindableProperty
                .Create(
                    nameof(SliderSpacing),
                    typeof(double),
                    typeof(FeaturedSlider),
                    defaultValue: 6d,
                    defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty ItemTemplateProperty =
        BindableProperty
            .Create(
                nameof(ItemTemplate),
                typeof(DataTemplate),
                typeof(FeaturedSlider),
                defaultBindingMode: BindingMode.TwoWay);

        
        #endregion


        #region Properties
        public List<FeaturedSliderItemPageModel> ItemsSource
        {
            // No default is given, so this returns null until a list is assigned or bound.
            get => (List<FeaturedSliderItemPageModel>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public double SliderSpacing
        {
            get => (double)GetValue(SliderSpacingProperty);
            set => SetValue(SliderSpacingProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }
        #endregion
    }
}
