/*
 * Routing effect resolved to the platform effect "Ralrevel.SwitchColorEffect".
 */
using Xamarin.Forms;

namespace Ralrevel.Shared.Core.Effects
{
    public class SwitchColorEffect : RoutingEffect
    {
        public SwitchColorEffect() : base("Ralrevel.SwitchColorEffect")
        {
        }
    }
}
