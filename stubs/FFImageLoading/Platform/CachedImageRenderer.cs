// Stand-in for FFImageLoading.Forms.Platform (Android part): CachedImageRenderer.Init, plain (CachedImage needs no renderer on the device).
namespace FFImageLoading.Forms.Platform
{
    public class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer)
        {
        }
    }
}
