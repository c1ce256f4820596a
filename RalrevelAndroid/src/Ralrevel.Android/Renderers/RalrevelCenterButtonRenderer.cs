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
                var button = Control as Button;
                button.Gravity = GravityFlags.Center;
                button.TextAlignment = TextAlignment.Gravity;
            }
        }
    }
}
