// Stand-in for Caliburn.Micro 1.x (WPF) written for this project; it is not the real library.
using System;
using System.Linq;
using Expression = System.Linq.Expressions.Expression;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;

namespace Caliburn.Micro
{
    /// <summary>
    /// Attached property <c>Message.Attach="[Event X] = [Action Y($eventArgs)]; ..."</c>: when event X
    /// of the element is raised, method Y of the element's DataContext is called.
    /// </summary>
    public static class Message
    {
        public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached(
            "Attach", typeof(string), typeof(Message), new PropertyMetadata(null, OnAttachChanged));

        public static string GetAttach(DependencyObject d) { return (string)d.GetValue(AttachProperty); }

        public static void SetAttach(DependencyObject d, string value) { d.SetValue(AttachProperty, value); }

        /// <summary>
        /// Each entry must name its event, and an action takes at most one argument. The real
        /// Caliburn.Micro also accepts an action alone on the element's default event, and several
        /// comma-separated parameters; this pattern rejects both with a FormatException.
        /// </summary>
        static readonly Regex Pair = new Regex(
            @"^\s*\[\s*Event\s+(\w+)\s*\]\s*=\s*\[\s*Action\s+(\w+)\s*(?:\(\s*([^)]*?)\s*\))?\s*\]\s*$");

        static void OnAttachChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var text = e.NewValue as string;
            if (string.IsNullOrWhiteSpace(text)) return;   // handlers of an earlier value are not removed
            foreach (var part in text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (part.Trim().Length == 0) continue;
                Match m = Pair.Match(part);
                if (!m.Success) throw new FormatException("Cannot parse message '" + part.Trim() + "'.");
                string eventName = m.Groups[1].Value, method = m.Groups[2].Value, parameter = m.Groups[3].Value;
                Hook(d, eventName, args => Invoke(d, method, parameter, args));
            }
        }

        static void Hook(DependencyObject d, string eventName, Action<object> action)
        {
            Type type = d.GetType();
            var input = d as IInputElement;
            RoutedEvent routed = null;
            for (Type t = type; input != null && routed == null && t != null; t = t.BaseType)
                routed = EventManager.GetRoutedEventsForOwner(t)?.FirstOrDefault(r => r.Name == eventName);
            EventInfo clrEvent = routed == null ? type.GetEvent(eventName) : null;
            if (routed == null && clrEvent == null)
                throw new InvalidOperationException("Event " + eventName + " not found on " + type.FullName + ".");

            Delegate handler = CreateHandler(routed != null ? routed.HandlerType : clrEvent.EventHandlerType, action);
            if (routed != null) input.AddHandler(routed, handler);
            else clrEvent.AddEventHandler(d, handler);
        }

        /// <summary>Builds a delegate of <paramref name="handlerType"/> passing its last argument to <paramref name="action"/>.</summary>
        static Delegate CreateHandler(Type handlerType, Action<object> action)
        {
            var parameters = handlerType.GetMethod("Invoke").GetParameters()
                .Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            Expression args = parameters.Length == 0
                ? (Expression)Expression.Constant(null)
                : Expression.Convert(parameters[parameters.Length - 1], typeof(object));
            var body = Expression.Invoke(Expression.Constant(action), args);
            return Expression.Lambda(handlerType, body, parameters).Compile();
        }

        static void Invoke(DependencyObject d, string methodName, string parameter, object eventArgs)
        {
            // The method is looked up only on the element's own DataContext. The real library
            // searches up the tree for a target and honours Can-guard methods, which this stub
            // does not.
            object target = ((FrameworkElement)d).DataContext;

            object[] args = string.IsNullOrEmpty(parameter) ? new object[0]
                : new[] { parameter.Equals("$eventArgs", StringComparison.OrdinalIgnoreCase) ? eventArgs : parameter };
            MethodInfo method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(mi => mi.Name == methodName && mi.GetParameters().Length == args.Length);
            if (method == null)
                throw new InvalidOperationException("No method " + methodName + " with " + args.Length + " parameter(s) on " + target.GetType().FullName + ".");
            method.Invoke(target, args);
        }
    }
}
