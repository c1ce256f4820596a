// Stand-in for Xamarin.Forms: NavigableElement, VisualElement (styles, implicit styles, triggers, behaviors, focus), View and Layout bases.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Xamarin.Forms
{
    public class FocusEventArgs : EventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused)
        {
            VisualElement = visualElement;
            IsFocused = isFocused;
        }

        public VisualElement VisualElement { get; }
        public bool IsFocused { get; }
    }

    public class NavigableElement : Element
    {
        public INavigation Navigation => GetNavigation();

        internal virtual INavigation GetNavigation() => (Parent as NavigableElement)?.GetNavigation();
    }

    public partial class VisualElement : NavigableElement, IResourcesProvider
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.Create(nameof(MinimumHeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumWidthRequestProperty = BindableProperty.Create(nameof(MinimumWidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty InputTransparentProperty = BindableProperty.Create(nameof(InputTransparent), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty TranslationXProperty = BindableProperty.Create(nameof(TranslationX), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty TranslationYProperty = BindableProperty.Create(nameof(TranslationY), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty ScaleProperty = BindableProperty.Create(nameof(Scale), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty RotationProperty = BindableProperty.Create(nameof(Rotation), typeof(double), typeof(VisualElement), 0d);
        /// <summary>
        /// In this stub this is created as an ordinary writable property, so any caller can set it;
        /// in Xamarin.Forms IsFocused is read-only, and setting it from outside throws
        /// InvalidOperationException.
        /// </summary>
        public static readonly BindableProperty IsFocusedProperty = BindableProperty.Create(nameof(IsFocused), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty VisualProperty = BindableProperty.Create(nameof(Visual), typeof(IVisual), typeof(VisualElement), VisualMarker.MatchParent);
        public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(VisualElement),
            propertyChanged: (bindable, oldValue, newValue) => ((VisualElement)bindable).OnStyleChanged((Style)oldValue, (Style)newValue));

        ResourceDictionary _resources;
        ObservableCollection<TriggerBase> _triggers;
        ObservableCollection<Behavior> _behaviors;
        Style _implicitStyle;

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
        public double MinimumWidthRequest { get => (double)GetValue(MinimumWidthRequestProperty); set => SetValue(MinimumWidthRequestProperty, value); }
        public bool InputTransparent { get => (bool)GetValue(InputTransparentProperty); set => SetValue(InputTransparentProperty, value); }
        public double TranslationX { get => (double)GetValue(TranslationXProperty); set => SetValue(TranslationXProperty, value); }
        public double TranslationY { get => (double)GetValue(TranslationYProperty); set => SetValue(TranslationYProperty, value); }
        public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }
        public double Rotation { get => (double)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }
        public bool IsFocused => (bool)GetValue(IsFocusedProperty);
        public IVisual Visual { get => (IVisual)GetValue(VisualProperty); set => SetValue(VisualProperty, value); }
        public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }

        public double X { get; private set; }
        public double Y { get; private set; }
        public double Width { get; private set; } = -1;
        public double Height { get; private set; } = -1;

        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;
        public event EventHandler SizeChanged;

        public bool IsResourcesCreated => _resources != null;

        public ResourceDictionary Resources
        {
            get => _resources ?? (_resources = new ResourceDictionary());
            set => _resources = value;
        }

        public IList<TriggerBase> Triggers => _triggers ?? (_triggers = Attached(new ObservableCollection<TriggerBase>(), t => t.AttachTo(this), t => t.DetachFrom(this)));

        public IList<Behavior> Behaviors => _behaviors ?? (_behaviors = Attached(new ObservableCollection<Behavior>(), b => b.AttachTo(this), b => b.DetachFrom(this)));

        static ObservableCollection<T> Attached<T>(ObservableCollection<T> collection, Action<T> attach, Action<T> detach)
        {
            collection.CollectionChanged += (sender, e) =>
            {
                foreach (T item in e.OldItems ?? new T[0])
                    detach(item);
                foreach (T item in e.NewItems ?? new T[0])
                    attach(item);
            };
            return collection;
        }

        /// <summary>
        /// Sets IsFocused, raises Focused and returns true without involving any platform in this
        /// stub; Xamarin.Forms instead sends a focus request to the platform renderer and returns
        /// false when nothing handles it.
        /// </summary>
        public bool Focus()
        {
            if (IsFocused)
                return true;
            SetValue(IsFocusedProperty, true);
            Focused?.Invoke(this, new FocusEventArgs(this, true));
            return true;
        }

        public void Unfocus()
        {
            if (!IsFocused)
                return;
            SetValue(IsFocusedProperty, false);
            Unfocused?.Invoke(this, new FocusEventArgs(this, false));
        }

        internal void SizeAllocated(double width, double height)
        {
            Width = width;
            Height = height;
            OnSizeAllocated(width, height);
            SizeChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnSizeAllocated(double width, double height)
        {
        }

        /// <summary>
        /// The implicit style is looked up only when the parent changes, so a style added to the
        /// resources later is not picked up in this stub; Xamarin.Forms tracks implicit styles as
        /// dynamic resources and reapplies them when resources change.
        /// </summary>
        internal override void OnParentChangedInternal()
        {
            base.OnParentChangedInternal();
            if (Style != null)
                return;
            var type = GetType();
            Style implicitStyle = null;
            for (var t = type; t != null && t != typeof(BindableObject); t = t.BaseType)
            {
                if (TryGetResource(this, t.FullName, out var value) && value is Style style && (t == type || style.ApplyToDerivedTypes))
                {
                    implicitStyle = style;
                    break;
                }
            }
            if (implicitStyle == _implicitStyle)
                return;
            _implicitStyle?.UnApply(this);
            _implicitStyle = implicitStyle;
            _implicitStyle?.Apply(this);
        }

        void OnStyleChanged(Style oldValue, Style newValue)
        {
            if (_implicitStyle != null)
            {
                _implicitStyle.UnApply(this);
                _implicitStyle = null;
            }
            oldValue?.UnApply(this);
            newValue?.Apply(this);
        }
    }

    public interface IGestureRecognizer
    {
    }

    public class GestureRecognizer : Element, IGestureRecognizer
    {
    }

    public partial class View : VisualElement
    {
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));

        ObservableCollection<IGestureRecognizer> _gestureRecognizers;

        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }

        public IList<IGestureRecognizer> GestureRecognizers
        {
            get
            {
                if (_gestureRecognizers == null)
                {
                    _gestureRecognizers = new ObservableCollection<IGestureRecognizer>();
                    TrackChildren(_gestureRecognizers);
                }
                return _gestureRecognizers;
            }
        }
    }

    public abstract partial class Layout : View
    {
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), default(Thickness));
        public static readonly BindableProperty IsClippedToBoundsProperty = BindableProperty.Create(nameof(IsClippedToBounds), typeof(bool), typeof(Layout), false);

        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsClippedToBounds { get => (bool)GetValue(IsClippedToBoundsProperty); set => SetValue(IsClippedToBoundsProperty, value); }
    }

    [ContentProperty(nameof(Children))]
    public abstract partial class Layout<T> : Layout where T : View
    {
        readonly ObservableCollection<T> _children = new ObservableCollection<T>();

        protected Layout()
        {
            TrackChildren(_children);
        }

        public IList<T> Children => _children;
    }
}
