/*
 * Gives the shared ShadowFrame a native elevation shadow. The element's elevation is applied on
 * first attach and again whenever its Elevation property changes. It is set on both the renderer
 * view and the native control.
 */
using Android.Animation;
using Android.Content;
using Android.OS;
using Android.Support.V4.View;
using Ralrevel.Shared.Controls.ShadowFrame;
using System.ComponentModel;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;
using AView = Android.Views.View;

[assembly: Xamarin.Forms.ExportRenderer(typeof(ShadowFrame), typeof(Ralrevel.Droid.Renderers.ShadowFrameRenderer))]

namespace Ralrevel.Droid.Renderers
{
    public class ShadowFrameRenderer : Xamarin.Forms.Platform.Android.AppCompat.FrameRenderer
    {
        public ShadowFrameRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Frame> e)
        {
            base.OnElementChanged(e);

            // There is nothing to style when the renderer is being detached.
            if (e.NewElement == null)
                return;
            UpdateElevation();
        }

        private void UpdateElevation()
        {
            var frame = (ShadowFrame) Element;
            //For remove ripple effect when pressed
            Control.StateListAnimator = new StateListAnimator();
            ViewCompat.SetElevation(this, frame.Elevation);
            ViewCompat.SetElevation(Control, frame.Elevation);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == ShadowFrame.ElevationProperty.PropertyName)
            {
                UpdateElevation();
            }
        }
    }
}
