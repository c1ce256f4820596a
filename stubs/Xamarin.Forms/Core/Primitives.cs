// Stand-in for Xamarin.Forms: Color, Thickness, LayoutOptions and their XAML type converters.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    [TypeConverter(typeof(ColorTypeConverter))]
    public struct Color
    {
        /// <summary>
        /// Components are stored without clamping here, so FromRgb(300, 0, 0) gives an R above 1;
        /// Xamarin.Forms clamps each component to the range 0 to 1.
        /// </summary>
        public Color(double r, double g, double b, double a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
            IsDefault = false;
        }

        public Color(double r, double g, double b) : this(r, g, b, 1)
        {
        }

        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }
        public bool IsDefault { get; private set; }

        public static Color Default => new Color(-1, -1, -1, -1) { IsDefault = true };
        public static Color Transparent => new Color(1, 1, 1, 0);
        public static Color Black => FromHex("#000000");
        public static Color White => FromHex("#FFFFFF");
        public static Color Gray => FromHex("#808080");
        public static Color LightGray => FromHex("#D3D3D3");
        public static Color Red => FromHex("#FF0000");
        public static Color Blue => FromHex("#0000FF");
        public static Color Green => FromHex("#008000");
        public static Color Accent => FromHex("#3498DB");

        public static Color FromRgb(int r, int g, int b) => new Color(r / 255.0, g / 255.0, b / 255.0);

        public static Color FromRgba(int r, int g, int b, int a) => new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);

        public static Color FromHex(string hex)
        {
            hex = hex.Trim().TrimStart('#');
            if (hex.Length == 3 || hex.Length == 4)
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            var argb = uint.Parse(hex.Length == 6 ? "FF" + hex : hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return FromRgba((int)(argb >> 16) & 0xFF, (int)(argb >> 8) & 0xFF, (int)argb & 0xFF, (int)(argb >> 24) & 0xFF);
        }

        public string ToHex() => IsDefault ? "Default" : $"#{(int)Math.Round(A * 255):X2}{(int)Math.Round(R * 255):X2}{(int)Math.Round(G * 255):X2}{(int)Math.Round(B * 255):X2}";

        /// <summary>
        /// This gives the hex string, for example #FFFF0000 for Red; Color.ToString in
        /// Xamarin.Forms gives a bracketed list of A, R, G, B, hue, saturation and luminosity
        /// instead.
        /// </summary>
        public override string ToString() => ToHex();
    }

    public class ColorTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            value = value?.Trim();
            if (string.IsNullOrEmpty(value) || value == "Default")
                return Color.Default;
            if (value.StartsWith("#"))
                return Color.FromHex(value);
            // Only the names of the few static properties above resolve here, case-insensitively,
            // and rgb(), rgba(), hsl() and hsla() forms are not parsed; Xamarin.Forms accepts many
            // more named colors and those functional forms.
            var name = value.StartsWith("Color.") ? value.Substring(6) : value;
            var property = typeof(Color).GetProperty(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (property == null)
                throw new InvalidOperationException($"Cannot convert \"{value}\" into {typeof(Color)}");
            return property.GetValue(null);
        }
    }

    [TypeConverter(typeof(ThicknessTypeConverter))]
    public struct Thickness
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize)
        {
        }

        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }

        public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);

        public override string ToString() => $"{Left},{Top},{Right},{Bottom}";
    }

    public class ThicknessTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var parts = value.Split(',').Select(p => double.Parse(p.Trim(), CultureInfo.InvariantCulture)).ToArray();
            switch (parts.Length)
            {
                case 1:
                    return new Thickness(parts[0]);
                case 2:
                    return new Thickness(parts[0], parts[1]);
                case 4:
                    return new Thickness(parts[0], parts[1], parts[2], parts[3]);
                default:
                    throw new InvalidOperationException($"Cannot convert \"{value}\" into {typeof(Thickness)}");
            }
        }
    }

    public enum LayoutAlignment
    {
        Start,
        Center,
        End,
        Fill
    }

    [TypeConverter(typeof(LayoutOptionsConverter))]
    public struct LayoutOptions
    {
        public LayoutOptions(LayoutAlignment alignment, bool expands)
        {
            Alignment = alignment;
            Expands = expands;
        }

        public LayoutAlignment Alignment { get; set; }
        public bool Expands { get; set; }

        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);
    }

    public class LayoutOptionsConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var name = value.Trim();
            name = name.StartsWith("LayoutOptions.") ? name.Substring(14) : name;
            var field = typeof(LayoutOptions).GetField(name, BindingFlags.Public | BindingFlags.Static);
            if (field == null)
                throw new InvalidOperationException($"Cannot convert \"{value}\" into {typeof(LayoutOptions)}");
            return field.GetValue(null);
        }
    }
}
