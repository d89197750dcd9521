/*
 * Builds a view model for a graph's LED area from three child LED view models, and it shows or
 * hides the second output's LED. The constructor stores the shared services and passes them to
 * each child. It also hands the first yellow LED view model to the second one, which ties the two
 * outputs together. When the project service reports a selected sensor, the handler moves onto the
 * UI dispatcher and sets IsOutput2Visible from the sensor's dual-output flag. Views bind to the
 * four public properties, and each setter raises a change notice only when the value really
 * changes.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using Cinch;
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;

namespace MainModulePresentation.Views.Graph
{
    [SuppressMessage("Design", "CA1034:Nested types should not be visible")]
    [System.CLSCompliant(false)]
    public class GraphLEDViewModel : ViewModelBase
    {
        /// <summary>
        /// The change-notice arguments are built once per type and reused on every notification, so
        /// no new arguments object is made each time a property changes.
        /// </summary>
        private static readonly PropertyChangedEventArgs isOutput2VisibleEventArgs = ObservableHelper.CreateArgs<GraphLEDViewModel>(x => x.IsOutput2Visible);
        private static readonly PropertyChangedEventArgs greenLedEventArgs = ObservableHelper.CreateArgs<GraphLEDViewModel>(x => x.GreenLed);
        private static readonly PropertyChangedEventArgs yellowLedOutput1EventArgs = ObservableHelper.CreateArgs<GraphLEDViewModel>(x => x.YellowLedOutput1);
        private static readonly PropertyChangedEventArgs yellowLedOutput2EventArgs = ObservableHelper.CreateArgs<GraphLEDViewModel>(x => x.YellowLedOutput2);
        private bool isOutput2Visible;
        private GreenLEDViewModel greenLed;
        private YellowLEDOutput1ViewModel yellowLedOutput1;
        private YellowLEDOutput2ViewModel yellowLedOutput2;

        private IParameterService ParameterService { get; set; }

        private IProjectService ProjectService { get; set; }

        [ImportingConstructor]
        public GraphLEDViewModel(IMessageBoxService msgBoxService, IParameterService paramService, IProjectService projectService, ILogService logService)
     : base(msgBoxService, logService)
        {
            ParameterService = paramService;
            ProjectService = projectService;
            // The handler only writes IsOutput2Visible, so subscribing before the child view
            // models exist does not depend on them.
            projectService.SensorSelected += OnProjectServiceSensorSelected;
            GreenLed = new GreenLEDViewModel(msgBoxService, paramService, projectService, logService);
            YellowLedOutput1 = new YellowLEDOutput1ViewModel(msgBoxService, paramService, projectService, logService);
            // This line must run after the YellowLedOutput1 assignment above, because it passes
            // the yellowLedOutput1 field that the assignment filled; reversing the two lines would
            // hand null to the second output's view model.
            YellowLedOutput2 = new YellowLEDOutput2ViewModel(msgBoxService, paramService, projectService, yellowLedOutput1, logService);
        }

        private void OnProjectServiceSensorSelected(object sender, SensorEventArgs e)
        {
            // The sensor event may be raised off the UI thread, so the visibility change is queued
            // on the dispatcher, and bound views are notified there; the queueing is asynchronous,
            // so the handler returns before the property changes.
            UIDispatcherHelper.InvokeAsync(() =>
            {
                IsOutput2Visible = e.Sensor.HasDualOutput;
            });
        }

        #region Property

        public bool IsOutput2Visible
        {
            get
            {
                return isOutput2Visible;
            }

            set
            {
                // Assigning the same flag again returns early and raises no PropertyChanged.
                if (isOutput2Visible == value)
                {
                    return;
                }

                isOutput2Visible = value;
                NotifyPropertyChanged(isOutput2VisibleEventArgs);
            }
        }

        public GreenLEDViewModel GreenLed
        {
            get
            {
                return greenLed;
            }

            set
            {
                // The child view model instances are compared by reference, so only a different
                // instance raises a change notice.
                if (greenLed == value)
                {
                    return;
                }

                greenLed = value;
                NotifyPropertyChanged(greenLedEventArgs);
            }
        }

        public YellowLEDOutput1ViewModel YellowLedOutput1
        {
            get
            {
                return yellowLedOutput1;
            }

            set
            {
                if (yellowLedOutput1 == value)
                {
                    return;
                }

                yellowLedOutput1 = value;
                NotifyPropertyChanged(yellowLedOutput1EventArgs);
            }
        }

        public YellowLEDOutput2ViewModel YellowLedOutput2
        {
            get
            {
                return yellowLedOutput2;
            }

            set
            {
                if (yellowLedOutput2 == value)
                {
                    return;
                }

                yellowLedOutput2 = value;
                NotifyPropertyChanged(yellowLedOutput2EventArgs);
            }
        }
        #endregion Property
    }
}
