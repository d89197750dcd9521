using ALVATRO.ToolPattern.Controllers;
using Unity;
using MainModulePresentation.Helper;
using System;
using System.Windows;

namespace MainModulePresentation.UnityMvvm
{
    /// <summary>
    /// Allows you to associate an IOC view-model with its view for the "View First approach
    /// 
    /// In your Views Declare the xmlns   xmlns:IocHelper="clr-namespace:MainModulePresentation.UnityMvvm;assembly=MainModulePresentation"
    /// Where "MainModulePresentation" is the namespace in which you have your IOC view-models
    /// Eg. : <Window x:Class="MainModulePresentation.Views.SelectionView"
    ///                xmlns:IocHelper="clr-namespace:MainModulePresentation.UnityMvvm;assembly=MainModulePresentation"
    ///                ... >
    ///          <WindowExample x:Name="MyWindow"  IocHelper:ViewFirstExtension.ViewModelName="MainWindowViewModel">
    ///                    .....
    ///          </WindowExample
    ///     </Window>
    ///     
    /// The "ViewModelName" is the key in the IOC container.
    /// The current approach does not handle the "life times" of the view-models. That means each time you set the 
    /// attached property "ViewModelName" with a non-empty value .e.g "MyViewModel", a new instance of MyViewModel
    /// is assigned  to the DataContext of your View.
    /// Add more feature, register the view model class in order to have direct access in the controller
    /// The register method must be used in the init log method of the module
    /// Eg :    public override void ModuleInit()
    ///            {
    ///                 (...)
    ///                 ViewFirstExtension.RegisterViewModel&lt;MyViewModel&gt;(ViewModelNames.MyViewModel);
    ///                 (...)
    ///
    /// </summary>
    [CLSCompliant(false)]
    public class ViewFirstExtension : DependencyObject
    {
        /// <summary>
        /// This maps a view-model name to the type resolved from the controller's WorkItem. It is
        /// static and shared by all views, and it is filled only through RegisterViewModel.
        /// </summary>
        readonly static System.Collections.Generic.Dictionary<string, System.Type> register = new System.Collections.Generic.Dictionary<string, System.Type>();

        /// <summary>
        /// Attached property holding the view model name
        /// </summary>
        public readonly static DependencyProperty ViewModelNameProperty = DependencyProperty.RegisterAttached("ViewModelName", typeof(string), typeof(ViewFirstExtension), new PropertyMetadata(string.Empty, new PropertyChangedCallback(ViewModelNamechanged)));

        /// <summary>
        /// Controller
        /// </summary>
        public static IController Controller { get; set; }


        /// <summary>
        /// Register the given view model type with the specified key in IOC container
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="viewModelName"></param>
        public static void RegisterViewModel<T>(string viewModelName)
        {
            // Dictionary.Add throws if the same name is registered twice, so each name may be
            // registered only once.
            register.Add(viewModelName, typeof(T));
        }

        /// <summary>
        /// Get the DataContext associated with the given DependencyObject
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string GetViewModelName(DependencyObject obj)
        {
            return (string)obj.GetValue(ViewModelNameProperty);
        }

        /// <summary>
        /// Associate a DataContext with an DependencyObject
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetViewModelName(DependencyObject obj, string value)
        {
            obj.SetValue(ViewModelNameProperty, value);
        }

        /// <summary>
        /// Invoked when the attached property "ViewModelName" is set for a control.
        /// The ViewModel is obtained from the Unity instance and is assigened to the 
        /// DataContext of the associated view 
       /// </summary>
       /// <param name="d"></param>
       /// <param name="e"></param>
        private static void ViewModelNamechanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Every change creates a new view-model instance from the container; instances are not
            // reused.
            if (d != null)
            {
                var element = d as FrameworkElement;
                // The key must be registered, or the indexer throws KeyNotFoundException, and
                // Controller must already be set. Clearing the property back to the empty default
                // performs no lookup.
                var key = ((string)e.NewValue);
                if (string.IsNullOrEmpty(key))
                    return;
                var vmobject = Controller.WorkItem.GetInstance(register[key], key);
                if (vmobject != null)
                    element.DataContext = vmobject;
            }
        }
    }
}
