using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace IxdaLix.Behaviors
{
    /// <summary>
    /// Runs Command when the attached view raises the event named by EventName. The command gets
    /// CommandParameter when one is set, otherwise the event args passed through Converter (or the
    /// event args themselves without a converter). A converter giving null means "nothing
    /// selected" (e.g. a list clearing its selection), and then the command is not run.
    /// </summary>
    public class EventToCommandBehavior : BehaviorBase<View>
    {
        Delegate eventHandler;
        EventInfo eventInfo;

        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), null, propertyChanged: OnEventNameChanged);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior), null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior), null);

        public static readonly BindableProperty ConverterProperty =
            BindableProperty.Create(nameof(Converter), typeof(IValueConverter), typeof(EventToCommandBehavior), null);

        public string EventName
        {
            get { return (string)GetValue(EventNameProperty); }
            set { SetValue(EventNameProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public IValueConverter Converter
        {
            get { return (IValueConverter)GetValue(ConverterProperty); }
            set { SetValue(ConverterProperty, value); }
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            RegisterEvent(EventName);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            DeregisterEvent();
            base.OnDetachingFrom(bindable);
        }

        void RegisterEvent(string name)
        {
            if (string.IsNullOrWhiteSpace(name) || AssociatedObject == null)
            {
                return;
            }

            eventInfo = AssociatedObject.GetType().GetRuntimeEvent(name)
                ?? throw new ArgumentException($"{nameof(EventToCommandBehavior)}: can't find an event named '{name}' on {AssociatedObject.GetType().Name}");

            // OnEvent(object, object) fits every EventHandler<TArgs>, since both parameters are
            // reference types.
            MethodInfo methodInfo = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent));
            eventHandler = methodInfo.CreateDelegate(eventInfo.EventHandlerType, this);
            eventInfo.AddEventHandler(AssociatedObject, eventHandler);
        }

        void DeregisterEvent()
        {
            if (eventInfo != null && eventHandler != null && AssociatedObject != null)
            {
                eventInfo.RemoveEventHandler(AssociatedObject, eventHandler);
            }

            eventInfo = null;
            eventHandler = null;
        }

        void OnEvent(object sender, object eventArgs)
        {
            if (Command == null)
            {
                return;
            }

            object parameter;
            if (CommandParameter != null)
            {
                parameter = CommandParameter;
            }
            else if (Converter != null)
            {
                parameter = Converter.Convert(eventArgs, typeof(object), null, CultureInfo.CurrentUICulture);
                if (parameter == null)
                {
                    return;
                }
            }
            else
            {
                parameter = eventArgs;
            }

            if (Command.CanExecute(parameter))
            {
                Command.Execute(parameter);
            }
        }

        static void OnEventNameChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var behavior = (EventToCommandBehavior)bindable;
            if (behavior.AssociatedObject == null)
            {
                return;
            }

            behavior.DeregisterEvent();
            behavior.RegisterEvent((string)newValue);
        }
    }
}
