/*
 * Centres the text of Xamarin.Forms buttons that use RalrevelVisual. It sets the native button's
 * gravity to center and tells the button to align its text by that gravity; buttons without this
 * visual keep the default renderer.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Button), typeof(Ralrevel.Droid.Renderers.RalrevelCenterButtonRenderer), new[] { typeof(Ralrevel.Shared.Core.Renderers.RalrevelVisual) })]

namespace Ralrevel.Droid.Renderers
{
    public class RalrevelCenterButtonRenderer : ButtonRenderer
    {
        public RalrevelCenterButtonRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                Control.Gravity = GravityFlags.Center;
                Control.TextAlignment = TextAlignment.Gravity;
            }
        }
    }
}
