// Stand-in for Xamarin.Forms: Element tree (parent, logical children, name scopes, effects), resources lookup and Application resources.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RuntimeNamePropertyAttribute : Attribute
    {
        public RuntimeNamePropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public interface IResourcesProvider
    {
        bool IsResourcesCreated { get; }
        ResourceDictionary Resources { get; set; }
    }

    public class ElementEventArgs : EventArgs
    {
        public ElementEventArgs(Element element)
        {
            Element = element;
        }

        public Element Element { get; }
    }

    public abstract class Element : BindableObject
    {
        readonly List<Element> _logicalChildren = new List<Element>();
        Element _parent;
        ObservableCollection<Effect> _effects;

        internal Dictionary<string, object> NameScope { get; set; }

        public string StyleId { get; set; }
        public string AutomationId { get; set; }
        public string ClassId { get; set; }

        public event EventHandler<ElementEventArgs> ChildAdded;
        public event EventHandler<ElementEventArgs> ChildRemoved;

        public Element Parent
        {
            get => _parent;
            set
            {
                if (_parent == value)
                    return;
                _parent = value;
                SetInheritedBindingContext(this, value?.BindingContext);
                RefreshImplicitStyles(this);
                OnParentSet();
                OnPropertyChanged(nameof(Parent));
            }
        }

        public IReadOnlyList<Element> LogicalChildren => _logicalChildren;

        public IList<Effect> Effects
        {
            get
            {
                if (_effects == null)
                {
                    _effects = new ObservableCollection<Effect>();
                    _effects.CollectionChanged += (sender, e) =>
                    {
                        foreach (Effect effect in e.OldItems ?? new Effect[0])
                            effect.Detach();
                        foreach (Effect effect in e.NewItems ?? new Effect[0])
                            effect.Attach(this);
                    };
                }
                return _effects;
            }
        }

        internal virtual void OnParentChangedInternal()
        {
        }

        static void RefreshImplicitStyles(Element element)
        {
            element.OnParentChangedInternal();
            foreach (var child in element._logicalChildren.ToList())
                RefreshImplicitStyles(child);
        }

        protected virtual void OnParentSet()
        {
        }

        internal void AddLogicalChild(Element child)
        {
            if (child == null || _logicalChildren.Contains(child))
                return;
            _logicalChildren.Add(child);
            child.Parent = this;
            OnChildAdded(child);
        }

        internal void RemoveLogicalChild(Element child)
        {
            if (child == null || !_logicalChildren.Remove(child))
                return;
            if (child.Parent == this)
                child.Parent = null;
            OnChildRemoved(child);
        }

        internal void TrackChildren<T>(ObservableCollection<T> collection) where T : class
        {
            collection.CollectionChanged += (sender, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    foreach (var child in _logicalChildren.OfType<T>().Where(c => !collection.Contains(c)).ToList())
                        RemoveLogicalChild(child as Element);
                    return;
                }
                foreach (var child in e.OldItems ?? new T[0])
                    RemoveLogicalChild(child as Element);
                foreach (var child in e.NewItems ?? new T[0])
                    AddLogicalChild(child as Element);
            };
        }

        protected virtual void OnChildAdded(Element child) => ChildAdded?.Invoke(this, new ElementEventArgs(child));

        protected virtual void OnChildRemoved(Element child) => ChildRemoved?.Invoke(this, new ElementEventArgs(child));

        /// <summary>
        /// This walks the name scope of every ancestor and gives null when no scope holds the name;
        /// Xamarin.Forms looks only in the nearest name scope and throws InvalidOperationException
        /// when the element has none.
        /// </summary>
        public object FindByName(string name)
        {
            for (var element = this; element != null; element = element.Parent)
            {
                if (element.NameScope != null && element.NameScope.TryGetValue(name, out var value))
                    return value;
            }
            return null;
        }

        public T FindByName<T>(string name) => (T)FindByName(name);

        protected override void OnBindingContextChanged()
        {
            foreach (var child in _logicalChildren.ToList())
                SetInheritedBindingContext(child, BindingContext);
            base.OnBindingContextChanged();
        }

        internal static bool TryGetResource(Element element, string key, out object value)
        {
            for (var e = element; e != null; e = e.Parent)
            {
                if (e is IResourcesProvider provider && provider.IsResourcesCreated && provider.Resources.TryGetValue(key, out value))
                    return true;
            }
            value = null;
            var application = Application.Current;
            return application != null && application.IsResourcesCreated && application.Resources.TryGetValue(key, out value);
        }
    }

    public partial class Application : Element, IResourcesProvider
    {
        ResourceDictionary _resources;

        public static Application Current { get; set; }

        public bool IsResourcesCreated => _resources != null;

        public ResourceDictionary Resources
        {
            get => _resources ?? (_resources = new ResourceDictionary());
            set => _resources = value;
        }
    }

    public class ResourceDictionary : IDictionary<string, object>
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public ICollection<ResourceDictionary> MergedDictionaries { get; } = new List<ResourceDictionary>();

        public object this[string key]
        {
            get
            {
                if (TryGetValue(key, out var value))
                    return value;
                throw new KeyNotFoundException($"The resource '{key}' is not present in the dictionary.");
            }
            set => _values[key] = value;
        }

        public ICollection<string> Keys => _values.Keys;
        public ICollection<object> Values => _values.Values;
        public int Count => _values.Count;
        public bool IsReadOnly => false;

        public void Add(string key, object value) => _values.Add(key, value);

        /// <summary>
        /// This overwrites a style already stored for the same TargetType and ignores Style.Class;
        /// in Xamarin.Forms a duplicate key throws ArgumentException, and class styles are stored
        /// under their class name.
        /// </summary>
        public void Add(Style style) => _values[style.TargetType.FullName] = style;

        public bool ContainsKey(string key) => _values.ContainsKey(key);

        public bool Remove(string key) => _values.Remove(key);

        public bool TryGetValue(string key, out object value)
        {
            if (_values.TryGetValue(key, out value))
                return true;
            foreach (var merged in MergedDictionaries.Reverse())
            {
                if (merged.TryGetValue(key, out value))
                    return true;
            }
            return false;
        }

        public void Add(KeyValuePair<string, object> item) => Add(item.Key, item.Value);

        public void Clear() => _values.Clear();

        public bool Contains(KeyValuePair<string, object> item) => _values.Contains(item);

        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, object>>)_values).CopyTo(array, arrayIndex);

        public bool Remove(KeyValuePair<string, object> item) => _values.Remove(item.Key);

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _values.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
