namespace MainModulePresentation.Views.Graph
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel.Composition;
  using System.ComponentModel;
  using System.Globalization;
  using System.Linq;
  using System.Threading;
  using System.Threading.Tasks;
  using System.Windows.Threading;
  using Cinch;
  using MainModulePresentation.Helper;
  using MainModulePresentation.Service;
  using MainModulePresentation.ViewModel;
  using JaldeMex.XXSoftware.BusinessModel.Entity;
  using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;

  /// <summary>
  /// View model for the graph and wiring image.
  /// </summary>
  [CLSCompliant(false)]
  public class GraphWiringImageViewModel : MainModulePresentation.ViewModel.ViewModelBase
  {
    /// <summary>
    /// The sensor output type.
    /// </summary>
    private static readonly PropertyChangedEventArgs sensorOutputTypeEventArgs = ObservableHelper.CreateArgs<GraphWiringImageViewModel>(x => x.SensorOutputType);

    /// <summary>
    /// The analog value.
    /// </summary>
    private static readonly PropertyChangedEventArgs analogValueEventArgs = ObservableHelper.CreateArgs<GraphWiringImageViewModel>(x => x.AnalogValue);

    /// <summary>
    /// The gauge minimum value.
    /// </summary>
    private static readonly PropertyChangedEventArgs gaugeMinValueEventArgs = ObservableHelper.CreateArgs<GraphWiringImageViewModel>(x => x.GaugeMinValue);

    /// <summary>
    /// The gauge maximum value.
    /// </summary>
    private static readonly PropertyChangedEventArgs gaugeMaxValueEventArgs = ObservableHelper.CreateArgs<GraphWiringImageViewModel>(x => x.GaugeMaxValue);

    /// <summary>
    /// The gauge major division value.
    /// </summary>
    private static readonly PropertyChangedEventArgs gaugeMajDivEventArgs = ObservableHelper.CreateArgs<GraphWiringImageViewModel>(x => x.GaugeMajDiv);

    /// <summary>
    /// The gauge minor division value.
    /// </summary>
    private static readonly PropertyChangedEventArgs gaugeMinDivEventArgs = ObservableHelper.CreateArgs<GraphWiringImageViewModel>(x => x.GaugeMinDiv);

    /// <summary>
    /// The wiring col 1 image source value.
    /// </summary>
    private static readonly PropertyChangedEventArgs wiringCol1ImageSourceEventArgs = ObservableHelper.CreateArgs<GraphWiringImageViewModel>(x => x.WiringCol1ImageSource);

    /// <summary>
    /// The wiring col 2 image source value.
    /// </summary>
    private static readonly PropertyChangedEventArgs wiringCol2ImageSourceEventArgs = ObservableHelper.CreateArgs<GraphWiringImageViewModel>(x => x.WiringCol2ImageSource);

    /// <summary>
    /// Policy of refresh.
    /// </summary>
    private PropertyObserver<TargetViewModel> targetObserver;

    /// <summary>
    /// The target view model.
    /// </summary>
    private TargetViewModel targetVM;

    /// <summary>
    /// The current LED output1 value.
    /// </summary>
    private string currentLEDoutput1;

    /// <summary>
    /// The current LED output2 value.
    /// </summary>
    private string currentLEDoutput2;

    /// <summary>
    /// The previous echo value.
    /// </summary>
    private double Previous_Echo_AVG;

    /// <summary>
    /// The current position of target analog value.
    /// </summary>
    private double CurrentPosTargetAnalog;

    /// <summary>
    /// The previous position of target analog value.
    /// </summary>
    private double PreviousPosTargetAnalog;

    /// <summary>
    /// The minimum value on analog input value.
    /// </summary>
    private double minValueInput;

    /// <summary>
    /// The maximum value on analog input value.
    /// </summary>
    private double maxValueInput;

    /// <summary>
    /// The average cycle timer.
    /// </summary>
    private DispatcherTimer averageCycleTime = new DispatcherTimer(DispatcherPriority.DataBind);

    /// <summary>
    /// The echoloss cancellation value.
    /// </summary>
    private List<CancellationTokenSource> echolossCancellations = new List<CancellationTokenSource>();

    /// <summary>
    /// The sensor output type value.
    /// </summary>
    private OutputType? sensorOutputType;

    /// <summary>
    /// The analog gauge value.
    /// </summary>
    private double analogValue;

    /// <summary>
    /// The gauge minimum value.
    /// </summary>
    private int gaugeMinValue;

    /// <summary>
    /// The gauge maximum value.
    /// </summary>
    private int gaugeMaxValue;

    /// <summary>
    /// The gauge major division value.
    /// </summary>
    private int gaugeMajDiv;

    /// <summary>
    /// The gauge minor division value.
    /// </summary>
    private int gaugeMinDiv;

    /// <summary>
    /// The column 1 image source value.
    /// </summary>
    private Uri wiringCol1ImageSource;

    /// <summary>
    /// The column 2 image source value.
    /// </summary>
    private Uri wiringCol2ImageSource;

    /// <summary>
    /// Initializes a new instance of the <see cref="GraphWiringImageViewModel"/> class.
    /// </summary>
    /// <param name="msgboxService">Services provided MessageBox, with some customizations on the display on it.</param>
    /// <param name="paramService">Services provided access to Sensor Parameter.</param>
    /// <param name="projectService">Services provided access to Project.</param>
    /// <param name="viewModelResolver">Services provided shared access to ViewModel.</param>
    /// <param name="comService">Communication Services provides outgoing communication with sensor connected.</param>
    /// <param name="logService">Log service passed to base view model.</param>
    [ImportingConstructor]
    public GraphWiringImageViewModel(IMessageBoxService msgboxService, IParameterService paramService, IProjectService projectService, IViewModelResolver viewModelResolver, ICommunicationService comService, ILogService logService)
        : base(msgboxService, logService)
    {
      this.ParameterService = paramService;
      this.ProjectService = projectService;
      projectService.SensorSelected += this.OnProjectServiceSensorSelected;

      paramService.ParameterChanged += this.OnParamServiceParameterChanged;
      comService.StateChanged += this.OnCommunicationStateChanged;

      // Observe the shared target view model
      this.targetVM = viewModelResolver.GetSharedViewModel<TargetViewModel>("GraphTargetViewModel");
      // Any change of the shared target position recomputes both outputs when a sensor is selected.
      this.targetObserver = new PropertyObserver<TargetViewModel>(this.targetVM);
      this.targetObserver.RegisterHandler(
          x => x.PositionValue,
          targetVm =>
          {
            if (this.ProjectService.CurrentProject != null && this.ProjectService.CurrentProject.CurrentSensor != null)
            {
              this.UpdateValues();
            }
          });

      // Default states before any sensor: O1 normally open, O2 normally closed. The two calls
      // below only record these states, because no image is built without a sensor.
      this.currentLEDoutput1 = "O1_NO";
      this.currentLEDoutput2 = "O2_NC";

      // No sensor selected : O1 NO and O2 NC
      this.SetWiringImage(DiscreteOutputCombinaison.O1_NO);
      this.SetWiringImage(DiscreteOutputCombinaison.O2_NC);

      // Initialization of timer
      this.averageCycleTime.Tick += this.AverageCycleTimeTick;
      // The timer stays stopped until a sensor with an analog first output starts it through
      // AverageUpdate.
      this.averageCycleTime.Stop();

      // Register instance to get notified by mediator pattern
      Mediator.Instance.Register(this);
    }

    /// <summary>
    /// Gets or sets the parameter service.
    /// </summary>
    private IParameterService ParameterService { get; set; }

    /// <summary>
    /// Gets or sets the project service.
    /// </summary>
    private IProjectService ProjectService { get; set; }

    /// <summary>
    /// Gets or sets the current target position O1.
    /// </summary>
    private TargetArea CurrentTargetPositionO1 { get; set; }

    /// <summary>
    /// Gets or sets the current target position O2.
    /// </summary>
    private TargetArea CurrentTargetPositionO2 { get; set; }

    /// <summary>
    /// Gets an SensorOutputType object.
    /// </summary>
    /// <value>
    /// The sensor output type value to update.
    /// </value>
    public OutputType? SensorOutputType
    {
      get
      {
        return this.sensorOutputType;
      }

#pragma warning disable SA1118 // Parameter must not span multiple lines
      set
#pragma warning restore SA1118 // Parameter must not span multiple lines
      {
        if (this.sensorOutputType == value)
        {
          return;
        }

        this.sensorOutputType = value;
        this.NotifyPropertyChanged(sensorOutputTypeEventArgs);
      }
    }

    /// <summary>
    /// Gets an AnalogValue object.
    /// </summary>
    /// <value> The analog value. </value>
    public double AnalogValue
    {
      get
      {
        return this.analogValue;
      }

#pragma warning disable SA1118 // Parameter must not span multiple lines
      set
#pragma warning restore SA1118 // Parameter must not span multiple lines
      {
        if (this.analogValue == value)
        {
          return;
        }

        this.analogValue = value;
        this.NotifyPropertyChanged(analogValueEventArgs);
      }
    }

    /// <summary>
    /// Gets an GaugeMinValue object.
    /// </summary>
    /// <value>
    /// The gauge minimum value.
    /// </value>
    public int GaugeMinValue
    {
      get
      {
        return this.gaugeMinValue;
      }

#pragma warning disable SA1118 // Parameter must not span multiple lines
      set
#pragma warning restore SA1118 // Parameter must not span multiple lines
      {
        if (this.gaugeMinValue == value)
        {
          return;
        }

        this.gaugeMinValue = value;
        this.NotifyPropertyChanged(gaugeMinValueEventArgs);
      }
    }

    /// <summary>
    /// Gets an GaugeMaxValue object.
    /// </summary>
    /// <value>
    /// The gauge maximum value.
    /// </value>
    public int GaugeMaxValue
    {
      get
      {
        return this.gaugeMaxValue;
      }

#pragma warning disable SA1118 // Parameter must not span multiple lines
      set
#pragma warning restore SA1118 // Parameter must not span multiple lines
      {
        if (this.gaugeMaxValue == value)
        {
          return;
        }

        this.gaugeMaxValue = value;
        this.NotifyPropertyChanged(gaugeMaxValueEventArgs);
      }
    }

    /// <summary>
    /// Gets an GaugeMajDiv object.
    /// </summary>
    /// <value>
    /// The gauge major division value.
    /// </value>
    public int GaugeMajDiv
    {
      get
      {
        return this.gaugeMajDiv;
      }

#pragma warning disable SA1118 // Parameter must not span multiple lines
      set
#pragma warning restore SA1118 // Parameter must not span multiple lines
      {
        if (this.gaugeMajDiv == value)
        {
          return;
        }

        this.gaugeMajDiv = value;
        this.NotifyPropertyChanged(gaugeMajDivEventArgs);
      }
    }

    /// <summary>
    /// Gets an GaugeMinDiv object.
    /// </summary>
    /// <value>
    /// The gauge minor division value.
    /// </value>
    public int GaugeMinDiv
    {
      get
      {
        return this.gaugeMinDiv;
      }

#pragma warning disable SA1118 // Parameter must not span multiple lines
      set
#pragma warning restore SA1118 // Parameter must not span multiple lines
      {
        if (this.gaugeMinDiv == value)
        {
          return;
        }

        this.gaugeMinDiv = value;
        this.NotifyPropertyChanged(gaugeMinDivEventArgs);
      }
    }

    /// <summary>
    /// Gets an WiringCol1ImageSource object.
    /// </summary>
    /// <value>
    /// The column 1 image source.
    /// </value>
    public Uri WiringCol1ImageSource
    {
      get
      {
        return this.wiringCol1ImageSource;
      }

#pragma warning disable SA1118 // Parameter must not span multiple lines
      set
#pragma warning restore SA1118 // Parameter must not span multiple lines
      {
        if (this.wiringCol1ImageSource == value)
        {
          return;
        }

        this.wiringCol1ImageSource = value;
        this.NotifyPropertyChanged(wiringCol1ImageSourceEventArgs);
      }
    }

    /// <summary>
    /// Gets an WiringCol2ImageSource object.
    /// </summary>
    /// <value>
    /// The column 2 image source.
    /// </value>
    public Uri WiringCol2ImageSource
    {
      get
      {
        return this.wiringCol2ImageSource;
      }

#pragma warning disable SA1118 // Parameter must not span multiple lines
      set
#pragma warning restore SA1118 // Parameter must not span multiple lines
      {
        if (this.wiringCol2ImageSource == value)
        {
          return;
        }

        this.wiringCol2ImageSource = value;
        this.NotifyPropertyChanged(wiringCol2ImageSourceEventArgs);
      }
    }

    /// <summary>
    /// Called when [communication state changed].
    /// </summary>
    /// <param name="sender">Object who send event.</param>
    /// <param name="e">Event data.</param>
    private void OnCommunicationStateChanged(object sender, JaldeMex.XXSoftware.BusinessModel.ServiceInterface.CommunicationStateArgs e)
    {
      if (this.ProjectService.HasCurrentSensor)
      {
        // Reconnecting restarts averaging from the shown value. Any other state stops the timer,
        // which freezes the gauge.
        if (e.Value == CommunicationState.InCommunication)
        {
          this.AverageUpdate();
        }
        else if (e.Value != CommunicationState.InCommunication && this.averageCycleTime.IsEnabled)
        {
          this.averageCycleTime.Stop();
        }
      }
    }

    /// <summary>
    /// Target has moved O1
    /// </summary>
    /// <param name="newPosition">New position.</param>
    [MediatorMessageSink("TARGET_HAS_MOVED_O1")]
    public void TargetHasMovedO1(TargetArea newPosition)
    {
      // Repeated messages for the same area are ignored. Callers reset the area to None to force a
      // recalculation.
      if (this.CurrentTargetPositionO1 != newPosition)
      {
        this.CurrentTargetPositionO1 = newPosition;

        if (this.ProjectService.CurrentProject != null && this.ProjectService.CurrentProject.CurrentSensor != null)
        {
          this.UpdateValuesO1();
        }
      }
    }

    /// <summary>
    /// Target has moved O2
    /// </summary>
    /// <param name="newPosition">New position.</param>
    [MediatorMessageSink("TARGET_HAS_MOVED_O2")]
    public void TargetHasMovedO2(TargetArea newPosition)
    {
      if (this.CurrentTargetPositionO2 != newPosition)
      {
        this.CurrentTargetPositionO2 = newPosition;

        if (this.ProjectService.CurrentProject != null && this.ProjectService.CurrentProject.CurrentSensor != null)
        {
          this.UpdateValuesO2();
        }
      }
    }

    /// <summary>
    /// Set the analog gauge value.
    /// </summary>
    /// <param name="value">Value.</param>
    [MediatorMessageSink("SET_ANALOG_GAUGE_VALUE")]
    public void SetAnalogValue(double value)
    {
      this.AnalogValue = value;
      // Clears the O1 area so the next TARGET_HAS_MOVED_O1 is always treated as a change and
      // recomputes the value.
      this.CurrentTargetPositionO1 = TargetArea.None;
    }

    /// <summary>
    /// Determine whether the parameters are in valid state or not.
    /// </summary>
    /// <returns>If parameters are in valid state or not.</returns>
    public bool ParametersValid()
    {
      bool valid = true;

      int[] requiredParams;

      // Dual-output sensors whose second output is not transparent also need parameters 136 and
      // 138 to be valid. The loop stops at the first invalid one. Requires a current project with
      // a current sensor.
      if (this.ProjectService.CurrentProject.CurrentSensor.HasDualOutput && this.ParameterService.GetCurrentSensorMode2() != SensorDetectionMode2.Complementary)
      {
        requiredParams = new int[] { ParameterId.Near, ParameterId.Near2, ParameterId.Far, ParameterId.Far2, ParameterId.BackgroundLimit, ParameterId.ForegroundLimit };
      }
      else
      {
        requiredParams = new int[] { ParameterId.Near, ParameterId.Far, ParameterId.BackgroundLimit, ParameterId.ForegroundLimit };
      }

      foreach (var address in requiredParams)
      {
        string value = this.ParameterService.ReadParameter(address);
        valid &= this.ParameterService.ValidateParameterValue(address, value).IsValid;

        if (!valid)
        {
          break;
        }
      }

      return valid;
    }

    /// <summary>
    /// Method update values.
    /// </summary>
    private void UpdateValues()
    {
      this.UpdateValuesO1();
      this.UpdateValuesO2();
    }

    /// <summary>
    /// Method update values O1.
    /// </summary>
    private void UpdateValuesO1()
    {
      if (this.ParametersValid())
      {
        UIDispatcherHelper.InvokeAsync(
          () =>
          {
            if (this.SensorOutputType.HasValue)
            {
              // Only an analog first output gets a simulated value. The first cast assumes
              // parameter 66 holds an integer.
              if (this.ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0) is AnalogOutput)
              {
                // Analog
                AnalogOutputFunctionValue analFunction = (AnalogOutputFunctionValue)int.Parse(
                  this.ParameterService.ReadParameter(ParameterId.TypeOfOutput1));

                if (this.CurrentTargetPositionO1 == TargetArea.BetweenNearAndFar)
                {
                  this.TreatAnalogBetweenNearAndFar(analFunction);
                }
                else if (this.CurrentTargetPositionO1 == TargetArea.BetweenForegroundAndNear)
                {
                  this.TreatNearest(analFunction);
                }
                else if (this.CurrentTargetPositionO1 == TargetArea.BetweenFarAndBackground)
                {
                  this.TreatFarthest(analFunction);
                }
                else if (this.CurrentTargetPositionO1 == TargetArea.Other)
                {
                  this.TreatEcholoss(analFunction);
                }
                else if (this.CurrentTargetPositionO1 == TargetArea.BetweenDeadbandAndForeground)
                {
                  this.TreatEcholoss(analFunction);
                }
                else
                {
                  this.CurrentPosTargetAnalog = this.minValueInput;
                  this.AverageUpdate();
                }
              }
            }
          },
          DispatcherPriority.Send);
      }
    }

    /// <summary>
    /// Method update values O2.
    /// </summary>
    private void UpdateValuesO2()
    {
      if (this.ParametersValid())
      {
        // The second output has no analog simulation here. The call still checks parameter
        // validity first.
        UIDispatcherHelper.InvokeAsync(
          () =>
          {
          },
          DispatcherPriority.Send);
      }
    }

    /// <summary>
    /// Treat Echoloss value.
    /// </summary>
    /// <param name="analFunction">Analog function value.</param>
    private void TreatEcholoss(AnalogOutputFunctionValue analFunction)
    {
      // Only the newest echo-loss wait may take effect. Earlier pending waits are cancelled before
      // this one is registered.
      var cancellationSource = new CancellationTokenSource();

      this.echolossCancellations.ForEach(x => x.Cancel());

      this.echolossCancellations.Clear();
      this.echolossCancellations.Add(cancellationSource);

#pragma warning disable 4014
      // Echo loss is applied only after a delay of parameter 103 times parameter 68 milliseconds,
      // on a background task, so a brief loss does not move the gauge at once.
      Task.Factory.StartNew(
          () =>
          {
            int waitTime = int.Parse(this.ParameterService.ReadParameter(ParameterId.EcholossLimit), CultureInfo.InvariantCulture) * int.Parse(this.ParameterService.ReadParameter(ParameterId.CycleDetectionTime), CultureInfo.InvariantCulture);
            if (waitTime != 0)
            {
              Thread.Sleep(waitTime);
            }

            // A newer echo-loss request, or any other cancellation, makes this wait end without
            // touching the gauge.
            if (cancellationSource.IsCancellationRequested)
            {
              return;
            }

            // The target may have left the echo-loss areas during the wait. The fallback is
            // applied only if it is still in one of them.
            if (this.CurrentTargetPositionO1 == TargetArea.Other
                || this.CurrentTargetPositionO1 == TargetArea.BetweenDeadbandAndForeground)
            {
              AnalogEcholossState anaEchoLoss = (AnalogEcholossState)int.Parse(
                  this.ParameterService.ReadParameter(ParameterId.EcholossState));
              // Echo-loss states other than Farthest and Nearest leave the current analog position
              // unchanged.
              switch (anaEchoLoss)
              {
                case AnalogEcholossState.Farthest:
                  // TreatFarthest and TreatNearest write CurrentPosTargetAnalog, so they are sent
                  // back to the UI thread. The averaging timer picks up the new value on its next
                  // tick.
                  UIDispatcherHelper.Invoke(() => this.TreatFarthest(analFunction));
                  break;
                case AnalogEcholossState.Nearest:
                  UIDispatcherHelper.Invoke(() => this.TreatNearest(analFunction));
                  break;
              }
            }
          },
          cancellationSource.Token);
#pragma warning restore 4014
    }

    /// <summary>
    /// Set CurrentPosTargetAnalog to max or min on analog function.
    /// </summary>
    /// <param name="analFunction">Analog function value.</param>
    private void TreatFarthest(AnalogOutputFunctionValue analFunction)
    {
      switch (analFunction)
      {
        case AnalogOutputFunctionValue.Inverse:
          this.CurrentPosTargetAnalog = this.minValueInput;
          break;
        case AnalogOutputFunctionValue.Direct:
          this.CurrentPosTargetAnalog = this.maxValueInput;
          break;
      }
    }

    /// <summary>
    /// Set CurrentPosTargetAnalog to max or min on analog function.
    /// </summary>
    /// <param name="analFunction">Analog function value.</param>
    private void TreatNearest(AnalogOutputFunctionValue analFunction)
    {
      switch (analFunction)
      {
        case AnalogOutputFunctionValue.Inverse:
          this.CurrentPosTargetAnalog = this.maxValueInput;
          break;
        case AnalogOutputFunctionValue.Direct:
          this.CurrentPosTargetAnalog = this.minValueInput;
          break;
      }
    }

    /// <summary>
    /// Set CurrentPosTargetAnalog between near and far based on analog function.
    /// </summary>
    /// <param name="analFunction">Analog function value.</param>
    private void TreatAnalogBetweenNearAndFar(AnalogOutputFunctionValue analFunction)
    {
      double maxValue = 0;
      double minValue = 0;

      double nearFieldLimit = double.Parse(this.ParameterService.ReadParameter(ParameterId.Near), NumberStyles.Number, CultureInfo.InvariantCulture);
      double farFieldLimit = double.Parse(this.ParameterService.ReadParameter(ParameterId.Far), NumberStyles.Number, CultureInfo.InvariantCulture);

      // Each analog function swaps which field limit maps to the top of the output range, so the
      // slope of the gauge follows the chosen function. Any other function leaves both bounds at
      // 0.
      switch (analFunction)
      {
        case AnalogOutputFunctionValue.Inverse:
          maxValue = farFieldLimit;
          minValue = nearFieldLimit;
          break;
        case AnalogOutputFunctionValue.Direct:
          maxValue = nearFieldLimit;
          minValue = farFieldLimit;
          break;
      }

      this.CurrentPosTargetAnalog = this.GetAnalogValue(maxValue, minValue);
    }

    /// <summary>
    /// Set CurrentPosTargetAnalog value .
    /// </summary>
    /// <param name="maxValue">Max value for calculate.</param>
    /// <param name="minValue">Min value for calculate.</param>
    private double GetAnalogValue(double maxValue, double minValue)
    {
      double range = maxValue - minValue;
      // Maps the position linearly from the maxValue..minValue span onto the output range.
      // Example: maxValue 500, minValue 100, input range 4..20, position 200 gives ((500 - 200) /
      // 400) * 16 + 4 = 16.0. Abs keeps the result positive, and it is rounded to one decimal.
      return Math.Round(Math.Abs((((maxValue - this.targetVM.PositionValue) / range) * (this.maxValueInput - this.minValueInput)) + this.minValueInput), 1);
    }

    /// <summary>
    /// Set the image wiring.
    /// </summary>
    /// <param name="noNc">Get the values for O1 or O2</param>
    [MediatorMessageSink("SET_WIRING_IMAGE")]
    public void SetWiringImage(DiscreteOutputCombinaison noNc)
    {
      // Image names are built as wiring_<output name>_<O1 state>[_<O2 state>].png. Both LED states
      // are stored even when no sensor is selected, so a later call can build the image.
      string uriString = string.Empty;
      var isO1Value = false;

      if (noNc == DiscreteOutputCombinaison.O1_NO || noNc == DiscreteOutputCombinaison.O1_NC)
      {
        // NO, NC, NO-NO = *_NO / NC-NC = *_NC
        isO1Value = true;
        if (noNc == DiscreteOutputCombinaison.O1_NC)
        {
          this.currentLEDoutput1 = "O1_NC";
        }
        else
        {
          this.currentLEDoutput1 = "O1_NO";
        }
      }
      else
      {
        // 4-20mA NO, 4-20mA NC, NO-NO = *_NO / NC-NC = *_NC
        isO1Value = false;
        if (noNc == DiscreteOutputCombinaison.O2_NC)
        {
          this.currentLEDoutput2 = "O2_NC";
        }
        else
        {
          this.currentLEDoutput2 = "O2_NO";
        }
      }

      // Only when a sensor ir selected
      if (this.ProjectService.HasCurrentSensor)
      {
        if (isO1Value)
        {
          if (this.ProjectService.CurrentProject.CurrentSensor.HasDualOutput)
          {
            uriString = string.Format("/MainModulePresentation;component/Picture/Wiring/wiring_{0}_{1}_{2}.png", this.ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0).Name, this.currentLEDoutput1, this.currentLEDoutput2);
            this.WiringCol1ImageSource = new Uri(uriString, UriKind.Relative);
          }
          else
          {
            uriString = string.Format("/MainModulePresentation;component/Picture/Wiring/wiring_{0}_{1}.png", this.ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0).Name, this.currentLEDoutput1);
            this.WiringCol1ImageSource = new Uri(uriString, UriKind.Relative);
          }
        }
        else
        {
          // Only O2
          if (this.ProjectService.CurrentProject.CurrentSensor.HasDualOutput)
          {
            // With an analog first output, the second output has its own image in column 2, named
            // after output 1. Otherwise both states share one image in column 1.
            if (this.ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0) is AnalogOutput)
            {
              uriString = string.Format("/MainModulePresentation;component/Picture/Wiring/wiring_{0}_{1}.png", this.ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(1).Name, this.currentLEDoutput2);
              this.WiringCol2ImageSource = new Uri(uriString, UriKind.Relative);
            }
            else
            {
              uriString = string.Format("/MainModulePresentation;component/Picture/Wiring/wiring_{0}_{1}_{2}.png", this.ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0).Name, this.currentLEDoutput1, this.currentLEDoutput2);
              this.WiringCol1ImageSource = new Uri(uriString, UriKind.Relative);
            }
          }
        }
      }

      if (isO1Value)
      {
        // Resets the stored area because the move handlers act only on a change. This makes the
        // next move message update the gauge again, even for the same area.
        this.CurrentTargetPositionO1 = TargetArea.None;
      }

      this.CurrentTargetPositionO2 = TargetArea.None;
    }

    /// <summary>
    /// Set parameters for input
    /// </summary>
    private void SetupMinMaxInput()
    {
      this.minValueInput = this.ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0).MinValue;
      this.maxValueInput = this.ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0).MaxValue;
    }

    /// <summary>
    /// Set gauge scale
    /// </summary>
    private void SetupGaugeScale()
    {
      this.GaugeMinValue = this.ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0).MinGauge;
      this.GaugeMaxValue = this.ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0).MaxGauge;
      this.GaugeMajDiv = this.ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0).DivGauge;
      // No minor divisions are shown. The major division comes from the output definition.
      this.GaugeMinDiv = 0;
    }

    /// <summary>
    /// Called when [project service sensor selected].
    /// </summary>
    /// <param name="sender">Object.</param>
    /// <param name="e">Event arguments.</param>
    private void OnProjectServiceSensorSelected(object sender, JaldeMex.XXSoftware.BusinessModel.ServiceInterface.SensorEventArgs e)
    {
      if (e.Sensor != null)
      {
        if (e.Sensor.HasDualOutput)
        {
          // Two discrete outputs map to Output12. Any other dual pair maps to Output13, which the
          // averaging treats like an analog output.
          if (e.Sensor.Outputs.ElementAt(0) is DiscreteOutput && e.Sensor.Outputs.ElementAt(1) is DiscreteOutput)
          {
            this.SensorOutputType = OutputType.DiscreteAndDiscrete;
          }
          else
          {
            this.SensorOutputType = OutputType.AnalogAndDiscrete;
          }
        }
        else
        {
          this.SensorOutputType = e.Sensor.Outputs.ElementAt(0) is DiscreteOutput ? OutputType.Discrete : OutputType.Analog;
        }

        // The output range must be loaded before AnalogValue is set to its minimum. The timer is
        // stopped so AverageUpdate seeds the average from that minimum.
        this.SetupMinMaxInput();
        this.SetupGaugeScale();
        this.averageCycleTime.Stop();
        this.AnalogValue = this.minValueInput;
        this.AverageUpdate();

        // Update LED and image of Wiring
        this.UpdateValues();
      }
      else
      {
        // With no sensor the output type is cleared. The values already computed are kept.
        this.SensorOutputType = null;
      }
    }

    /// <summary>
    /// Called when [parameter service parameter changed].
    /// </summary>
    /// <param name="sender">Object.</param>
    /// <param name="e">Event arguments.</param>
    private void OnParamServiceParameterChanged(object sender, JaldeMex.XXSoftware.BusinessModel.ServiceInterface.ParameterEventArgs e)
    {
      int parameterId = e.Parameter.Address;
      switch (parameterId)
      {
        // Field limits, analog function, echo-loss state and the second-output parameters change
        // the computed position. Parameters 99 and 68 change only the averaging, so they restart
        // the timer.
        case ParameterId.Near:
        case ParameterId.Far:
        case ParameterId.TypeOfOutput1:
        case ParameterId.EcholossState:
        case ParameterId.Near2:
        case ParameterId.Far2:
        case ParameterId.TypeOfOutput2:
        case ParameterId.EcholossState2:
          this.UpdateValues();
          break;
        case ParameterId.AverageO1:
          this.AverageUpdate();
          break;
        case ParameterId.CycleDetectionTime:
          this.AverageUpdate();
          break;
      }
    }

    /// <summary>
    /// Raises an event, so every timerTick the average value is update
    /// </summary>
    /// <param name="sender">Sender is type of object</param>
    /// <param name="e">e is EventArgs</param>
    private void AverageCycleTimeTick(object sender, EventArgs e)
    {
      // Every exception is swallowed, so a bad parameter read or a missing project stops only this
      // tick and not the UI.
      try
      {
        if (this.ProjectService.CurrentProject.CurrentSensor != null)
        {
          double AVGcycleCounter = Convert.ToDouble(this.ParameterService.ReadParameter(ParameterId.AverageO1));
          if (this.ProjectService.CurrentProject.CurrentSensor.Diameter.Size.ToString(CultureInfo.InvariantCulture) == "54")
          {
            // For this diameter, two averaging cycles use the plain mean of the previous and
            // current raw positions instead of the running average.
            if (AVGcycleCounter == 2)
            {
              this.AnalogValue = (this.PreviousPosTargetAnalog + this.CurrentPosTargetAnalog) / 2;
              this.Previous_Echo_AVG = this.AnalogValue;
              // The raw position is kept for the two-cycle mean on the next tick.
              this.PreviousPosTargetAnalog = this.CurrentPosTargetAnalog;
            }
            else
            {
              // Running average over AVGcycleCounter cycles. Example: counter 4, previous average
              // 8, current 20 gives (3 * 8 + 20) / 4 = 11. A counter of 1 shows the current
              // position directly.
              this.AnalogValue = (((AVGcycleCounter - 1) * this.Previous_Echo_AVG) + this.CurrentPosTargetAnalog) / AVGcycleCounter;
              this.Previous_Echo_AVG = this.AnalogValue;
              this.PreviousPosTargetAnalog = this.CurrentPosTargetAnalog;
            }
          }
          else
          {
            this.AnalogValue = (((AVGcycleCounter - 1) * this.Previous_Echo_AVG) + this.CurrentPosTargetAnalog) / AVGcycleCounter;
            this.Previous_Echo_AVG = this.AnalogValue;
            this.PreviousPosTargetAnalog = this.CurrentPosTargetAnalog;
          }
        }
        else if (this.averageCycleTime.IsEnabled)
        {
          this.averageCycleTime.Stop();
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Average update.
    /// </summary>
    private void AverageUpdate()
    {
      // Only sensors with an analog first output drive the gauge. Discrete-only types keep the
      // timer stopped.
      if (this.SensorOutputType == OutputType.Analog || this.SensorOutputType == OutputType.AnalogAndDiscrete)
      {
        // Seeds the running average with the value shown now, so smoothing starts from the gauge's
        // current position and does not jump.
        this.Previous_Echo_AVG = this.AnalogValue;
        if (this.averageCycleTime.IsEnabled)
        {
          this.averageCycleTime.Stop();
        }

        // Parameter 68 is read as the tick interval in milliseconds. The timer is restarted so a
        // changed interval takes effect.
        this.averageCycleTime.Interval = new TimeSpan(0, 0, 0, 0, int.Parse(this.ParameterService.ReadParameter(ParameterId.CycleDetectionTime)));
        this.averageCycleTime.Start();
      }
      else
      {
        this.averageCycleTime.Stop();
      }
    }
  }
}
