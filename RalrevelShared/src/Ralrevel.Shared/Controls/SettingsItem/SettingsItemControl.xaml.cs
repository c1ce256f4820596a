/*
 * A Xamarin.Forms settings row that exposes bindable title, subtitle text, icon, arrow visibility,
 * border visibility and a command. The constructor binds the XAML children to the control's own
 * properties, using this as the source, so setting a property updates the matching child. Icon
 * changes skip bindings and go through a property-changed callback that loads the image from a
 * file path. A tap recognizer is wired when the view gains a parent, and a tap runs Command with
 * CommandParameter if the command allows it.
 */
using System;
using System.Windows.Input;
using Ralrevel.Shared.Core.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Controls.SettingsItem
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SettingsItemControl : ContentView
	{
		/// <summary>
		/// Created once in the constructor and reused across parent changes, while OnParentSet
		/// hooks and unhooks its Tapped handler.
		/// </summary>
		private TapGestureRecognizer gestureRecognizer;
	
		public BindableProperty RightArrowProperty = BindableProperty.Create(nameof(IsArrowVisible), typeof(bool), typeof(bool));

		/// <summary>
		/// Defaults to true, so the bottom border shows unless it is turned off.
		/// </summary>
		public static readonly BindableProperty IsBorderVisibleProperty = BindableProperty.Create(nameof(IsBorderVisible), typeof(bool), typeof(bool), true);

		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(string));

		/// <summary>
		/// Defaults to an empty string, and each change is pushed to SettingsIcon by
		/// ImageSourcePropertyChanged.
		/// </summary>
		public static BindableProperty ImageProperty = BindableProperty.Create(nameof(Icon), typeof(string), typeof(SettingsItemControl), "", BindingMode.TwoWay, propertyChanged: ImageSourcePropertyChanged);

		public static readonly BindableProperty CommandProperty = BindableProperty.Create(propertyName: nameof(Command), returnType: typeof(ICommand), declaringType: typeof(SettingsItemControl), defaultValue: null, propertyChanged: CommandUpdated);

		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(propertyName: nameof(CommandParameter), returnType: typeof(object), declaringType: typeof(SettingsItemControl), defaultValue: null, propertyChanged: CommandParameterUpdated);

		public static readonly BindableProperty TitleTextProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(string));


		public SettingsItemControl()
		{
			InitializeComponent();

			SettingTitle.SetBinding(Label.TextProperty, new Binding(nameof(Title), BindingMode.TwoWay, source: this));
			// Title drives two bindings: its text, and its visibility as produced by
			// HasValueConverter.
			SettingTitle.SetBinding(Label.IsVisibleProperty, new Binding(nameof(Title), source: this, converter: new HasValueConverter()));
			NextScreenIcon.SetBinding(Label.IsVisibleProperty, new Binding(nameof(IsArrowVisible), source: this));
			SettingSubTitle.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
			BottomBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(IsBorderVisible), source: this));
			gestureRecognizer = new TapGestureRecognizer();
		}

		protected override void OnParentSet()
		{
			base.OnParentSet();

			// A non-null parent means the view was attached, so the handler is subscribed and the
			// recognizer is added to Setting. On detach only the handler is removed, and the
			// recognizer stays in Setting's collection.
			if (Parent != null)
			{
				gestureRecognizer.Tapped += OnGestureRecognizerOnTapped;
				Setting.GestureRecognizers.Add(gestureRecognizer);
			}
			else
			{
				gestureRecognizer.Tapped -= OnGestureRecognizerOnTapped;
			}
		}

		public bool IsBorderVisible
		{
			get => (bool) GetValue(IsBorderVisibleProperty);
			set => SetValue(IsBorderVisibleProperty, value);
		}

		public string Text
		{
			get => (string) GetValue(TextProperty);
			set => SetValue(TextProperty, value);
		}

		static void ImageSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			SettingsItemControl contact = (SettingsItemControl)bindable;
			// The null-conditional turns a null icon into a null path for FromFile.
			contact.SettingsIcon.Source = ImageSource.FromFile(newValue?.ToString());
		}

		public string Icon
		{
			// Because the default is an empty string, this returns an empty string rather than
			// null until a value is set.
			get => GetValue(ImageProperty)?.ToString();
			set => SetValue(ImageProperty, value);
		}

		public ICommand Command
		{
			get => (ICommand) GetValue(CommandProperty);
			set => SetValue(CommandProperty, value);
		}

		public object CommandParameter
		{
			get => GetValue(CommandParameterProperty);
			set => SetValue(CommandParameterProperty, value);
		}

		private static void CommandUpdated(object sender, object oldValue, object newValue)
		{
			if (sender is SettingsItemControl view && newValue is ICommand)
			{
				view.Command = newValue as ICommand;
			}
		}

		private static void CommandParameterUpdated(object sender, object oldValue, object newValue)
		{
			if (sender is SettingsItemControl view)
			{
				// Only non-null values are written back, and a null leaves the stored value as it
				// is.
				if (newValue != null)
				{
					view.CommandParameter = newValue;
				}
			}
		}

		private void OnGestureRecognizerOnTapped(object s, EventArgs e)
		{
			// CanExecute is asked with null, while Execute receives CommandParameter, and with no
			// command a tap does nothing.
			if (Command != null && Command.CanExecute(null))
			{
				Command.Execute(CommandParameter);
			}
		}

		public string Title
		{
			get => (string) GetValue(TitleTextProperty);
			set => SetValue(TitleTextProperty, value);
		}

		public bool IsArrowVisible
		{
			get => (bool) GetValue(RightArrowProperty);
			set => SetValue(RightArrowProperty, value);
		}
	}
}
