// Stand-in for Lottie.Forms (Android part): AnimationViewRenderer.Init, plain (nothing is played on the device).
namespace Lottie.Forms.Droid
{
    public class AnimationViewRenderer
    {
        public static void Init()
        {
        }
    }
}
