/*
 * Declares a Xamarin.Forms Frame subclass that carries shadow settings as bindable properties, so
 * they can be set from XAML, styles or data bindings. Each CLR property is a thin wrapper that
 * reads and writes its value through GetValue and SetValue on the matching static
 * BindableProperty. The class only stores these values; it contains no drawing code.
 */
using Xamarin.Forms;

namespace Ralrevel.Shared.Controls.ShadowFrame
{
    public class ShadowFrame: Frame
    {
        /// <summary>
        /// Registered as float with a float literal default; the getter's unboxing cast to float
        /// would throw on a boxed double, so the declared type, default and cast must stay in step.
        /// OneWay means a binding pushes source changes into this control but never writes back.
        /// </summary>
        public static BindableProperty ElevationProperty =
            BindableProperty.Create("Elevation",
                                    typeof(float),
                                    typeof(ShadowFrame),
                                    defaultValue: 4.0f,
                                    defaultBindingMode: BindingMode.OneWay);

        public static BindableProperty ShadowOpacityProperty =
            BindableProperty.Create("ShadowOpacity",
                                    typeof(float),
                                    typeof(ShadowFrame),
                                    defaultValue: 0.8f,
                                    defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// The double-typed properties use double literals like 2.0 for the same reason: a float
        /// default would not unbox through the getter's (double) cast.
        /// </summary>
        public static BindableProperty ShadowRadiusProperty =
            BindableProperty.Create("ShadowRadius",
                                    typeof(double),
                                    typeof(ShadowFrame),
                                    defaultValue: 2.0,
                                    defaultBindingMode: BindingMode.OneWay);

        public static BindableProperty ShadowWidthProperty =
            BindableProperty.Create("ShadowWidth",
                                    typeof(double),
                                    typeof(ShadowFrame),
                                    defaultValue: 4.0,
                                    defaultBindingMode: BindingMode.OneWay);
        
        public static BindableProperty ShadowHeightProperty =
            BindableProperty.Create("ShadowHeight",
                                    typeof(double),
                                    typeof(ShadowFrame),
                                    defaultValue: 4.0,
                                    defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Defaults to false, so unless a caller sets it, nothing in this class turns masking on.
        /// </summary>
        public static BindableProperty MasksToBoundsProperty =
            BindableProperty.Create("MasksToBounds",
                                    typeof(bool),
                                    typeof(ShadowFrame),
                                    defaultValue: false,
                                    defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// Color is a struct, so the Gray default is boxed once and every instance reads the same
		/// value until it sets its own.
		/// </summary>
		public static BindableProperty ShadowColorProperty =
			BindableProperty.Create("ShadowColor",
									typeof(Color),
									typeof(ShadowFrame),
									defaultValue: Color.Gray,
									defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// Each getter unboxes GetValue's result to the type passed to BindableProperty.Create;
		/// changing one side alone breaks reads.
		/// </summary>
		public float Elevation
        {
            get { return (float)GetValue(ElevationProperty); }
            set { SetValue(ElevationProperty, value); }
        }

        public float ShadowOpacity
        {
            get { return (float)GetValue(ShadowOpacityProperty); }
            set { SetValue(ShadowOpacityProperty, value); }
        }

        public double ShadowRadius
        {
            get { return (double)GetValue(ShadowRadiusProperty); }
            set { SetValue(ShadowRadiusProperty, value); }
        }

        public double ShadowWidth
        {
            get { return (double)GetValue(ShadowWidthProperty); }
            set { SetValue(ShadowWidthProperty, value); }
        }

        public double ShadowHeight
        {
            get { return (double)GetValue(ShadowHeightProperty); }
            set { SetValue(ShadowHeightProperty, value); }
        }

        public bool MasksToBounds
        {
            get { return (bool)GetValue(MasksToBoundsProperty); }
            set { SetValue(MasksToBoundsProperty, value); }
        }

        public Color ShadowColor
        {
            get { return (Color)GetValue(ShadowColorProperty); }
            set { SetValue(ShadowColorProperty, value); }
        }
    }
}
