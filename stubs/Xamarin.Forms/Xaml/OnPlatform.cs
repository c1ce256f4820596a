// Stand-in for Xamarin.Forms: OnPlatform<T>/On (picked by Device.RuntimePlatform) and the ConstraintExpression markup extension.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms
{
    [ContentProperty(nameof(Platforms))]
    public class OnPlatform<T>
    {
        T _android;
        T _iOS;
        bool _hasAndroid;
        bool _hasiOS;

        public T Android { get => _android; set { _android = value; _hasAndroid = true; } }
        public T iOS { get => _iOS; set { _iOS = value; _hasiOS = true; } }
        public T Default { get; set; }
        public IList<On> Platforms { get; } = new List<On>();

        public static implicit operator T(OnPlatform<T> onPlatform)
        {
            foreach (var on in onPlatform.Platforms)
            {
                if (on.Platform == null || !on.Platform.Contains(Device.RuntimePlatform))
                    continue;
                var value = on.Value;
                return TypeConversion.TryConvert(ref value, typeof(T)) && value is T result ? result : default(T);
            }
            if (Device.RuntimePlatform == Device.Android && onPlatform._hasAndroid)
                return onPlatform.Android;
            if (Device.RuntimePlatform == Device.iOS && onPlatform._hasiOS)
                return onPlatform.iOS;
            return onPlatform.Default;
        }
    }

    [ContentProperty(nameof(Value))]
    public class On
    {
        [TypeConverter(typeof(ListStringTypeConverter))]
        public IList<string> Platform { get; set; }
        public object Value { get; set; }
    }

    public class ListStringTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) => value?.Split(',').Select(v => v.Trim()).ToList();
    }

    public enum ConstraintType
    {
        RelativeToParent,
        RelativeToView,
        Constant
    }

    public class ConstraintExpression : IMarkupExtension<Constraint>
    {
        public double Constant { get; set; }
        public string ElementName { get; set; }
        public double Factor { get; set; } = 1;
        public string Property { get; set; }
        public ConstraintType Type { get; set; }

        public Constraint ProvideValue(IServiceProvider serviceProvider)
        {
            if (Type == ConstraintType.Constant)
                return Constraint.Constant(Constant);
            if (Type == ConstraintType.RelativeToParent)
                return Constraint.RelativeToParent(parent => Measure(parent));
            var view = (View)((IReferenceProvider)serviceProvider.GetService(typeof(IReferenceProvider))).FindByName(ElementName);
            return Constraint.RelativeToView(view, (parent, other) => Measure(other));
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);

        double Measure(object target) => Convert.ToDouble(target.GetType().GetProperty(Property).GetValue(target)) * Factor + Constant;
    }
}
