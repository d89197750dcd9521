// Stand-in for Cinch's EditableValidatingViewModelBase (with what the program uses of Cinch's
// ViewModelBase folded in): property-change notification, a display name, the close / activate
// requests a view model sends to the window showing it (the popup services listen to them),
// validation rules (a rule whose ValidateRule returns true is broken) reported through IsValid, Error
// and IDataErrorInfo, and hooks for IEditableObject's begin / cancel / end edit.
// There is no separate Cinch.ViewModelBase: 33 files of the program import both Cinch and
// MainModulePresentation.ViewModel and mean the latter's ViewModelBase.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Cinch
{
    public abstract class EditableValidatingViewModelBase : INotifyPropertyChanged, IDataErrorInfo, IEditableObject
    {
        private readonly List<Rule> rules = new List<Rule>();
        private string displayName;

        protected EditableValidatingViewModelBase()
        {
            // The parameter is the dialog result when it is a bool, otherwise the result is null.
            CloseActivePopUpCommand = new SimpleCommand<object, object>(x => CanExecuteCloseActivePopupCommand, x => RaiseCloseRequest(x as bool?));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raised to ask the view showing this view model to close, with the dialog result.</summary>
        public event EventHandler<CloseRequestEventArgs> CloseRequest;

        /// <summary>Raised to ask the view showing this view model to come to the front.</summary>
        public event EventHandler<EventArgs> ActivateRequest;

        public string DisplayName
        {
            get { return displayName; }
            set
            {
                displayName = value;
                NotifyPropertyChanged(new PropertyChangedEventArgs("DisplayName"));
            }
        }

        /// <summary>Closes the popup showing this view model; executing it ignores CanExecute, as any command does.</summary>
        public SimpleCommand<object, object> CloseActivePopUpCommand { get; private set; }

        public virtual bool CanExecuteCloseActivePopupCommand
        {
            get { return true; }
        }

        public virtual void RaiseCloseRequest(bool? dialogResult)
        {
            CloseRequest?.Invoke(this, new CloseRequestEventArgs(dialogResult));
        }

        protected void NotifyPropertyChanged(PropertyChangedEventArgs args)
        {
            PropertyChanged?.Invoke(this, args);
        }

        public virtual bool IsValid
        {
            get { return GetBrokenRules().Count == 0; }
        }

        /// <summary>Descriptions of all broken rules, one a line; empty when the view model is valid.</summary>
        public string Error
        {
            get { return string.Join(Environment.NewLine, GetBrokenRules().Select(r => r.Description)); }
        }

        /// <summary>Descriptions of the broken rules of one property (what WPF bindings show).</summary>
        public string this[string propertyName]
        {
            get { return string.Join(Environment.NewLine, GetBrokenRules().Where(r => r.PropertyName == propertyName).Select(r => r.Description)); }
        }

        public ReadOnlyCollection<Rule> GetBrokenRules()
        {
            return rules.Where(r => r.ValidateRule(this)).ToList().AsReadOnly();
        }

        public void AddRule(Rule rule)
        {
            rules.Add(rule);
        }

        public void CleanRules()
        {
            rules.Clear();
        }

        public void BeginEdit()
        {
            OnBeginEdit();
        }

        public void CancelEdit()
        {
            OnCancelEdit();
        }

        public void EndEdit()
        {
            OnEndEdit();
        }

        protected virtual void OnBeginEdit()
        {
        }

        protected virtual void OnCancelEdit()
        {
        }

        protected virtual void OnEndEdit()
        {
        }
    }
}
