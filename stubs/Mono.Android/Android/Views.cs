// Stand-in for Mono.Android: views, view groups, menus and widgets, plain (values stored, nothing drawn).
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public enum GravityFlags
    {
        NoGravity = 0,
        Center = 17
    }

    public enum TextAlignment
    {
        Inherit = 0,
        Gravity = 1,
        Center = 4
    }

    public class Window : Java.Lang.Object
    {
        public Color StatusBarColor { get; private set; }

        public void SetStatusBarColor(Color color) => StatusBarColor = color;
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        string TitleFormatted { get; }
        Drawable Icon { get; }
        bool IsChecked { get; }
    }

    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public Drawable Background { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Android.Animation.StateListAnimator StateListAnimator { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public float Elevation { get; set; }
        /// <summary>
        /// Never set here, so always 0, as no layout pass runs.
        /// </summary>
        public int Width { get; private set; }
        public int Height { get; private set; }
        public int[] Padding { get; private set; } = new int[4];

        public void SetPadding(int left, int top, int right, int bottom) => Padding = new[] { left, top, right, bottom };

        protected virtual void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }

        protected virtual void DispatchDraw(Canvas canvas)
        {
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        /// <summary>
        /// A child that already has a parent is added again here, where Android throws
        /// IllegalStateException.
        /// </summary>
        public void AddView(View child) => _children.Add(child);

        public class LayoutParams : Java.Lang.Object
        {
            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            /// <summary>
            /// A null source gives width -1 and height -2 here, where Android throws
            /// NullPointerException.
            /// </summary>
            public MarginLayoutParams(LayoutParams source) : base(source?.Width ?? -1, source?.Height ?? -2)
            {
            }

            public int[] Margins { get; private set; } = new int[4];

            public void SetMargins(int left, int top, int right, int bottom) => Margins = new[] { left, top, right, bottom };
        }
    }
}

namespace Android.Widget
{
    public class FrameLayout : Android.Views.ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }
    }

    public class RelativeLayout : Android.Views.ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }
    }

    public class TextView : Android.Views.View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }
        public float LetterSpacing { get; set; }
        public Android.Views.GravityFlags Gravity { get; set; }
        public Android.Content.Res.ColorStateList TextColors { get; private set; }

        public void SetTextColor(Android.Content.Res.ColorStateList colors) => TextColors = colors;
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class SeekBar : Android.Views.View
    {
        public SeekBar(Context context) : base(context)
        {
        }

        public Drawable ProgressDrawable { get; } = new Drawable();
        public Drawable Thumb { get; } = new Drawable();
    }
}

namespace Android.Animation
{
    public class StateListAnimator : Java.Lang.Object
    {
    }
}
