/*
 * For Entry controls that use RalrevelVisual, removes the native EditText background drawable,
 * which drops the platform underline; other entries keep the standard renderer.
 */
using Android.Content;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Entry), typeof(Ralrevel.Droid.Renderers.RalrevelEntryRenderer), new[] { typeof(Ralrevel.Shared.Core.Renderers.RalrevelVisual) })]

namespace Ralrevel.Droid.Renderers
{
    public class RalrevelEntryRenderer : EntryRenderer
    {
        public RalrevelEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                Control.Background = null;
            }
        }
    }
}
