/*
 * Another empty IVisual marker type, separate from RalrevelSliderVisual.
 */
using Xamarin.Forms;

namespace Ralrevel.Shared.Core.Renderers
{
    public class RalrevelVisual : IVisual
    {
    }
}
