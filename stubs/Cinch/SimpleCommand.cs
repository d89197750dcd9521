// Stand-in for Cinch's SimpleCommand: an ICommand made of a can-execute and an execute delegate, whose
// parameters are cast to the given types. It asks WPF's CommandManager to requery its state.
using System;
using System.Windows.Input;

namespace Cinch
{
    public class SimpleCommand<TCanExecute, TExecute> : ICommand
    {
        private readonly Func<TCanExecute, bool> canExecuteMethod;
        private readonly Action<TExecute> executeMethod;

        public SimpleCommand(Func<TCanExecute, bool> canExecuteMethod, Action<TExecute> executeMethod)
        {
            this.canExecuteMethod = canExecuteMethod;
            this.executeMethod = executeMethod;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return canExecuteMethod == null || canExecuteMethod((TCanExecute)parameter);
        }

        public void Execute(object parameter)
        {
            executeMethod?.Invoke((TExecute)parameter);
        }
    }
}
