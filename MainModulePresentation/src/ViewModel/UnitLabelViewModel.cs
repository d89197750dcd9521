/*
 * Keeps the distance unit that a unit label displays in step with the user settings. The
 * constructor reads the initial unit from the setting service. It then listens for parameter
 * changes and re-reads the unit through the UI dispatcher helper when the distance-unit parameter
 * changes. A failed re-read is logged and passed to TreatException. DistanceUnit raises
 * PropertyChanged only when the value actually changes.
 */
using Cinch;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using ALVATRO.ToolPattern.Parameters;
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace MainModulePresentation.ViewModel
{
    /// <summary>
    /// view model used to display unit
    /// </summary>
    [CLSCompliant(false)]
    public class UnitLabelViewModel : ViewModelBase
    {
        private UserDistanceUnit distanceUnit;
        /// <summary>
        /// Built once per type from the property lambda, so each notification reuses the same event
        /// args object.
        /// </summary>
        readonly static PropertyChangedEventArgs distanceUnitEventArgs = ObservableHelper.CreateArgs<UnitLabelViewModel>(x => x.DistanceUnit);

        /// <summary>
        /// IUserSettingService
        /// </summary>
        IUserSettingService UserSettingService { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        [ImportingConstructor]
        public UnitLabelViewModel(
                    IMessageBoxService msgBoxService,
                    IUserSettingService userSettingService,
            ALVATRO.ToolPattern.Parameters.IParametersService TSFparametersService,
            ILogService logService) : base(msgBoxService, logService)
        {
            //check value changed
            TSFparametersService.ParameterValueChanged += (sender, e) =>
            {
                // Changes to any other parameter are ignored.
                if (e.ParameterName == userSettingService.DistanceUnitParameterName)
                {
                    // The re-read and assignment are handed to UIDispatcherHelper.InvokeAsync
                    // instead of running inside the event handler.
                    UIDispatcherHelper.InvokeAsync(() =>
                    {
                        try
                        {
                            DistanceUnit = userSettingService.DistanceUnitALVATRO;
                        }
                        catch (Exception ex)
                        {
                            // Exceptions from the re-read are caught inside the dispatched action,
                            // logged, and then reported to the user through TreatException.
                            ALVATRO.ToolPattern.Logging.Logger.Error(2, "UnitDistance VM UnitDistanceChanged", exception: ex);
                            TreatException(ex);
                        }
                    });
                }
            };
            //set init value
            DistanceUnit = userSettingService.DistanceUnitALVATRO;
        }

        /// <summary>
        /// DistanceUnit
        /// </summary>
        public UserDistanceUnit DistanceUnit
        {
            get
            {
                return distanceUnit;
            }
            set
            {
                // Equal values return early, so repeated change events for the same unit raise no
                // notification.
                if (distanceUnit == value)
                    return;

                distanceUnit = value;
                NotifyPropertyChanged(distanceUnitEventArgs);
            }
        }



    }
}
