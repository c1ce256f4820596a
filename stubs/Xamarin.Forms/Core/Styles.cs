// Stand-in for Xamarin.Forms: Style, Setter, DataTrigger/MultiTrigger, VisualStateManager, Behavior, Effect and IVisual.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class ParameterAttribute : Attribute
    {
        public ParameterAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [ContentProperty(nameof(Setters))]
    public sealed class Style
    {
        /// <summary>
        /// A null targetType is accepted here; Xamarin.Forms throws ArgumentNullException for it.
        /// </summary>
        public Style([Parameter("TargetType")] Type targetType)
        {
            TargetType = targetType;
        }

        public Type TargetType { get; }
        public Style BasedOn { get; set; }
        public bool ApplyToDerivedTypes { get; set; }
        public bool CanCascade { get; set; }
        public string Class { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        public IList<TriggerBase> Triggers { get; } = new List<TriggerBase>();

        internal void Apply(BindableObject target)
        {
            BasedOn?.Apply(target);
            foreach (var setter in Setters)
                setter.Apply(target, true);
            foreach (var trigger in Triggers)
                trigger.AttachTo(target);
        }

        internal void UnApply(BindableObject target)
        {
            foreach (var trigger in Triggers)
                trigger.DetachFrom(target);
            foreach (var setter in Setters.Reverse())
                setter.UnApply(target, true);
            BasedOn?.UnApply(target);
        }
    }

    [ContentProperty(nameof(Value))]
    public sealed class Setter
    {
        readonly Dictionary<BindableObject, object> _originalValues = new Dictionary<BindableObject, object>();

        public BindableProperty Property { get; set; }
        public object Value { get; set; }
        public string TargetName { get; set; }

        BindableObject Target(BindableObject target)
            => TargetName == null ? target : (target as Element)?.FindByName(TargetName) as BindableObject;

        internal void Apply(BindableObject target, bool fromStyle = false)
        {
            target = Target(target);
            if (target == null || Property == null)
                return;
            if (!fromStyle)
                _originalValues[target] = target.GetValue(Property);
            if (Value is Binding binding)
                target.SetBinding(Property, binding.Clone());
            else if (Value is VisualStateGroupList groups)
                target.SetValue(Property, groups.Clone(), fromStyle);
            else
                target.SetValue(Property, Value, fromStyle);
        }

        internal void UnApply(BindableObject target, bool fromStyle = false)
        {
            target = Target(target);
            if (target == null || Property == null)
                return;
            if (Value is Binding)
                target.RemoveBinding(Property);
            if (fromStyle)
            {
                target.ClearStyleValue(Property);
                return;
            }
            var value = Value;
            if (!(Value is Binding) && (!TypeConversion.TryConvert(ref value, Property.ReturnType) || !Equals(target.GetValue(Property), value)))
            {
                _originalValues.Remove(target);
                return;
            }
            if (_originalValues.TryGetValue(target, out var original))
            {
                target.SetValue(Property, original, false);
                _originalValues.Remove(target);
            }
            else
            {
                target.ClearValue(Property);
            }
        }
    }

    public abstract class TriggerBase : BindableObject
    {
        readonly HashSet<BindableObject> _active = new HashSet<BindableObject>();

        internal TriggerBase(Type targetType)
        {
            TargetType = targetType;
        }

        public Type TargetType { get; }
        public IList<Setter> Setters { get; } = new List<Setter>();

        internal abstract void AttachTo(BindableObject bindable);

        internal abstract void DetachFrom(BindableObject bindable);

        internal void SetActive(BindableObject bindable, bool active)
        {
            if (active == _active.Contains(bindable))
                return;
            if (active)
            {
                _active.Add(bindable);
                foreach (var setter in Setters)
                    setter.Apply(bindable);
            }
            else
            {
                _active.Remove(bindable);
                foreach (var setter in Setters.Reverse())
                    setter.UnApply(bindable);
            }
        }

        internal static bool Matches(object actual, object expected)
        {
            if (Equals(actual, expected))
                return true;
            if (actual == null || expected == null)
                return false;
            var converted = expected;
            if (TypeConversion.TryConvert(ref converted, actual.GetType()) && Equals(actual, converted))
                return true;
            // This case-insensitive ToString comparison is an extra fallback in this stub, so
            // values can match just because they print alike; Xamarin.Forms compares only by
            // equality, after converting the expected value to the type of the actual one.
            return string.Equals(actual.ToString(), expected.ToString(), StringComparison.OrdinalIgnoreCase);
        }
    }

    [ContentProperty(nameof(Setters))]
    public sealed class DataTrigger : TriggerBase
    {
        readonly BindableProperty _watch;

        public DataTrigger([Parameter("TargetType")] Type targetType) : base(targetType)
        {
            _watch = BindableProperty.CreateAttached("DataTriggerValue", typeof(object), typeof(DataTrigger), null,
                propertyChanged: (bindable, oldValue, newValue) => SetActive(bindable, Matches(newValue, Value)));
        }

        public BindingBase Binding { get; set; }
        public object Value { get; set; }

        internal override void AttachTo(BindableObject bindable)
        {
            // Binding is cast to Binding here, so any other BindingBase throws
            // InvalidCastException; Xamarin.Forms accepts any BindingBase.
            bindable.SetBinding(_watch, ((Binding)Binding).Clone());
            SetActive(bindable, Matches(bindable.GetValue(_watch), Value));
        }

        internal override void DetachFrom(BindableObject bindable)
        {
            bindable.RemoveBinding(_watch);
            SetActive(bindable, false);
        }
    }

    public abstract class Condition
    {
        internal abstract void Attach(BindableObject bindable, Action changed);

        internal abstract void Detach(BindableObject bindable);

        internal abstract bool IsMet(BindableObject bindable);
    }

    public sealed class BindingCondition : Condition
    {
        readonly BindableProperty _watch;
        readonly Dictionary<BindableObject, Action> _changed = new Dictionary<BindableObject, Action>();

        public BindingCondition()
        {
            _watch = BindableProperty.CreateAttached("BindingConditionValue", typeof(object), typeof(BindingCondition), null,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    if (_changed.TryGetValue(bindable, out var changed))
                        changed();
                });
        }

        public BindingBase Binding { get; set; }
        public object Value { get; set; }

        internal override void Attach(BindableObject bindable, Action changed)
        {
            _changed[bindable] = changed;
            bindable.SetBinding(_watch, ((Binding)Binding).Clone());
        }

        internal override void Detach(BindableObject bindable)
        {
            _changed.Remove(bindable);
            bindable.RemoveBinding(_watch);
        }

        internal override bool IsMet(BindableObject bindable) => TriggerBase.Matches(bindable.GetValue(_watch), Value);
    }

    [ContentProperty(nameof(Setters))]
    public sealed class MultiTrigger : TriggerBase
    {
        public MultiTrigger([Parameter("TargetType")] Type targetType) : base(targetType)
        {
        }

        public IList<Condition> Conditions { get; } = new List<Condition>();

        internal override void AttachTo(BindableObject bindable)
        {
            foreach (var condition in Conditions)
                condition.Attach(bindable, () => Evaluate(bindable));
            Evaluate(bindable);
        }

        internal override void DetachFrom(BindableObject bindable)
        {
            foreach (var condition in Conditions)
                condition.Detach(bindable);
            SetActive(bindable, false);
        }

        void Evaluate(BindableObject bindable) => SetActive(bindable, Conditions.All(c => c.IsMet(bindable)));
    }

    public static class VisualStateManager
    {
        /// <summary>
        /// No propertyChanged callback is given, so setting the groups applies no state until
        /// GoToState is called; in Xamarin.Forms, assigning the groups moves the element into its
        /// current state, such as Normal, at once.
        /// </summary>
        public static readonly BindableProperty VisualStateGroupsProperty = BindableProperty.CreateAttached("VisualStateGroups", typeof(VisualStateGroupList), typeof(VisualElement), null);

        public class CommonStates
        {
            public const string Normal = "Normal";
            public const string Disabled = "Disabled";
            public const string Focused = "Focused";
            public const string Selected = "Selected";
        }

        public static IList<VisualStateGroup> GetVisualStateGroups(VisualElement visualElement)
        {
            var groups = (VisualStateGroupList)visualElement.GetValue(VisualStateGroupsProperty);
            if (groups == null)
                visualElement.SetValue(VisualStateGroupsProperty, groups = new VisualStateGroupList());
            return groups;
        }

        public static void SetVisualStateGroups(VisualElement visualElement, VisualStateGroupList value) => visualElement.SetValue(VisualStateGroupsProperty, value);

        public static bool HasVisualStateGroups(this VisualElement element) => element.GetValue(VisualStateGroupsProperty) is VisualStateGroupList groups && groups.Count > 0;

        public static bool GoToState(VisualElement visualElement, string name)
        {
            if (!(visualElement?.GetValue(VisualStateGroupsProperty) is VisualStateGroupList groups))
                return false;
            var found = false;
            foreach (var group in groups)
            {
                var state = group.States.FirstOrDefault(s => s.Name == name);
                if (state == null)
                    continue;
                found = true;
                if (group.CurrentState == state)
                    continue;
                if (group.CurrentState != null)
                {
                    foreach (var setter in group.CurrentState.Setters.Reverse())
                        setter.UnApply(visualElement);
                }
                group.CurrentState = state;
                foreach (var setter in state.Setters)
                    setter.Apply(visualElement);
            }
            return found;
        }
    }

    public class VisualStateGroupList : List<VisualStateGroup>
    {
        internal VisualStateGroupList Clone()
        {
            var clone = new VisualStateGroupList();
            foreach (var group in this)
            {
                var groupClone = new VisualStateGroup { Name = group.Name };
                foreach (var state in group.States)
                {
                    var stateClone = new VisualState { Name = state.Name, TargetType = state.TargetType };
                    foreach (var setter in state.Setters)
                        stateClone.Setters.Add(setter);
                    groupClone.States.Add(stateClone);
                }
                clone.Add(groupClone);
            }
            return clone;
        }
    }

    [RuntimeNameProperty(nameof(Name))]
    [ContentProperty(nameof(States))]
    public sealed class VisualStateGroup
    {
        public string Name { get; set; }
        public Type TargetType { get; set; }
        public IList<VisualState> States { get; } = new List<VisualState>();
        public VisualState CurrentState { get; internal set; }
    }

    [RuntimeNameProperty(nameof(Name))]
    [ContentProperty(nameof(Setters))]
    public sealed class VisualState
    {
        public string Name { get; set; }
        public Type TargetType { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
    }

    public abstract class Behavior : BindableObject
    {
        internal Behavior(Type associatedType)
        {
            AssociatedType = associatedType;
        }

        protected Type AssociatedType { get; }

        /// <summary>
        /// No type check is made here, so a wrong target first fails at the cast in
        /// Behavior&lt;T&gt; with InvalidCastException; Xamarin.Forms throws
        /// InvalidOperationException when the bindable is not an instance of AssociatedType.
        /// </summary>
        internal void AttachTo(BindableObject bindable) => OnAttachedTo(bindable);

        internal void DetachFrom(BindableObject bindable) => OnDetachingFrom(bindable);

        protected virtual void OnAttachedTo(BindableObject bindable)
        {
        }

        protected virtual void OnDetachingFrom(BindableObject bindable)
        {
        }
    }

    public abstract class Behavior<T> : Behavior where T : BindableObject
    {
        protected Behavior() : base(typeof(T))
        {
        }

        protected override void OnAttachedTo(BindableObject bindable)
        {
            base.OnAttachedTo(bindable);
            OnAttachedTo((T)bindable);
        }

        protected virtual void OnAttachedTo(T bindable)
        {
        }

        protected override void OnDetachingFrom(BindableObject bindable)
        {
            OnDetachingFrom((T)bindable);
            base.OnDetachingFrom(bindable);
        }

        protected virtual void OnDetachingFrom(T bindable)
        {
        }
    }

    public abstract class Effect
    {
        internal Effect()
        {
        }

        public Element Element { get; private set; }
        public bool IsAttached { get; private set; }
        public string ResolveId { get; internal set; }

        /// <summary>
        /// This gives null for a name that is not registered and leaves ResolveId unset;
        /// Xamarin.Forms returns an effect that does nothing and sets ResolveId to the name.
        /// </summary>
        public static Effect Resolve(string name)
            => Registrar.Effects.TryGetValue(name, out var type) ? (Effect)Activator.CreateInstance(type) : null;

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetached()
        {
        }

        internal virtual void Attach(Element element)
        {
            Element = element;
            IsAttached = true;
            OnAttached();
        }

        internal virtual void Detach()
        {
            OnDetached();
            IsAttached = false;
            Element = null;
        }
    }

    public class RoutingEffect : Effect
    {
        internal readonly Effect Inner;

        protected RoutingEffect(string effectId)
        {
            ResolveId = effectId;
            Inner = Resolve(effectId);
        }

        internal override void Attach(Element element)
        {
            base.Attach(element);
            Inner?.Attach(element);
        }

        internal override void Detach()
        {
            Inner?.Detach();
            base.Detach();
        }
    }

    [TypeConverter(typeof(VisualTypeConverter))]
    public interface IVisual
    {
    }

    public static class VisualMarker
    {
        sealed class Marker : IVisual
        {
        }

        public static IVisual MatchParent { get; } = new Marker();
        public static IVisual Default { get; } = new Marker();
        public static IVisual Material { get; } = new Marker();
    }

    public class VisualTypeConverter : TypeConverter
    {
        static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();

        public override object ConvertFromInvariantString(string value)
        {
            var name = value?.Trim();
            if (name == "MatchParent")
                return VisualMarker.MatchParent;
            if (name == "Default")
                return VisualMarker.Default;
            Type type;
            lock (Types)
            {
                if (!Types.TryGetValue(name, out type))
                    Types[name] = type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(LoadableTypes)
                        .FirstOrDefault(t => typeof(IVisual).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && (t.Name == name || t.Name == name + "Visual"));
            }
            return type != null ? (IVisual)Activator.CreateInstance(type) : name == "Material" ? VisualMarker.Material : VisualMarker.Default;
        }

        internal static IEnumerable<Type> LoadableTypes(System.Reflection.Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null);
            }
        }
    }
}

namespace Xamarin.Forms.Internals
{
    public static class Registrar
    {
        public static Dictionary<string, Type> Effects { get; } = new Dictionary<string, Type>();
    }
}
