/*
 * Wraps an edit-context provider as an ICommand: Execute asks the provider for one step, and the
 * provider's StackChanged event is relayed as CanExecuteChanged so bound controls re-query
 * CanExecute.
 */
using System;
using System.Windows.Input;

namespace JaldaVex.Utility.UndoRedo
{
	internal class UndoRedoButtonCommand : ICommand
	{
		public event EventHandler CanExecuteChanged;

		private IEditContextProvider provider;

		public IEditContextProvider Provider
		{
			get
			{
				return provider;
			}
			set
			{
				// Detaching from the old provider first stops a replaced provider from still
				// raising this command's events.
				if (provider != null)
				{
					provider.StackChanged -= editContext_Changed;
				}
				provider = value;
				if (provider != null)
				{
					provider.StackChanged += editContext_Changed;
				}
			}
		}

		public bool CanExecute(object parameter)
		{
			return provider != null && provider.CanExecute;
		}

		public void Execute(object parameter)
		{
			if (provider != null)
			{
				// The command parameter is ignored.
				provider.Execute(1);
			}
		}

		public void editContext_Changed(object sender, EventArgs e)
		{
			if (CanExecuteChanged != null)
			{
				CanExecuteChanged(this, EventArgs.Empty);
			}
		}

		public void RaiseCanExecuteChanged()
		{
			if (CanExecuteChanged != null)
			{
				CanExecuteChanged(this, EventArgs.Empty);
			}
		}

	}
}
