// Stand-in for Xamarin.Forms.Platform.Android: the renderers the head derives from, plain (native views created and stored, nothing drawn).
using System;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }

        void SetElement(VisualElement element);
    }

    public class VisualElementRenderer<TElement> : ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        public VisualElementRenderer(Context context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            Element = (TElement)element;
            if (Element != null)
                Element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Empty in this stub, so nothing is measured or arranged; the library method updates the
        /// native layout.
        /// </summary>
        public void UpdateLayout()
        {
        }
    }

    public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : global::Android.Views.View
    {
        public ViewRenderer(Context context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            base.OnElementChanged(e);
            // The stub creates the native control itself by reflection, through a constructor
            // taking the Context; in Xamarin.Forms each concrete renderer creates and sets its own
            // control.
            if (Control == null && e.NewElement != null)
                SetNativeControl((TNativeView)Activator.CreateInstance(typeof(TNativeView), Context));
        }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }
    }

    public class ButtonRenderer : ViewRenderer<Button, global::Android.Widget.Button>
    {
        public ButtonRenderer(Context context) : base(context)
        {
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, EditText>
    {
        public EntryRenderer(Context context) : base(context)
        {
        }
    }

    public class LabelRenderer : ViewRenderer<Label, TextView>
    {
        public LabelRenderer(Context context) : base(context)
        {
        }
    }

    public class SliderRenderer : ViewRenderer<Slider, SeekBar>
    {
        public SliderRenderer(Context context) : base(context)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class PickerRenderer : ViewRenderer<Picker, EditText>
    {
        public PickerRenderer(Context context) : base(context)
        {
        }
    }

    public class FrameRenderer : ViewRenderer<Frame, global::Android.Support.V7.Widget.CardView>
    {
        public FrameRenderer(Context context) : base(context)
        {
        }
    }

    public class TabbedPageRenderer : VisualElementRenderer<TabbedPage>, BottomNavigationView.IOnNavigationItemSelectedListener
    {
        public TabbedPageRenderer(Context context) : base(context)
        {
        }

        internal BottomNavigationView BottomNavigationView { get; private set; }

        protected override void OnElementChanged(ElementChangedEventArgs<TabbedPage> e)
        {
            base.OnElementChanged(e);
            // Always builds a bottom navigation bar with one item per child title, whereas the
            // library renderer shows top tabs unless the page asks for bottom placement.
            if (e.NewElement == null || BottomNavigationView != null)
                return;
            var layout = new global::Android.Widget.RelativeLayout(Context);
            layout.AddView(new FrameLayout(Context));
            BottomNavigationView = new BottomNavigationView(Context, e.NewElement.Children.Select(page => page.Title));
            BottomNavigationView.SetOnNavigationItemSelectedListener(this);
            layout.AddView(BottomNavigationView);
            AddView(layout);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            var index = Element.Children.IndexOf(Element.CurrentPage);
            if (e.PropertyName == nameof(TabbedPage.CurrentPage) && BottomNavigationView != null && index != BottomNavigationView.SelectedItemId)
                BottomNavigationView.SelectedItemId = index;
        }

        public bool OnNavigationItemSelected(IMenuItem item)
        {
            Element.CurrentPage = Element.Children[item.ItemId];
            return true;
        }
    }
}
