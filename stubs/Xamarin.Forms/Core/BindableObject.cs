// Stand-in for Xamarin.Forms: BindableObject with value precedence (local > style > default), bindings and BindingContext inheritance.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    [Flags]
    internal enum SetFlags
    {
        None = 0,
        FromStyle = 1,
        FromBinding = 2,
        Inherited = 4,
        KeepBindings = 8
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject),
            propertyChanged: (bindable, oldValue, newValue) => bindable.BindingContextChangedInternal());

        sealed class Slot
        {
            public object Value;
            public bool HasValue;
            public bool FromStyle;
            public bool Inherited;
            public BindingExpression Binding;
        }

        readonly Dictionary<BindableProperty, Slot> _slots = new Dictionary<BindableProperty, Slot>();
        internal object InheritedContext;

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event EventHandler BindingContextChanged;

        public object BindingContext
        {
            get => GetValue(BindingContextProperty);
            set => SetValue(BindingContextProperty, value);
        }

        Slot GetSlot(BindableProperty property, bool create)
        {
            if (!_slots.TryGetValue(property, out var slot) && create)
                _slots[property] = slot = new Slot();
            return slot;
        }

        public object GetValue(BindableProperty property)
        {
            if (property == null)
                throw new ArgumentNullException(nameof(property));
            var slot = GetSlot(property, false);
            if (slot != null && slot.HasValue)
                return slot.Value;
            if (property.DefaultValueCreator != null)
            {
                slot = GetSlot(property, true);
                slot.Value = property.DefaultValueCreator(this);
                slot.HasValue = true;
                slot.FromStyle = true;
                return slot.Value;
            }
            return property.DefaultValue;
        }

        public bool IsSet(BindableProperty property)
        {
            var slot = GetSlot(property, false);
            return slot != null && slot.HasValue && !slot.FromStyle;
        }

        public void SetValue(BindableProperty property, object value) => SetValueCore(property, value, SetFlags.None);

        internal void SetValue(BindableProperty property, object value, bool fromStyle)
            => SetValueCore(property, value, fromStyle ? SetFlags.FromStyle | SetFlags.KeepBindings : SetFlags.KeepBindings);

        internal void SetValueCore(BindableProperty property, object value, SetFlags flags)
        {
            if (property == null)
                throw new ArgumentNullException(nameof(property));
            var slot = GetSlot(property, true);
            if ((flags & SetFlags.FromStyle) != 0 && slot.HasValue && !slot.FromStyle)
                return;
            if (!TypeConversion.TryConvert(ref value, property.ReturnType))
                return;
            // Values are converted and coerced here but not validated, unlike Xamarin.Forms, which
            // throws an ArgumentException when the property's ValidateValue rejects a value; this
            // stub stores any value that converts.
            if (property.CoerceValue != null)
                value = property.CoerceValue(this, value);

            var original = GetValue(property);
            var same = property == BindingContextProperty ? ReferenceEquals(original, value) : Equals(original, value);
            if (!same)
            {
                property.PropertyChanging?.Invoke(this, original, value);
                OnPropertyChanging(property.PropertyName);
            }
            slot.Value = value;
            slot.HasValue = true;
            slot.FromStyle = (flags & SetFlags.FromStyle) != 0;
            slot.Inherited = (flags & SetFlags.Inherited) != 0;

            var binding = slot.Binding;
            if (binding != null && (flags & (SetFlags.FromBinding | SetFlags.KeepBindings)) == 0 && binding.RealizedMode != BindingMode.TwoWay)
            {
                RemoveBinding(property);
                binding = null;
            }
            if (same)
                return;
            property.PropertyChanged?.Invoke(this, original, value);
            if (binding != null && (flags & SetFlags.FromBinding) == 0)
                binding.PushToSource(value);
            OnPropertyChanged(property.PropertyName);
        }

        public void ClearValue(BindableProperty property)
        {
            var slot = GetSlot(property, false);
            if (slot == null || !slot.HasValue)
                return;
            var original = slot.Value;
            slot.HasValue = false;
            slot.Value = null;
            var value = GetValue(property);
            if (Equals(original, value))
                return;
            property.PropertyChanged?.Invoke(this, original, value);
            OnPropertyChanged(property.PropertyName);
        }

        internal void ClearStyleValue(BindableProperty property)
        {
            var slot = GetSlot(property, false);
            if (slot != null && slot.HasValue && slot.FromStyle)
                ClearValue(property);
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (targetProperty == null)
                throw new ArgumentNullException(nameof(targetProperty));
            if (binding == null)
                throw new ArgumentNullException(nameof(binding));
            RemoveBinding(targetProperty);
            var expression = new BindingExpression((Binding)binding, this, targetProperty);
            GetSlot(targetProperty, true).Binding = expression;
            expression.Apply(true);
        }

        public void SetBinding(BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, string stringFormat = null)
            => SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));

        public void RemoveBinding(BindableProperty property)
        {
            var slot = GetSlot(property, false);
            if (slot?.Binding == null)
                return;
            slot.Binding.Unapply();
            slot.Binding = null;
        }

        internal BindingBase GetBinding(BindableProperty property) => GetSlot(property, false)?.Binding?.Binding;

        public static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            var slot = bindable.GetSlot(BindingContextProperty, false);
            if (slot?.Binding != null)
            {
                bindable.InheritedContext = value;
                slot.Binding.Apply(false);
                return;
            }
            if (slot != null && slot.HasValue && !slot.Inherited)
                return;
            bindable.InheritedContext = value;
            bindable.SetValueCore(BindingContextProperty, value, SetFlags.Inherited | SetFlags.KeepBindings);
        }

        void BindingContextChangedInternal()
        {
            ApplyBindings();
            OnBindingContextChanged();
        }

        protected void ApplyBindings()
        {
            foreach (var pair in _slots.ToList())
            {
                if (pair.Key != BindingContextProperty && pair.Value.Binding != null)
                    pair.Value.Binding.Apply(false);
            }
        }

        protected void UnapplyBindings()
        {
            foreach (var slot in _slots.Values)
                slot.Binding?.Unapply();
        }

        protected virtual void OnBindingContextChanged() => BindingContextChanged?.Invoke(this, EventArgs.Empty);

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null)
            => PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
    }
}
