// Stand-in for Prism for Xamarin.Forms (not served here): EventToCommandBehavior, which runs a command when an
// event of the view it is attached to fires.
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Prism.Behaviors
{
    public class EventToCommandBehavior : Behavior<View>
    {
        /// <summary>
        /// EventName is read only when the behaviour is attached in this stub; Prism's own property
        /// moves the handler to the new event when the name changes later.
        /// </summary>
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

        public static readonly BindableProperty EventArgsParameterPathProperty =
            BindableProperty.Create(nameof(EventArgsParameterPath), typeof(string), typeof(EventToCommandBehavior));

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

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        /// <summary>A property path ("Item", "A.B") read from the event args to pass to the command.</summary>
        public string EventArgsParameterPath
        {
            get => (string)GetValue(EventArgsParameterPathProperty);
            set => SetValue(EventArgsParameterPathProperty, value);
        }

        EventInfo _event;
        Delegate _handler;

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            _event = bindable.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"{bindable.GetType().Name} has no event named '{EventName}'.");
            // (object, EventArgs) binds to any EventHandler<TArgs> by contravariance.
            var method = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEventRaised));
            _handler = method.CreateDelegate(_event.EventHandlerType, this);
            _event.AddEventHandler(bindable, _handler);
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;
        }

        protected override void OnDetachingFrom(View bindable)
        {
            bindable.BindingContextChanged -= OnBindingContextChanged;
            if (_event != null && _handler != null)
                _event.RemoveEventHandler(bindable, _handler);
            _event = null;
            _handler = null;
            BindingContext = null;
            base.OnDetachingFrom(bindable);
        }

        void OnBindingContextChanged(object sender, EventArgs e) => BindingContext = ((BindableObject)sender).BindingContext;

        void OnEventRaised(object sender, EventArgs eventArgs)
        {
            var command = Command;
            if (command == null)
                return;
            var parameter = CommandParameter;
            // This stub has no EventArgsConverter step; Prism can convert the event args with one
            // before passing them to the command.
            if (parameter == null)
                parameter = EventArgsParameterPath != null ? ReadPath(eventArgs, EventArgsParameterPath) : eventArgs;
            if (command.CanExecute(parameter))
                command.Execute(parameter);
        }

        static object ReadPath(object value, string path)
        {
            foreach (var name in path.Split('.'))
            {
                if (value == null)
                    return null;
                var property = value.GetType().GetRuntimeProperty(name)
                    ?? throw new ArgumentException($"{value.GetType().Name} has no property named '{name}'.");
                value = property.GetValue(value);
            }
            return value;
        }
    }
}
