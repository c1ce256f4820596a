/*
 * Draws a two-colour linear gradient behind a GradientLayout's children, running top to bottom for
 * a vertical orientation and left to right otherwise. Which path draws it depends on the OS level.
 * Above API 26, OnElementChanged installs a GradientDrawable as the view background once. On API
 * 26 and below, DispatchDraw paints the gradient onto the canvas on every draw, before the
 * children.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.View;
using Ralrevel.Shared.Controls.Gradient;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using GradientDrawable = Android.Graphics.Drawables.GradientDrawable;

[assembly: ExportRenderer(typeof(GradientLayout), typeof(Ralrevel.Droid.Renderers.GradientLayoutRenderer))]

namespace Ralrevel.Droid.Renderers
{
    public class GradientLayoutRenderer : VisualElementRenderer<StackLayout>
    {
        public GradientLayoutRenderer(Context context) : base(context)
        {
        }

        protected override void DispatchDraw(Canvas canvas)
        {
            //На API выше 26 используется класс GradientDrawable
            if (Build.VERSION.SdkInt > BuildVersionCodes.O)
            {
                base.DispatchDraw(canvas);
                return;
            }

            var gradientLayout = (GradientLayout) Element;

            LinearGradient linearGradient = null;

            if (gradientLayout.Orientation == StackOrientation.Vertical)
            {
                // The gradient spans exactly the view. For a vertical layout 300 px high it runs
                // from StartColor at y=0 to EndColor at y=300, so the mirror tile mode only
                // affects points outside the view.
                linearGradient = new LinearGradient(0, 0, 0, Height,
                    gradientLayout.StartColor.ToAndroid(),
                    gradientLayout.EndColor.ToAndroid(),
                    Shader.TileMode.Mirror);
            }
            else
            {
                linearGradient = new LinearGradient(0, 0, Width, 0,
                    gradientLayout.StartColor.ToAndroid(),
                    gradientLayout.EndColor.ToAndroid(),
                    Shader.TileMode.Mirror);
            }

            var gradientPaint = new Paint
            {
                Dither = true
            };

            gradientPaint.SetShader(linearGradient);

            // DrawPaint fills the whole clip area with the shader. It must come before
            // base.DispatchDraw so the children are painted on top of the gradient.
            canvas.DrawPaint(gradientPaint);

            base.DispatchDraw(canvas);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<StackLayout> e)
        {
            base.OnElementChanged(e);

            // Sets up the background only on first attach to a non-null element, so the colours
            // are read here once.
            if (e.OldElement != null || Element == null)
                return;

            var gradientLayout = e.NewElement as GradientLayout;

            //На API выше 26 используется класс GradientDrawable (для остальных api она выполняется в DispatchDraw)
            if (Build.VERSION.SdkInt > BuildVersionCodes.O)
            {
                GradientDrawable shape =
                    new GradientDrawable(gradientLayout.Orientation == StackOrientation.Vertical ? GradientDrawable.Orientation.TopBottom : GradientDrawable.Orientation.LeftRight,
                        new[]
                        {
                            gradientLayout.StartColor.ToAndroid().ToArgb(),
                            gradientLayout.EndColor.ToAndroid().ToArgb()
                        });

                ViewCompat.SetBackground(this, shape);
            }
        }
    }
}
