/*
 * Fronts a communication implementation that the factory picks at construction from the configured
 * communication type, so callers always hold this one ICommunicationService. Calls are passed to
 * the inner service, and most members first check that it is set, otherwise doing nothing or
 * returning a default. Most members also rethrow any failure other than a CommunicationException
 * as a BusinessLogicException carrying a translated message. The inner service's four events are
 * re-raised with this object as sender, and the InternalService setter moves those subscriptions
 * whenever the inner service is replaced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.BusinessModel.Exception;
using JaldeMex.XXSoftware.Common.Resource;

namespace JaldeMex.XXSoftware.BusinessLogic
{
    [Export(typeof(ICommunicationService))]
    public class CommunicationService : ICommunicationService
    {
        private ICommunicationService internalService;
        public ICommunicationService InternalService
        {
            get
            {
                return internalService;
            }
            set
            {
                // Unhooks the old instance first, so a replaced service no longer raises this
                // object's events. Assigning the same instance again unsubscribes and then
                // resubscribes, leaving one subscription per event; assigning null stops all
                // forwarding.
                if (internalService != null)
                {
                    this.internalService.MeasureDataAvailable -= this.internalService_MeasureDataAvailabe;
                    this.internalService.StateChanged -= this.internalService_StateChanged;
                    this.internalService.ActionTerminated -= this.internalService_ActionTerminated;
                    this.internalService.MeasureError -= this.internalService_MeasureError;
                }
                this.internalService = value;
                if (internalService != null)
                {
                    this.internalService.MeasureDataAvailable += this.internalService_MeasureDataAvailabe;
                    this.internalService.StateChanged += this.internalService_StateChanged;
                    this.internalService.ActionTerminated += this.internalService_ActionTerminated;
                    this.internalService.MeasureError += this.internalService_MeasureError;
                }
            }
        }

        /// <summary>
        /// The forwarders replace the sender with this object, so subscribers only see the facade.
        /// Each checks for subscribers first, because invoking an event with no handlers would
        /// throw a NullReferenceException.
        /// </summary>
        private void internalService_MeasureError(object sender, ExceptionEventArgs e)
        {
            if (MeasureError != null)
            {
                this.MeasureError(this, e);
            }
        }

        private void internalService_ActionTerminated(object sender, ActionTerminatedEventArgs e)
        {
            if (this.ActionTerminated != null)
            {
                this.ActionTerminated(this, e);
            }
        }

        private void internalService_StateChanged(object sender, CommunicationStateArgs e)
        {
            if (this.StateChanged != null)
            {
                this.StateChanged(this, e);
            }
        }

        private void internalService_MeasureDataAvailabe(object sender, EventArgs e)
        {
            if (this.MeasureDataAvailable != null)
            {
                // Passes a fresh EventArgs instead of the instance received from the inner
                // service.
                this.MeasureDataAvailable(this, new EventArgs());
            }
        }

        [ImportingConstructor]
        public CommunicationService(IConfigurationProvider configuration)
        {
            // Enum.Parse is case-sensitive here and throws ArgumentException for a name that is
            // not a CommunicationType member, so a bad setting fails construction. A numeric
            // string is also accepted and converted directly.
            CommunicationType communicationType = (CommunicationType)Enum.Parse(typeof(CommunicationType), configuration.CommunicationType);
            // Assigned through the property rather than the field, so the event forwarding is
            // hooked up from the start.
            this.InternalService = CommunicationFactory.GetCommunicationService(communicationType);
        }

        public CommunicationState CurrentState
        {
            get
            {
                try
                {
                    if (this.InternalService != null)
                    {
                        return this.InternalService.CurrentState;
                    }
                    // Without an inner service the state is the default value of
                    // CommunicationState rather than an error.
                    return default(CommunicationState);
                }
                catch (CommunicationException)
                {
                    // A CommunicationException passes through unchanged, so callers see either
                    // that or a BusinessLogicException; the members below repeat this pattern.
                    throw;
                }
                catch (System.Exception e)
                {
                    // The original exception is kept as the inner exception, and its message is
                    // passed as the format argument of the translated text.
                    throw new BusinessLogicException(string.Format(Translation.BusinessExceptionCommunicationError, e.Message), e);
                }
            }
        }

        public void UpdateReferenceName(string aNewName)
        {
            try
            {
                if (this.InternalService != null)
                {
                    this.InternalService.UpdateReferenceName(aNewName);
                }
            }
            catch (CommunicationException)
            {
                throw;
            }
            catch (System.Exception e)
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionCommunicationError, e.Message), e);
            }
        }

        public void UploadParameter(IEnumerable<Parameter> parameterList)
        {
            try
            {
                if (this.InternalService != null)
                {
                    this.InternalService.UploadParameter(parameterList);
                }
            }
            catch (CommunicationException)
            {
                throw;
            }
            catch (System.Exception e)
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionCommunicationError, e.Message), e);
            }
        }

        public void StartMeasuring(IProjectService projectService, IParameterService parameterService)
        {
            try
            {
                if (this.InternalService != null)
                {
                    // Both services are handed straight to the inner implementation; this class
                    // reads neither.
                    this.InternalService.StartMeasuring(projectService, parameterService);
                }
            }
            catch (CommunicationException)
            {
                throw;
            }
            catch (System.Exception e)
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionCommunicationError, e.Message), e);
            }
        }

        public void StopMeasuring()
        {
            try
            {
                if (this.InternalService != null)
                {
                    this.InternalService.StopMeasuring();
                }
            }
            catch (CommunicationException)
            {
                throw;
            }
            catch (System.Exception e)
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionCommunicationError, e.Message), e);
            }
        }

        public IEnumerable<MeasureData> GetLastMeasure()
        {
            try
            {
                if (this.InternalService != null)
                {
                    return this.InternalService.GetLastMeasure();
                }
                // Returns null, not an empty sequence, when there is no inner service, so callers
                // must check before enumerating.
                return null;
            }
            catch (CommunicationException)
            {
                throw;
            }
            catch (System.Exception e)
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionCommunicationError, e.Message), e);
            }
        }

        /// <summary>
        /// Raised only from the forwarders above, after the inner service raises its own
        /// MeasureDataAvailable; the same holds for the other three events.
        /// </summary>
        public event EventHandler MeasureDataAvailable;

        public string GetReferenceSensor()
        {
            try
            {
                if (this.InternalService != null)
                {
                    return this.InternalService.GetReferenceSensor();
                }

                // Without an inner service the result is an empty string instead of an exception.
                return String.Empty;
            }
            catch (CommunicationException)
            {
                throw;
            }
            catch (System.Exception e)
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionCommunicationError, e.Message), e);
            }
        }

        public void DownloadParameter(IEnumerable<Parameter> parameterList)
        {
            try
            {
                if (this.InternalService != null)
                {
                    this.InternalService.DownloadParameter(parameterList);
                }
            }
            catch (CommunicationException)
            {
                throw;
            }
            catch (System.Exception e)
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionCommunicationError, e.Message), e);
            }
        }

        public event EventHandler<CommunicationStateArgs> StateChanged;

        public event EventHandler<ActionTerminatedEventArgs> ActionTerminated;

        public string COMPort
        {
            // The getter has no exception wrapping, unlike the setter, so failures from the inner
            // getter reach the caller unchanged.
            get
            {
                if (this.InternalService != null)
                {
                    return this.InternalService.COMPort;
                }
                return String.Empty;
            }
            set 
            {
                try
                {
                    if (this.InternalService != null)
                    {
                        // Failures here are wrapped, and ComPortSelectorService.AutoSetup then
                        // turns them into a HardwareSearching error.
                        this.InternalService.COMPort = value;
                    }
                }
                catch (CommunicationException)
                {
                    throw;
                }
                catch (System.Exception e)
                {
                    throw new BusinessLogicException(string.Format(Translation.BusinessExceptionCommunicationError, e.Message), e);
                }

            }
        }

        public bool AnalyzerInProgress
        {
            get
            {
                // Unlike most members, this property has neither a null check nor wrapping, so it
                // needs an inner service to be set; IsConnected below has the same requirement.
                return this.InternalService.AnalyzerInProgress;
            }
            set
            {
                this.InternalService.AnalyzerInProgress = value;
            }
        }

        public void Connect()
        {
            try
            {
                if (this.InternalService != null)
                {
                    this.InternalService.Connect();
                }
            }
            catch (CommunicationException)
            {
                throw;
            }
            catch (System.Exception e)
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionCommunicationError, e.Message), e);
            }
        }

        public void Disconnect()
        {
            try
            {
                if (this.InternalService != null)
                {
                    this.InternalService.Disconnect();
                }
            }
            catch (CommunicationException)
            {
                throw;
            }
            catch (System.Exception e)
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionCommunicationError, e.Message), e);
            }
        }

        public bool IsConnected()
        {
            return this.InternalService.IsConnected();
        }

        public void SensorDetectionMode()
        {
            
            // Checks for the inner service but has no catch blocks, so any exception from
            // SensorDetectionMode reaches the caller unwrapped.
            if (this.InternalService != null)
            {
                 this.InternalService.SensorDetectionMode();
            }
            
        }

        public event EventHandler<ExceptionEventArgs> MeasureError;
    }
}
