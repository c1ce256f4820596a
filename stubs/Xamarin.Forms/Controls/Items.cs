// Stand-in for Xamarin.Forms: DataTemplate and its selector, ListView with one cell per item, Cell/ViewCell, TapGestureRecognizer and Command.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public enum SeparatorVisibility { Default, None }

    [Flags]
    public enum ListViewCachingStrategy { RetainElement = 0, RecycleElement = 1, RecycleElementAndDataTemplate = 3 }

    public class ItemVisibilityEventArgs : EventArgs
    {
        public ItemVisibilityEventArgs(object item, int itemIndex)
        {
            Item = item;
            ItemIndex = itemIndex;
        }

        public object Item { get; }
        public int ItemIndex { get; }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object group, object item, int itemIndex)
        {
            Group = group;
            Item = item;
            ItemIndex = itemIndex;
        }

        public object Group { get; }
        public object Item { get; }
        public int ItemIndex { get; }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex)
        {
            SelectedItem = selectedItem;
            SelectedItemIndex = selectedItemIndex;
        }

        public object SelectedItem { get; }
        public int SelectedItemIndex { get; }
    }

    public class TappedEventArgs : EventArgs
    {
        public TappedEventArgs(object parameter)
        {
            Parameter = parameter;
        }

        public object Parameter { get; }
    }

    public class DataTemplate
    {
        public DataTemplate()
        {
        }

        public DataTemplate(Func<object> loadTemplate)
        {
            LoadTemplate = loadTemplate ?? throw new ArgumentNullException(nameof(loadTemplate));
        }

        public DataTemplate(Type type) : this(() => Activator.CreateInstance(type))
        {
        }

        internal Func<object> LoadTemplate { get; set; }

        public object CreateContent()
        {
            if (this is DataTemplateSelector)
                throw new InvalidOperationException("Cannot call CreateContent directly on a DataTemplateSelector");
            return LoadTemplate?.Invoke();
        }

        internal static DataTemplate Select(DataTemplate template, object item, BindableObject container)
            => template is DataTemplateSelector selector ? selector.SelectTemplate(item, container) : template;
    }

    public abstract class DataTemplateSelector : DataTemplate
    {
        public DataTemplate SelectTemplate(object item, BindableObject container)
        {
            var template = OnSelectTemplate(item, container);
            if (template is DataTemplateSelector)
                throw new NotSupportedException("DataTemplateSelector.OnSelectTemplate must not return another DataTemplateSelector");
            return template;
        }

        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
    }

    public abstract class Cell : Element
    {
        public event EventHandler Appearing;
        public event EventHandler Disappearing;

        public void SendAppearing() => Appearing?.Invoke(this, EventArgs.Empty);

        public void SendDisappearing() => Disappearing?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Empty in this stub; in Xamarin.Forms it asks the list to re-measure this cell's row.
        /// </summary>
        public void ForceUpdateSize()
        {
        }
    }

    [ContentProperty(nameof(View))]
    public class ViewCell : Cell
    {
        View _view;

        public View View
        {
            get => _view;
            set
            {
                if (_view == value)
                    return;
                OnPropertyChanging();
                Logical.Swap(this, _view, value);
                _view = value;
                OnPropertyChanged();
            }
        }
    }

    public class ListView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ListView),
            propertyChanged: (bindable, oldValue, newValue) => ((ListView)bindable).OnItemsSourceChanged(oldValue, newValue));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ListView),
            propertyChanged: (bindable, oldValue, newValue) => ((ListView)bindable).Materialize());
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListView), null, BindingMode.OneWayToSource,
            propertyChanged: (bindable, oldValue, newValue) => ((ListView)bindable).OnSelectedItemChanged(newValue));
        public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create(nameof(HasUnevenRows), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty SeparatorVisibilityProperty = BindableProperty.Create(nameof(SeparatorVisibility), typeof(SeparatorVisibility), typeof(ListView), SeparatorVisibility.Default);
        public static readonly BindableProperty IsPullToRefreshEnabledProperty = BindableProperty.Create(nameof(IsPullToRefreshEnabled), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(ListView), false, BindingMode.TwoWay);
        public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(ListView));

        readonly List<Cell> _cells = new List<Cell>();

        public ListView() : this(ListViewCachingStrategy.RetainElement)
        {
        }

        public ListView([Parameter("CachingStrategy")] ListViewCachingStrategy cachingStrategy)
        {
            CachingStrategy = cachingStrategy;
        }

        /// <summary>
        /// Stored only: this stub never recycles, building a new cell for every item whatever the
        /// strategy.
        /// </summary>
        public ListViewCachingStrategy CachingStrategy { get; }
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }
        public SeparatorVisibility SeparatorVisibility { get => (SeparatorVisibility)GetValue(SeparatorVisibilityProperty); set => SetValue(SeparatorVisibilityProperty, value); }
        public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public ICommand RefreshCommand { get => (ICommand)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }

        public event EventHandler<ItemVisibilityEventArgs> ItemAppearing;
        public event EventHandler<ItemVisibilityEventArgs> ItemDisappearing;
        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler Refreshing;

        void OnItemsSourceChanged(object oldValue, object newValue)
        {
            if (oldValue is INotifyCollectionChanged oldObservable)
                oldObservable.CollectionChanged -= OnCollectionChanged;
            if (newValue is INotifyCollectionChanged newObservable)
                newObservable.CollectionChanged += OnCollectionChanged;
            Materialize();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Materialize();

        /// <summary>
        /// Unlike the library's virtualized list, every change tears down and rebuilds all cells at
        /// once, so ItemAppearing fires for each item, not just for rows scrolled into view, and
        /// the old items first get ItemDisappearing in order. Example: adding one item to an
        /// observable three-item collection raises three ItemDisappearing events, then four
        /// ItemAppearing events.
        /// </summary>
        void Materialize()
        {
            for (var i = 0; i < _cells.Count; i++)
            {
                _cells[i].SendDisappearing();
                ItemDisappearing?.Invoke(this, new ItemVisibilityEventArgs(_cells[i].BindingContext, i));
                RemoveLogicalChild(_cells[i]);
            }
            _cells.Clear();
            if (ItemsSource == null)
                return;
            var index = 0;
            foreach (var item in ItemsSource)
            {
                // Without a template each item becomes a Label of its ToString text wrapped in a
                // ViewCell, where the library makes a TextCell with that text.
                var content = DataTemplate.Select(ItemTemplate, item, this)?.CreateContent() ?? new Label { Text = item?.ToString() };
                var cell = content as Cell ?? new ViewCell { View = (View)content };
                cell.BindingContext = item;
                _cells.Add(cell);
                AddLogicalChild(cell);
                cell.SendAppearing();
                ItemAppearing?.Invoke(this, new ItemVisibilityEventArgs(item, index++));
            }
        }

        void OnSelectedItemChanged(object item)
            => ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(item, item == null ? -1 : _cells.FindIndex(c => Equals(c.BindingContext, item))));

        public void NotifyRowTapped(int index)
        {
            var item = _cells[index].BindingContext;
            SetValue(SelectedItemProperty, item, false);
            // Grouping is not kept here, so Group is always null and the index counts rows across
            // the whole list.
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, index));
        }

        public void SendRefreshing()
        {
            if (!IsPullToRefreshEnabled || RefreshCommand?.CanExecute(null) == false)
                return;
            IsRefreshing = true;
            Refreshing?.Invoke(this, EventArgs.Empty);
            RefreshCommand?.Execute(null);
        }
    }

    public class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TapGestureRecognizer));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TapGestureRecognizer));

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        public event EventHandler Tapped;

        public void SendTapped(View sender)
        {
            var command = Command;
            if (command != null && command.CanExecute(CommandParameter))
                command.Execute(CommandParameter);
            Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
        }
    }

    public class Command : ICommand
    {
        readonly Action<object> _execute;
        readonly Func<object, bool> _canExecute;

        public Command(Action<object> execute, Func<object, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public Command(Action execute, Func<bool> canExecute = null)
            : this(o => execute(), canExecute == null ? (Func<object, bool>)null : o => canExecute())
        {
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => _canExecute?.Invoke(parameter) ?? true;

        public void Execute(object parameter) => _execute(parameter);

        public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public sealed class Command<T> : Command
    {
        public Command(Action<T> execute, Func<T, bool> canExecute = null)
            : base(o =>
            {
                if (IsValidParameter(o))
                    execute((T)o);
            }, canExecute == null ? (Func<object, bool>)null : o => IsValidParameter(o) && canExecute((T)o))
        {
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));
        }

        static bool IsValidParameter(object o)
            => o != null ? o is T : Nullable.GetUnderlyingType(typeof(T)) != null || !typeof(T).IsValueType;
    }
}
