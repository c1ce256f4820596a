/*
 * A Xamarin.Forms view that works as a button, with a background, an image and a label, each
 * driven by a bindable property on the control itself. The constructor binds every inner element
 * to its matching property, so setting a property on the button updates the child it feeds.
 * Changing ContentSpacing also moves the content wrapper left. A tap plays a short opacity pulse
 * on the background and then runs Command, if one is set.
 */
using System;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Ralrevel.Shared.Controls.CustomButton
{
    public partial class ImageButton : ContentView
    {

        /// <summary>
        /// Length of the whole tap pulse in milliseconds, split evenly between the fade and the
        /// restore.
        /// </summary>
        const int _buttonAnimationDuration = 300;

        public static readonly BindableProperty ButtonBackgroundColorProperty = BindableProperty.Create(nameof(ButtonBackgroundColor), typeof(Color), typeof(ImageButton), Color.FromHex("#2B3998"));
        public static readonly BindableProperty TextStyleProperty = BindableProperty.Create(nameof(TextStyle), typeof(Style), typeof(ImageButton));
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ImageButton));
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(string), typeof(ImageButton));
        /// <summary>
        /// Spacing between image and label, also used by OnPropertyChanged to size the wrapper's
        /// negative left margin.
        /// </summary>
        public static readonly BindableProperty ContentSpacingProperty = BindableProperty.Create(nameof(ContentSpacing), typeof(double), typeof(ImageButton), 6d);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ImageButton));


        public ImageButton()
        {
            InitializeComponent();

            // Each binding uses this control as its source, so it resolves against these
            // properties rather than any inherited BindingContext; the path strings must match the
            // property names exactly.
            buttonBackground.SetBinding(BackgroundColorProperty, new Binding("ButtonBackgroundColor", source: this));
            buttonContentWrapper.SetBinding(StackLayout.SpacingProperty, new Binding("ContentSpacing", source: this));
            buttonText.SetBinding(StyleProperty, new Binding("TextStyle", source: this));
            buttonText.SetBinding(Label.TextProperty, new Binding("Text", source: this));
            buttonImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("ImageSource", source: this));
        }

        public Color ButtonBackgroundColor
        {
            get => (Color)GetValue(ButtonBackgroundColorProperty);
            set => SetValue(ButtonBackgroundColorProperty, value);
        }

        public Style TextStyle
        {
            get => (Style)GetValue(TextStyleProperty);
            set => SetValue(TextStyleProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string ImageSource
        {
            get => (string)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        public double ContentSpacing
        {
            get => (double)GetValue(ContentSpacingProperty);
            set => SetValue(ContentSpacingProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Only ContentSpacing affects layout here, because the other properties reach the
            // children through the constructor bindings.
            if (propertyName == ContentSpacingProperty.PropertyName)
            {
                // The left margin is minus three times the spacing, so a spacing of 6 gives
                // Thickness(-18, 0, 0, 0).
                buttonContentWrapper.Margin = new Thickness( -1 * this.ContentSpacing * 3, 0, 0, 0);
            }
        }

        void Button_Tapped(object sender, EventArgs e)
        {
            Animation anim = new Animation();
            // The start values of both animations are read from the background's opacity at the
            // moment of the tap.
            Animation animIn = new Animation(d => buttonBackground.Opacity = d, buttonBackground.Opacity, 0.7,Easing.Linear, null);
            Animation animOut = new Animation(d => buttonBackground.Opacity = d, buttonBackground.Opacity, 1,Easing.Linear, null);

            // The first half of the timeline runs the fade and the second half runs the restore,
            // so with 300 ms each half lasts 150 ms.
            anim.Add(0, 0.5, animIn);
            anim.Add(0.5, 1, animOut);

            anim.Commit(this, "buttonAnimation", 16, _buttonAnimationDuration, Easing.Linear);

            // Command runs at once, without waiting for the animation, with a null parameter and
            // without a CanExecute check.
            Command?.Execute(null);
        }
    }
}
