// Stand-in for Xamarin.Forms: TypeConverter, its attribute and the value conversion used by bindings, setters and XAML.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    public abstract class TypeConverter
    {
        public virtual bool CanConvertFrom(Type sourceType) => sourceType == typeof(string);

        public virtual object ConvertFromInvariantString(string value) => throw new NotSupportedException();
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Interface | AttributeTargets.Enum)]
    public sealed class TypeConverterAttribute : Attribute
    {
        public TypeConverterAttribute(Type type)
        {
            ConverterType = type;
        }

        public Type ConverterType { get; }
    }

    internal static class TypeConversion
    {
        public static TypeConverter GetConverter(Type type, MemberInfo member = null)
        {
            var attribute = member?.GetCustomAttribute<TypeConverterAttribute>() ?? type?.GetCustomAttribute<TypeConverterAttribute>();
            return attribute == null ? null : (TypeConverter)Activator.CreateInstance(attribute.ConverterType);
        }

        public static bool TryConvert(ref object value, Type type)
        {
            if (type == null || type == typeof(object))
                return true;
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null)
                return !type.IsValueType || underlying != type;
            if (type.IsInstanceOfType(value))
                return true;
            try
            {
                if (value is string text)
                {
                    var converter = GetConverter(underlying);
                    if (converter != null)
                    {
                        value = converter.ConvertFromInvariantString(text);
                        return value == null || type.IsInstanceOfType(value) || TryConvert(ref value, type);
                    }
                    if (underlying.IsEnum)
                    {
                        value = Enum.Parse(underlying, text.Trim(), true);
                        return true;
                    }
                }
                if (underlying.IsEnum && value is IConvertible)
                {
                    value = Enum.ToObject(underlying, value);
                    return true;
                }
                var implicitOperator = FindImplicit(underlying, value.GetType(), underlying) ?? FindImplicit(value.GetType(), value.GetType(), underlying);
                if (implicitOperator != null)
                {
                    value = implicitOperator.Invoke(null, new[] { value });
                    return true;
                }
                if (underlying == typeof(string))
                {
                    value = Convert.ToString(value, CultureInfo.InvariantCulture);
                    return true;
                }
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(underlying))
                {
                    value = Convert.ChangeType(value, underlying, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException || ex is TargetInvocationException)
            {
            }
            return false;
        }

        static MethodInfo FindImplicit(Type declaring, Type from, Type to)
            => declaring.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.GetParameters()[0].ParameterType.IsAssignableFrom(from) && to.IsAssignableFrom(m.ReturnType));
    }
}
