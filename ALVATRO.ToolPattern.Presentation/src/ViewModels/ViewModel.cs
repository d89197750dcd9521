using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ALVATRO.ToolPattern.Controllers;
using ALVATRO.ToolPattern.Presentation.Commands;

namespace ALVATRO.ToolPattern.Presentation.ViewModels
{
    /// <summary>
    /// Screen model: works for a controller, keeps its commands by name (the view binds
    /// Commands[name]) and knows the view that shows it.
    /// </summary>
    public abstract class ViewModel : INotifyPropertyChanged
    {
        protected ViewModel(IController controller)
        {
            Requires.NotNull(controller, "controller");
            Controller = controller;
            Commands = new Dictionary<string, CommandModel>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IController Controller { get; }

        public IDictionary<string, CommandModel> Commands { get; }

        /// <summary>
        /// The view showing this model (set by whoever creates the view).
        /// </summary>
        public object View { get; set; }

        /// <summary>
        /// Called by the subclasses' constructors once their own fields are set.
        /// </summary>
        protected void Initialize()
        {
            InitializeComponent();
        }

        protected virtual void InitializeComponent()
        {
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }
    }

    public abstract class ViewModel<TController> : ViewModel where TController : IController
    {
        protected ViewModel(TController controller)
            : base(controller)
        {
        }

        public new TController Controller
        {
            get { return (TController)base.Controller; }
        }
    }

    public abstract class ViewModel<TController, TModel> : ViewModel<TController> where TController : IController
    {
        protected ViewModel(TController controller, TModel model)
            : base(controller)
        {
            Model = model;
        }

        public TModel Model { get; }
    }

    /// <summary>
    /// A screen asked before it is closed, and told afterwards.
    /// </summary>
    public interface ICloseAware
    {
        bool CanClose();

        void AfterClose();
    }
}
