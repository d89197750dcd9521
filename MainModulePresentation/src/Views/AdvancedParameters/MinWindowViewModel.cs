/*
 * Exposes the minimum-window device parameter as a floating-point up-down editor, a
 * reset-to-default command and a flag that decides whether the panel is shown. The editor's step
 * follows the distance unit through its own event handlers, and four further parameter ids are
 * added to its AssociatedParameters list. Each sensor selection recomputes ShowMinWindowPanel
 * through UIDispatcherHelper at Normal priority. The reset command is always enabled and does
 * nothing when the parameter is absent.
 */
using System;
using System.ComponentModel;
using System.Windows.Threading;
using Cinch;
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using ALVATRO.ToolPattern.Parameters;

namespace MainModulePresentation.Views.AdvancedParameters
{
    [CLSCompliant(false)]
    public class MinWindowViewModel : MainModulePresentation.ViewModel.ViewModelBase
    {
        public IParameterService ParameterService { get; private set; }
        public IProjectService ProjectService { get; private set; }
        public int parameterMinimumWindow { get; private set; }

        public MinWindowViewModel(IProjectService projectService, IParameterService paramService, IUserSettingService userSettingService, IMessageBoxService msgBoxService, IParametersService TSFparametersService, ILogService logService)
            : base(msgBoxService, logService)
        {
            parameterMinimumWindow = ParameterId.MinimumWindow; // MINIMUM_WINDOW(93)
            MinimumWindow = new DoubleParameterUpDownEditorViewModel(parameterMinimumWindow, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);
            // The four ids are added on top of the editor's own parameter; nothing in this class
            // reads the list again.
            MinimumWindow.AssociatedParameters.Add(ParameterId.Near); // LOWER_LIMIT_FREQUENCY : 62,
            MinimumWindow.AssociatedParameters.Add(ParameterId.Near2); // LOWER_LIMIT_FREQUENCY_OUTPUT_2 : 136,
            MinimumWindow.AssociatedParameters.Add(ParameterId.Far); // UPPER_LIMIT_FREQUENCY : 64,
            MinimumWindow.AssociatedParameters.Add(ParameterId.Far2); // UPPER_LIMIT_FREQUENCY_OUTPUT_2 : 138,

            ParameterService = paramService;

            ProjectService = projectService;

            paramService.ParameterChanged += (sender, args) => UIDispatcherHelper.InvokeAsync(() => { }, DispatcherPriority.Normal);
            // The panel shows only when a sensor is selected, has the parameter and the parameter
            // is writable, so a read-only parameter hides it. Selecting no sensor hides the panel,
            // because the null check short-circuits the other two tests.
            projectService.SensorSelected += (sender, args) => UIDispatcherHelper.InvokeAsync(() =>
            {
                // ParameterService is read inside the queued work, after the constructor has
                // assigned it.
                ShowMinWindowPanel = args.Sensor != null
                             && ParameterService.ParameterExists(parameterMinimumWindow)
                             && !ParameterService.GetParameter(parameterMinimumWindow).ReadOnly;
            }, DispatcherPriority.Normal);

            minWindowByDefault = new SimpleCommand<object, object>(x => CanExecuteMinWindowByDefaultCommand, x => ExecuteMinWindowByDefaultCommand());
        }

        private DoubleParameterUpDownEditorViewModel minimumWindow;
        public DoubleParameterUpDownEditorViewModel MinimumWindow
        {
            get
            {
                return minimumWindow;
            }
            set
            {
                if (minimumWindow == value) return;
                minimumWindow = value;
                NotifyPropertyChanged(minimumWindowEventArgs);
            }
        }
        private static readonly PropertyChangedEventArgs minimumWindowEventArgs = ObservableHelper.CreateArgs<MinWindowViewModel>(x => x.MinimumWindow);

        private SimpleCommand<object, object> minWindowByDefault;
        public SimpleCommand<object, object> MinWindowByDefault
        {
            get { return minWindowByDefault; }
        }

        private bool CanExecuteMinWindowByDefaultCommand
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// After the reset the editor is expected to show the new value through the parameter
        /// service; this method does not update it directly.
        /// </summary>
        private void ExecuteMinWindowByDefaultCommand()
        {
            if (ParameterService.ParameterExists(parameterMinimumWindow))
            {
                ParameterService.ApplyDefaultValue(parameterMinimumWindow);
            }
        }


        /// <summary>
        /// Starts false, so the panel stays hidden until the first sensor selection computes it.
        /// </summary>
        private bool showMinWindowPanel;

        public bool ShowMinWindowPanel
        {
            get { return showMinWindowPanel; }
            set
            {
                // Skipping equal values avoids a change notification on each sensor selection that
                // leaves visibility the same.
                if (showMinWindowPanel == value)
                {
                    return;
                }
                showMinWindowPanel = value;
                NotifyPropertyChanged(showMinWindowPanelEventArgs);
            }
        }

        private static readonly PropertyChangedEventArgs showMinWindowPanelEventArgs = ObservableHelper.CreateArgs<MinWindowViewModel>(x => x.ShowMinWindowPanel);
    }
}
