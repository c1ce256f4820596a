/*
 * Tints sliders that use RalrevelSliderVisual. The progress track takes the colour stored under
 * the application resource key MinimumColorSlider, and the thumb is painted white. SrcIn keeps
 * each drawable's shape and alpha while replacing its colours.
 */
using Android.Content;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Xamarin.Forms.Color;

[assembly: ExportRenderer(typeof(Xamarin.Forms.Slider), typeof(Ralrevel.Droid.Renderers.RalrevelSliderRenderer), new[] { typeof(Ralrevel.Shared.Core.Renderers.RalrevelSliderVisual) })]

namespace Ralrevel.Droid.Renderers
{
    public class RalrevelSliderRenderer : SliderRenderer
    {
        private readonly Color _sliderColor;

        public RalrevelSliderRenderer(Context context) : base(context)
        {
            // Read once per renderer; the cast requires the resource to exist and to hold a Color.
            _sliderColor = (Color) Application.Current.Resources["MinimumColorSlider"];
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Slider> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                Control.ProgressDrawable.SetColorFilter(_sliderColor.ToAndroid(), PorterDuff.Mode.SrcIn);
                Control.Thumb.SetColorFilter(Color.White.ToAndroid(), PorterDuff.Mode.SrcIn);
            }
        }
    }
}
