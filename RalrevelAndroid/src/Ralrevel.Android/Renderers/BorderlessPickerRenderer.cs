/*
 * Renders the shared BorderlessPicker on Android. It removes the native picker's background
 * drawable, which drops the platform underline. It also zeroes margins and padding on both the
 * renderer view and the native control, so the picker shows only its text with no inset.
 */
using Android.Content;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;

[assembly: ExportRenderer(typeof(Ralrevel.Shared.Core.Renderers.BorderlessPicker), typeof(Ralrevel.Droid.Renderers.BorderlessPickerRenderer))]

namespace Ralrevel.Droid.Renderers
{
    public class BorderlessPickerRenderer : Xamarin.Forms.Platform.Android.AppCompat.PickerRenderer
    {
        public BorderlessPickerRenderer(Context context)
            : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            // Runs only on first attach, so the layout changes are applied once per renderer
            // rather than on every element swap.
            if (e.OldElement == null)
            {
                Control.Background = null;

                var margins =
                    new ViewGroup.MarginLayoutParams(Control.LayoutParameters);

                margins.SetMargins(0, 0, 0, 0);

                LayoutParameters = margins;
                Control.LayoutParameters = margins;

                Control.SetPadding(0, 0, 0, 0);
                SetPadding(0, 0, 0, 0);
            }
        }
    }
}
