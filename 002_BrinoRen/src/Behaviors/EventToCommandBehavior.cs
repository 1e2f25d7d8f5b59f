/*
 * Hooks a command to any event of the attached view by name, finding the event through reflection
 * at attach time or when EventName changes. OnEvent is the only handler. It is bound to this
 * instance as a delegate of the event's own handler type, so it fits any event signature. It
 * converts the arguments when a converter is set and runs the command only if CanExecute allows
 * it. The event info and the delegate are kept so that exact delegate can be removed on detach or
 * rename.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;
using BrinoRen.Behaviors.Base;

namespace BrinoRen.Behaviors
{
    /// <summary>
    /// Runs a command when the named event of the element fires; the command gets the event
    /// arguments, passed through EventArgsConverter when one is set.
    /// </summary>
    public class EventToCommandBehavior : BindableBehavior<View>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), null,
                propertyChanged: OnEventNameChanged);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior), null);

        public static readonly BindableProperty EventArgsConverterProperty =
            BindableProperty.Create(nameof(EventArgsConverter), typeof(IValueConverter), typeof(EventToCommandBehavior), null);

        /// <summary>
        /// Looked up once for the type. CreateDelegate below turns it into a delegate of each
        /// event's handler type, which works because OnEvent takes object parameters.
        /// </summary>
        private static readonly MethodInfo HandlerMethod =
            typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent));

        /// <summary>
        /// Kept as a pair so RemoveEventHandler can unsubscribe the exact delegate that was added.
        /// </summary>
        private EventInfo _eventInfo;
        private Delegate _handler;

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

        public IValueConverter EventArgsConverter
        {
            get => (IValueConverter)GetValue(EventArgsConverterProperty);
            set => SetValue(EventArgsConverterProperty, value);
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            // Runs after base so AssociatedObject is already set. An empty or blank name adds
            // nothing, and an unknown name throws.
            AddEventHandler(EventName);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            RemoveEventHandler();
            base.OnDetachingFrom(bindable);
        }

        private static void OnEventNameChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var behavior = (EventToCommandBehavior)bindable;
            // Before attach there is no view to look the event up on, so nothing is hooked;
            // OnAttachedTo reads the name then.
            if (behavior.AssociatedObject == null)
                return;

            behavior.RemoveEventHandler();
            behavior.AddEventHandler((string)newValue);
        }

        private void AddEventHandler(string eventName)
        {
            if (string.IsNullOrWhiteSpace(eventName))
                return;

            _eventInfo = AssociatedObject.GetType().GetRuntimeEvent(eventName);
            if (_eventInfo == null)
                throw new ArgumentException($"EventToCommandBehavior: no event '{eventName}' on {AssociatedObject.GetType().Name}");

            _handler = HandlerMethod.CreateDelegate(_eventInfo.EventHandlerType, this);
            _eventInfo.AddEventHandler(AssociatedObject, _handler);
        }

        private void RemoveEventHandler()
        {
            // Removal is skipped when nothing was added, but both fields are cleared in every case
            // so the next add starts fresh.
            if (_eventInfo != null && _handler != null && AssociatedObject != null)
                _eventInfo.RemoveEventHandler(AssociatedObject, _handler);

            _eventInfo = null;
            _handler = null;
        }

        private void OnEvent(object sender, object eventArgs)
        {
            var command = Command;
            if (command == null)
                return;

            var parameter = EventArgsConverter != null
                ? EventArgsConverter.Convert(eventArgs, typeof(object), null, CultureInfo.CurrentUICulture)
                : eventArgs;

            if (command.CanExecute(parameter))
                command.Execute(parameter);
        }
    }
}
