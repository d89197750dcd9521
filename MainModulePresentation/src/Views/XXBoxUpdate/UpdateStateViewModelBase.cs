using Cinch;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using System;

namespace MainModulePresentation.Views.XXBoxUpdate
{
    /// <summary>
    /// ViewModel base class used in XXBox Update process.
    /// </summary>
    [CLSCompliant(false)]
    public abstract class UpdateStateViewModelBase : ViewModelBase
    {
        /// <summary>
        /// This is the wizard that owns the step. It is null when the constructor without a parent
        /// is used.
        /// </summary>
        protected XXBoxUpdateViewModel Parent { get; private set; }

        protected UpdateStateViewModelBase(IMessageBoxService msgBoxService, XXBoxUpdateViewModel parent, ILogService logService) : base(msgBoxService, logService)
        {
            this.Parent = parent;
        }

        public UpdateStateViewModelBase(IMessageBoxService msgBoxService, ILogService logService) : base(msgBoxService, logService)
        {
        }

        /// <summary>
        /// Gets a value indicating whether the Ok button of the XXBoxUpdate View has to be shown.
        /// </summary>
        public virtual bool IsOkVisible { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether the Cancel button of the XXBoxUpdate View has to be shown.
        /// </summary>
        public virtual bool IsCancelVisible { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether the Next button of the XXBoxUpdate View has to be shown.
        /// </summary>
        public virtual bool IsNextVisible { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether the Ok button has to be enabled or not.
        /// </summary>
        public virtual bool CanExecuteOk { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether the Cancel button has to be enabled or not.
        /// </summary>
        public virtual bool CanExecuteCancel { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether the Next button has to be enabled or not.
        /// </summary>
        public virtual bool CanExecuteNext { get; protected set; }

        /// <summary>
        /// Called when the current state is activated
        /// </summary>
        public virtual void Activate()
        {
        }
    }
}
