/*
 * Applies the shared LetterSpacingLabel's LetterSpacing value to the native Android TextView. It
 * caches the typed element on first attach and re-applies the spacing each time the element
 * changes.
 */
using Android.Content;
using Ralrevel.Shared.Controls.LetterSpacingLabel;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(LetterSpacingLabel), typeof(Ralrevel.Droid.Renderers.LetterSpacingLabelRenderer))]

namespace Ralrevel.Droid.Renderers
{
    public class LetterSpacingLabelRenderer : LabelRenderer
    {
        public LetterSpacingLabelRenderer(Context context) : base(context)
        {
        }

        protected LetterSpacingLabel SpacingLabel { get; private set; }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Label> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement == null)
            {
                SpacingLabel = (LetterSpacingLabel) Element;
            }

            Control.LetterSpacing = SpacingLabel.LetterSpacing;
            // Requests a new layout because a change in letter spacing changes the measured text
            // width.
            UpdateLayout();
        }
    }
}
