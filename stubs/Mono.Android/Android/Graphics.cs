// Stand-in for Mono.Android: colours, paints, shaders and drawables, plain (values stored, nothing drawn).
using System.Globalization;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            _argb = (a << 24) | (r << 16) | (g << 8) | b;
        }

        public int ToArgb() => _argb;

        /// <summary>
        /// Named colours are not accepted and digit counts other than 6 or 8 are, unlike Android,
        /// which takes #RRGGBB, #AARRGGBB or a name.
        /// </summary>
        public static Color ParseColor(string text)
        {
            var hex = text.TrimStart('#');
            var value = uint.Parse(hex, NumberStyles.HexNumber);
            return new Color((int)(hex.Length <= 6 ? value | 0xFF000000 : value));
        }

        public override string ToString() => "#" + _argb.ToString("X8");
    }

    public static class PorterDuff
    {
        public enum Mode
        {
            SrcIn
        }
    }

    public class Shader : Java.Lang.Object
    {
        public enum TileMode
        {
            Clamp,
            Repeat,
            Mirror
        }
    }

    public class LinearGradient : Shader
    {
        public LinearGradient(float x0, float y0, float x1, float y1, Color color0, Color color1, TileMode tile)
        {
        }
    }

    public class Paint : Java.Lang.Object
    {
        public bool Dither { get; set; }
        public Shader Shader { get; private set; }

        public Shader SetShader(Shader shader) => Shader = shader;
    }

    public class Canvas : Java.Lang.Object
    {
        public void DrawPaint(Paint paint)
        {
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public Color? ColorFilter { get; private set; }

        /// <summary>
        /// Keeps only the colour; the mode is ignored.
        /// </summary>
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = color;
    }

    public class GradientDrawable : Drawable
    {
        public enum Orientation
        {
            TopBottom,
            LeftRight
        }

        public GradientDrawable(Orientation orientation, int[] colors)
        {
            Colors = colors;
        }

        public int[] Colors { get; }
    }
}
