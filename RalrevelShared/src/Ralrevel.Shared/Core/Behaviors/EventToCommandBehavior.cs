/*
 * Lets XAML turn any view event, named by EventName, into a call to an ICommand. On attach, it
 * finds the event by reflection, builds a handler delegate of that event's exact type pointing at
 * OnEvent, and subscribes it. It also mirrors the view's BindingContext so the Command binding
 * resolves against the page's view model. On detach, it unsubscribes both handlers.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Ralrevel.Shared.Core.Behaviors
{
    public class EventToCommandBehavior : Behavior<View>
    {
        public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        private View _associatedObject;
        private EventInfo _eventInfo;
        private Delegate _eventHandler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);

            _associatedObject = bindable;
            // Copies the context now and again on every change, so a Command bound in XAML sees
            // the same view model as the view itself.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;

            // EventName must be set before the behavior is attached and must name an event on the
            // view's runtime type; otherwise _eventInfo is null and the next line throws.
            _eventInfo = bindable.GetType().GetRuntimeEvent(EventName);
            // OnEvent takes (object, EventArgs), so it can be bound to any handler type whose
            // arguments derive from EventArgs. The delegate is stored so the same instance can be
            // removed later.
            _eventHandler = GetType().GetTypeInfo().GetDeclaredMethod(nameof(OnEvent)).CreateDelegate(_eventInfo.EventHandlerType, this);
            _eventInfo.AddEventHandler(bindable, _eventHandler);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            // Removing the stored delegate is required; a newly created delegate would not match
            // the subscription.
            _eventInfo.RemoveEventHandler(bindable, _eventHandler);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            _associatedObject = null;

            base.OnDetachingFrom(bindable);
        }

        private void OnBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = _associatedObject.BindingContext;
        }

        /// <summary>
        /// The event's arguments become the command parameter for both CanExecute and Execute.
        /// </summary>
        private void OnEvent(object sender, EventArgs eventArgs)
        {
            if (Command != null && Command.CanExecute(eventArgs))
            {
                Command.Execute(eventArgs);
            }
        }
    }
}
