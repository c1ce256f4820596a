/*
 * Wraps an entry in a labelled frame of border pieces that recolour when the entry gains or loses
 * focus. The constructor binds the inner label, entry, clear icon and error label to this
 * control's own bindable properties, so callers style and feed the control through those
 * properties alone. Focus events and the initial setup both go through SetControlState, which
 * moves every part into a visual state named after the state and, unless told otherwise or while
 * IsValid is false, recolours the left, bottom and top vertical borders. OnPropertyChanged pushes
 * later changes to the unfocused border colour, opacity, password flag and keyboard straight onto
 * the parts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Ralrevel.Shared.Controls.TextInput.Enums;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Controls.TextInput
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextInputControl : ContentView
    {
        #region - - - - - - Bindable Properties - - - - - -

        public static readonly BindableProperty TextChangedCommandProperty = BindableProperty.Create(nameof(TextChangedCommand),
            typeof(ICommand), typeof(TextInputControl));

        public static readonly BindableProperty LabelTextColorProperty = BindableProperty.Create(nameof(LabelTextColor),
            typeof(Color),
            typeof(TextInputControl));

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor),
            typeof(Color),
            typeof(TextInputControl));

        public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create(nameof(PlaceholderText),
            typeof(string),
            typeof(TextInputControl));

        public static readonly BindableProperty PlaceholderTextColorProperty = BindableProperty.Create(nameof(PlaceholderTextColor),
            typeof(Color),
            typeof(TextInputControl));

        public static readonly BindableProperty UnfocusedBorderColorProperty = BindableProperty.Create(nameof(UnfocusedBorderColor),
            typeof(Color),
            typeof(TextInputControl));

        public static readonly BindableProperty UnfocusedBorderOpacityProperty = BindableProperty.Create(nameof(UnfocusedBorderOpacity),
            typeof(double),
            typeof(double), 1d);

        public static readonly BindableProperty FocusedBorderColorProperty = BindableProperty.Create(nameof(FocusedBorderColor),
             typeof(Color),
             typeof(TextInputControl));

        /// <summary>
        /// Defaults to two-way, so a caller's binding receives whatever the user types into the
        /// entry through the chained two-way binding set up in the constructor.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value),
            typeof(string),
            typeof(TextInputControl), defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty ErrorMessagesProperty = BindableProperty.Create(nameof(ErrorMessages),
            typeof(List<string>),
            typeof(TextInputControl));

        /// <summary>
        /// The default is transparent, so error text is invisible until a caller sets a colour.
        /// </summary>
        public static readonly BindableProperty ErrorColorProperty = BindableProperty.Create(nameof(ErrorColor),
            typeof(Color),
            typeof(TextInputControl), Color.Transparent);

        public static readonly BindableProperty ErrorFontSizeProperty = BindableProperty.Create(nameof(ErrorFontSize),
            typeof(int),
            typeof(TextInputControl), 14);

        /// <summary>
        /// Starts true; while false, SetControlState leaves the border colours and opacities as
        /// they are.
        /// </summary>
        public static readonly BindableProperty IsValidProperty = BindableProperty.Create(nameof(IsValid),
            typeof(bool),
            typeof(TextInputControl), true);

        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize),
            typeof(int),
            typeof(TextInputControl), 16);

        public static readonly BindableProperty LabelFontSizeProperty = BindableProperty.Create(nameof(LabelFontSize),
            typeof(int),
            typeof(TextInputControl), 13);

        public static readonly BindableProperty ClearTextImageMarginProperty = BindableProperty.Create(nameof(ClearTextImageMargin), typeof(Thickness),
            typeof(TextInputControl), new Thickness(0));

        public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool),
            typeof(TextInputControl), false);

        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard),
            typeof(Keyboard),
            typeof(TextInputControl), Keyboard.Default);

        public static readonly BindableProperty ClearIconTypeProperty = BindableProperty.Create(nameof(ClearIconType), typeof(ClearIconType),
            typeof(TextInputControl), ClearIconType.Light);

        #endregion

        public ICommand TextChangedCommand
        {
            get => (ICommand)GetValue(TextChangedCommandProperty);
            set => SetValue(TextChangedCommandProperty, value);
        }

        public Color LabelTextColor
        {
            get => (Color)GetValue(LabelTextColorProperty);
            set => SetValue(LabelTextColorProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public string PlaceholderText
        {
            get => (string)GetValue(PlaceholderTextProperty);
            set => SetValue(PlaceholderTextProperty, value);
        }

        public Color PlaceholderTextColor
        {
            get => (Color)GetValue(PlaceholderTextColorProperty);
            set => SetValue(PlaceholderTextColorProperty, value);
        }

        public Color UnfocusedBorderColor
        {
            get => (Color)GetValue(UnfocusedBorderColorProperty);
            set => SetValue(UnfocusedBorderColorProperty, value);
        }

        public double UnfocusedBorderOpacity
        {
            get => (double)GetValue(UnfocusedBorderOpacityProperty);
            set => SetValue(UnfocusedBorderOpacityProperty, value);
        }

        public Color FocusedBorderColor
        {
            get => (Color)GetValue(FocusedBorderColorProperty);
            set => SetValue(FocusedBorderColorProperty, value);
        }

        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public List<string> ErrorMessages
        {
            get => (List<string>)GetValue(ErrorMessagesProperty);
            set => SetValue(ErrorMessagesProperty, value);
        }

        public Color ErrorColor
        {
            get => (Color)GetValue(ErrorColorProperty);
            set => SetValue(ErrorColorProperty, value);
        }

        public int ErrorFontSize
        {
            get => (int)GetValue(ErrorFontSizeProperty);
            set => SetValue(ErrorFontSizeProperty, value);
        }

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }

        public int FontSize
        {
            get => (int)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public int LabelFontSize
        {
            get => (int)GetValue(LabelFontSizeProperty);
            set => SetValue(LabelFontSizeProperty, value);
        }

        public Thickness ClearTextImageMargin
        {
            get => (Thickness)GetValue(ClearTextImageMarginProperty);
            set => SetValue(ClearTextImageMarginProperty, value);
        }

        public bool IsPassword
        {
            get => (bool)GetValue(IsPasswordProperty);
            set => SetValue(IsPasswordProperty, value);
        }

        public Keyboard Keyboard
        {
            get => (Keyboard)GetValue(KeyboardProperty);
            set => SetValue(KeyboardProperty, value);
        }

        public ClearIconType ClearIconType
        {
            get => (ClearIconType)GetValue(ClearIconTypeProperty);
            set => SetValue(ClearIconTypeProperty, value);
        }

        /// <summary>
        /// Each read of this property builds a new Command around ResetTextInEntry.
        /// </summary>
        public ICommand ResetTextCommand => new Command(ResetTextInEntry);

        public TextInputControl()
        {
            InitializeComponent();

            // Every binding uses source: this, so values come from this control's properties
            // rather than from the BindingContext inherited from the page.
            InputLabel.SetBinding(Label.TextProperty, new Binding(nameof(PlaceholderText), source: this));
            InputLabel.SetBinding(Label.TextColorProperty, new Binding(nameof(LabelTextColor), source: this));
            InputLabel.SetBinding(Label.FontSizeProperty, new Binding(nameof(LabelFontSize), source: this));
            LabelBlock.SetBinding(BackgroundColorProperty, new Binding(nameof(FocusedBorderColor), source: this));
            TopHorizontalBorder.SetBinding(BackgroundColorProperty, new Binding(nameof(FocusedBorderColor), source: this));
            // The converter is fetched from the application-wide resources by key, so
            // Application.Current must exist and hold that key before this control is built; the
            // ResourceDictionary indexer throws KeyNotFoundException for a missing key.
            ClearTextImage.SetBinding(CachedImage.SourceProperty, new Binding(nameof(ClearIconType), source: this, converter: (IValueConverter)Application.Current.Resources["TextInputClearIconSourceConverter"]));
            // Two-way, so text the user types flows into Value and out to any two-way binding on
            // Value, and setting Value replaces the entry text.
            InputEntry.SetBinding(Entry.TextProperty, new Binding(nameof(Value), BindingMode.TwoWay, source: this));
            InputEntry.SetBinding(Entry.FontSizeProperty, new Binding(nameof(FontSize), source: this));
            InputEntry.SetBinding(Entry.TextColorProperty, new Binding(nameof(TextColor), source: this));
            InputEntry.SetBinding(Entry.PlaceholderProperty, new Binding(nameof(PlaceholderText), source: this));
            InputEntry.SetBinding(Entry.PlaceholderColorProperty, new Binding(nameof(PlaceholderTextColor), source: this));
            InputEntry.SetBinding(Entry.IsPasswordProperty, new Binding(nameof(IsPasswordProperty), source: this));
            // The label text is whatever the converter registered under this key produces from the
            // ErrorMessages list.
            ErrorMessageLabel.SetBinding(Label.TextProperty, new Binding(nameof(ErrorMessages), converter: (IValueConverter)Application.Current.Resources["FirstValidationErrorConverter"], source: this));
            ErrorMessageLabel.SetBinding(Label.TextColorProperty, new Binding(nameof(ErrorColor), source: this));
            ErrorMessageLabel.SetBinding(Label.FontSizeProperty, new Binding(nameof(ErrorFontSize), source: this));

            // Only the visual states are applied here; border colours are left alone because they
            // are set through OnPropertyChanged when UnfocusedBorderColor and
            // UnfocusedBorderOpacity are assigned.
            SetControlState(CustomInputControlState.Unfocused, false);
        }

        /// <summary>
        /// Reacts to a few properties by writing them directly onto the inner parts, while most
        /// other properties reach the parts through the bindings made in the constructor.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // The unfocused colour is applied whenever it changes, even if the entry currently has
            // focus, until the next focus change recolours the borders.
            if (propertyName == UnfocusedBorderColorProperty.PropertyName)
            {
                LeftBorder.BackgroundColor = UnfocusedBorderColor;
                BottomBorder.BackgroundColor = UnfocusedBorderColor;
                TopVerticalBorder.BackgroundColor = UnfocusedBorderColor;
            }
            else if (propertyName == IsPasswordProperty.PropertyName)
            {
                InputEntry.IsPassword = IsPassword;
            }
            else if (propertyName == KeyboardProperty.PropertyName)
            {
                InputEntry.Keyboard = Keyboard;
            }
            else if (propertyName == UnfocusedBorderOpacityProperty.PropertyName)
            {
                // Opacity is only pushed when it differs from 1 by more than 0.01: for example 0.5
                // is applied to the three borders, while 0.995 or 1 leaves their current opacity
                // unchanged.
                double epsilon = 0.01;
                if (Math.Abs(UnfocusedBorderOpacity - 1) > epsilon)
                {
                    LeftBorder.Opacity = UnfocusedBorderOpacity;
                    BottomBorder.Opacity = UnfocusedBorderOpacity;
                    TopVerticalBorder.Opacity = UnfocusedBorderOpacity;
                }
            }
        }

        #region - - - - - - Public Methods - - - - - -

        /// <summary>
        /// Removes focus from the control itself, the entry and the label; unfocusing the entry
        /// raises its unfocused handling, which returns the frame to the unfocused look.
        /// </summary>
        public void UnfocusControl()
        {
            Unfocus();
            InputEntry.Unfocus();
            InputLabel.Unfocus();
        }

        #endregion

        #region - - - - - - Events - - - - - -

        /// <summary>
        /// Clearing the entry text to null also sets Value to null through the two-way binding.
        /// </summary>
        private void ResetTextInEntry(object obj)
        {
            InputEntry.Text = null;
            // Focus is queued on the main thread rather than called here, so it runs after the
            // current command handler has finished.
            Device.BeginInvokeOnMainThread(() => InputEntry.Focus());
        }

        /// <summary>
        /// Switches the frame to the focused look, recolouring the borders unless IsValid is false.
        /// </summary>
        private void Entry_OnFocused(object sender, EventArgs e)
        {
            SetControlState(CustomInputControlState.Focused);
        }

        /// <summary>
        /// Switches the frame back to the unfocused colours and opacity, again skipped for borders
        /// while IsValid is false.
        /// </summary>
        private void Entry_OnUnfocused(object sender, EventArgs e)
        {
            SetControlState(CustomInputControlState.Unfocused);
        }

        #endregion

        #region - - - - - - Utils - - - - - -

        /// <summary>
        /// The state name passed to the visual state manager is the enum member's name, so visual
        /// states on each part must use these exact names to take effect.
        /// </summary>
        private void SetControlState(CustomInputControlState state, bool changeBorderColor = true)
        {
            VisualStateManager.GoToState(InputLabel, state.ToString());
            VisualStateManager.GoToState(LabelBlock, state.ToString());
            VisualStateManager.GoToState(TopHorizontalBorder, state.ToString());
            VisualStateManager.GoToState(TopVerticalBorder, state.ToString());
            VisualStateManager.GoToState(LeftBorder, state.ToString());
            VisualStateManager.GoToState(BottomBorder, state.ToString());
            VisualStateManager.GoToState(InputEntry, state.ToString());

            // Visual states are always applied, but border recolouring stops here when the caller
            // asked not to change colours or the input is marked invalid, so colours set while
            // invalid stay in place.
            if (!changeBorderColor || !IsValid)
            {
                return;
            }

            // Unfocused borders take the configured unfocused colour and opacity; unlike
            // OnPropertyChanged, the opacity is applied here even when it is 1.
            if (state == CustomInputControlState.Unfocused)
            {
                LeftBorder.BackgroundColor = UnfocusedBorderColor;
                BottomBorder.BackgroundColor = UnfocusedBorderColor;
                TopVerticalBorder.BackgroundColor = UnfocusedBorderColor;
                LeftBorder.Opacity = UnfocusedBorderOpacity;
                BottomBorder.Opacity = UnfocusedBorderOpacity;
                TopVerticalBorder.Opacity = UnfocusedBorderOpacity;
            }
            else
            {
                // Focused borders use the focused colour, which also backs LabelBlock and
                // TopHorizontalBorder through bindings, at full opacity so the whole frame reads
                // as one colour.
                LeftBorder.BackgroundColor = FocusedBorderColor;
                BottomBorder.BackgroundColor = FocusedBorderColor;
                TopVerticalBorder.BackgroundColor = FocusedBorderColor;
                LeftBorder.Opacity = 1;
                BottomBorder.Opacity = 1;
                TopVerticalBorder.Opacity = 1;
            }
        }

        #endregion
    }
}
