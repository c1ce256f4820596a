// Stand-in for Xamarin.Forms: Binding (paths, Source, converters, StringFormat, modes) and its per-target expression.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class BindingBase
    {
        /// <summary>
        /// None of these setters check anything here; in Xamarin.Forms they throw
        /// InvalidOperationException once the binding has been applied, and Mode also rejects
        /// values outside BindingMode.
        /// </summary>
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
        public object TargetNullValue { get; set; }
        public object FallbackValue { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        public const string SelfPath = ".";

        public Binding()
        {
        }

        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null,
            string stringFormat = null, object source = null)
        {
            Path = path;
            Mode = mode;
            Converter = converter;
            ConverterParameter = converterParameter;
            StringFormat = stringFormat;
            Source = source;
        }

        /// <summary>
        /// Path, Converter, ConverterParameter and Source can be changed at any time here, while
        /// Xamarin.Forms throws InvalidOperationException when they are set on a binding that is
        /// already applied.
        /// </summary>
        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object Source { get; set; }

        internal Binding Clone() => new Binding(Path, Mode, Converter, ConverterParameter, StringFormat, Source)
        {
            TargetNullValue = TargetNullValue,
            FallbackValue = FallbackValue
        };
    }

    internal sealed class BindingExpression
    {
        readonly BindableObject _target;
        readonly BindableProperty _property;
        readonly List<Action> _unsubscribe = new List<Action>();
        bool _applying;
        bool _appliedOnce;

        public BindingExpression(Binding binding, BindableObject target, BindableProperty property)
        {
            Binding = binding;
            _target = target;
            _property = property;
        }

        public Binding Binding { get; }

        public BindingMode RealizedMode => Binding.Mode == BindingMode.Default ? _property.DefaultBindingMode : Binding.Mode;

        object Source => Binding.Source ?? (_property == BindableObject.BindingContextProperty ? _target.InheritedContext : _target.BindingContext);

        string[] Parts
        {
            get
            {
                var path = (Binding.Path ?? string.Empty).Trim();
                if (path.Length == 0 || path == Binding.SelfPath)
                    return new string[0];
                return path.Replace("[", ".[").Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).ToArray();
            }
        }

        public void Apply(bool initial)
        {
            if (_applying)
                return;
            Unsubscribe();
            var mode = RealizedMode;
            if (mode == BindingMode.OneTime && _appliedOnce && initial)
                return;
            _appliedOnce = true;
            var resolved = Resolve(Source, Parts.Length, mode != BindingMode.OneTime, out var value);
            if (mode == BindingMode.OneWayToSource)
            {
                PushToSource(_target.GetValue(_property));
                return;
            }
            if (resolved)
            {
                if (Binding.Converter != null)
                    value = Binding.Converter.Convert(value, _property.ReturnType, Binding.ConverterParameter, CultureInfo.CurrentUICulture);
                if (value == null && Binding.TargetNullValue != null)
                    value = Binding.TargetNullValue;
                else if (Binding.StringFormat != null)
                    value = string.Format(CultureInfo.CurrentUICulture, Binding.StringFormat, value);
                if (!TypeConversion.TryConvert(ref value, _property.ReturnType))
                    value = _property.DefaultValue;
            }
            else
            {
                value = Binding.FallbackValue ?? _property.DefaultValue;
            }
            _applying = true;
            try
            {
                _target.SetValueCore(_property, value, SetFlags.FromBinding);
            }
            finally
            {
                _applying = false;
            }
        }

        public void PushToSource(object value)
        {
            var mode = RealizedMode;
            if (_applying || (mode != BindingMode.TwoWay && mode != BindingMode.OneWayToSource))
                return;
            var parts = Parts;
            if (parts.Length == 0)
                return;
            if (!Resolve(Source, parts.Length - 1, false, out var owner) || owner == null)
                return;
            var member = parts[parts.Length - 1];
            var property = FindProperty(owner.GetType(), member);
            if (property == null || !property.CanWrite)
                return;
            if (Binding.Converter != null)
            {
                try
                {
                    value = Binding.Converter.ConvertBack(value, property.PropertyType, Binding.ConverterParameter, CultureInfo.CurrentUICulture);
                }
                catch (NotImplementedException)
                {
                    return;
                }
            }
            if (!TypeConversion.TryConvert(ref value, property.PropertyType))
                return;
            _applying = true;
            try
            {
                property.SetValue(owner, value);
            }
            finally
            {
                _applying = false;
            }
        }

        public void Unapply() => Unsubscribe();

        void Unsubscribe()
        {
            foreach (var action in _unsubscribe)
                action();
            _unsubscribe.Clear();
        }

        bool Resolve(object current, int stop, bool subscribe, out object value)
        {
            var parts = Parts;
            value = null;
            for (var i = 0; i < stop; i++)
            {
                if (current == null)
                    return false;
                var part = parts[i];
                if (subscribe && current is INotifyPropertyChanged notifier)
                    Subscribe(notifier, part.StartsWith("[") ? "Item" : part);
                if (!TryGetMember(current, part, out current))
                    return false;
            }
            value = current;
            return true;
        }

        void Subscribe(INotifyPropertyChanged notifier, string name)
        {
            PropertyChangedEventHandler handler = (sender, e) =>
            {
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name || (name == "Item" && e.PropertyName.StartsWith("Item")))
                    Apply(false);
            };
            notifier.PropertyChanged += handler;
            _unsubscribe.Add(() => notifier.PropertyChanged -= handler);
        }

        static PropertyInfo FindProperty(Type type, string name)
            => type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.Name == name && p.GetIndexParameters().Length == 0)
                .OrderBy(p => p.DeclaringType == type ? 0 : 1).FirstOrDefault();

        static bool TryGetMember(object source, string part, out object value)
        {
            value = null;
            if (part.StartsWith("["))
            {
                var index = part.Trim('[', ']');
                if (source is IList list && int.TryParse(index, out var i))
                {
                    if (i < 0 || i >= list.Count)
                        return false;
                    value = list[i];
                    return true;
                }
                if (source is IDictionary dictionary)
                {
                    value = dictionary.Contains(index) ? dictionary[index] : null;
                    return dictionary.Contains(index);
                }
                var indexer = source.GetType().GetProperties().FirstOrDefault(p => p.GetIndexParameters().Length == 1);
                if (indexer == null)
                    return false;
                object key = index;
                if (!TypeConversion.TryConvert(ref key, indexer.GetIndexParameters()[0].ParameterType))
                    return false;
                value = indexer.GetValue(source, new[] { key });
                return true;
            }
            var property = FindProperty(source.GetType(), part);
            if (property == null || !property.CanRead)
                return false;
            value = property.GetValue(source);
            return true;
        }
    }
}
