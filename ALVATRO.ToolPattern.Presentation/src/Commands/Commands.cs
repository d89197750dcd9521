/*
 * Adapts typed event handlers to WPF's ICommand. The factory wraps handlers that take
 * ExecutedEventArgs or CanExecuteEventArgs of T into the object-based delegates that CommandModel
 * calls, turning the raw parameter into a T first. AlvatroRoutedCommand instead relays a routed
 * command's binding to its own events, so handlers can attach after the binding is registered.
 */
using System;
using System.Windows.Input;

namespace ALVATRO.ToolPattern.Presentation.Commands
{
    public class ExecutedEventArgs<T> : EventArgs
    {
        public ExecutedEventArgs(T parameter)
        {
            Parameter = parameter;
        }

        public T Parameter { get; }
    }

    /// <summary>
    /// CanExecute starts false, as for WPF's routed commands.
    /// </summary>
    public class CanExecuteEventArgs<T> : EventArgs
    {
        public CanExecuteEventArgs(T parameter)
        {
            Parameter = parameter;
        }

        public T Parameter { get; }

        public bool CanExecute { get; set; }
    }

    /// <summary>
    /// View model command: hands its parameter to the handlers.
    /// </summary>
    public class CommandModel : ICommand
    {
        private readonly Func<object, bool> canExecute;
        private readonly Action<object> executed;

        internal CommandModel(Func<object, bool> canExecute, Action<object> executed)
        {
            this.canExecute = canExecute;
            this.executed = executed;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // A command built without a CanExecute handler is always enabled.
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            // The factory rejects a null handler, so commands it builds always have this delegate.
            executed(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public static class CommandModelFactory
    {
        public static CommandModel Create<T>(EventHandler<ExecutedEventArgs<T>> executed)
        {
            return Create(null, executed);
        }

        public static CommandModel Create<T>(EventHandler<CanExecuteEventArgs<T>> canExecute, EventHandler<ExecutedEventArgs<T>> executed)
        {
            Requires.NotNull(executed, "executed");
            // Declared before the lambdas so they capture it; it is assigned before either lambda
            // can run, so handlers get the command as sender.
            CommandModel command = null;
            Func<object, bool> can = null;
            if (canExecute != null)
            {
                can = p =>
                {
                    // A parameter that is not a T, null included, becomes default(T); for example,
                    // the string "5" with T = int gives 0.
                    var args = new CanExecuteEventArgs<T>(p is T ? (T)p : default(T));
                    canExecute(command, args);
                    return args.CanExecute;
                };
            }
            command = new CommandModel(can, p => executed(command, new ExecutedEventArgs<T>(p is T ? (T)p : default(T))));
            return command;
        }
    }

    /// <summary>
    /// A routed command whose CanExecute and Executed are given as events, for the view port to
    /// bind on the shell window.
    /// </summary>
    public class AlvatroRoutedCommand
    {
        public AlvatroRoutedCommand(RoutedCommand command)
        {
            Requires.NotNull(command, "command");
            Command = command;
            // The binding's handlers read the events when invoked, so subscribers added later
            // still take effect.
            Binding = new CommandBinding(command, (s, e) => ExecutedEvent?.Invoke(s, e), (s, e) => CanExecuteEvent?.Invoke(s, e));
        }

        public event CanExecuteRoutedEventHandler CanExecuteEvent;

        public event ExecutedRoutedEventHandler ExecutedEvent;

        public RoutedCommand Command { get; }

        public CommandBinding Binding { get; }

        public void RaiseCanExecuteChanged()
        {
            // Makes WPF requery CanExecute of all commands, not just this one.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
