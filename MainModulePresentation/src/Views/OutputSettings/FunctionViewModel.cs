/*
 * Keeps a sensor's output-function settings in step with the parameter service for a bound view.
 * Three service events drive it: sensor selection rebuilds every output property from the sensor's
 * output type, parameter changes refresh one output's value or its mode flags, and language
 * changes refresh the translated output names. The two function-value setters write the chosen
 * value back through the parameter service, so handlers seed the backing field first when they
 * only mean to display a value they just read. ManageSensorMode and ManageSensorMode2 derive the
 * translation, enable and hidden-row flags from the sensor's detection modes.
 */
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cinch;
using System.ComponentModel;
using ALVATRO.ToolPattern.Logging;
using System.Windows.Threading;

namespace MainModulePresentation.Views.OutputSettings
{
  [CLSCompliant(false)]
  public class FunctionViewModel : ViewModelBase
  {
    #region Properties

    public IParameterService ParameterService { get; private set; }
    public IProjectService ProjectService { get; private set; }
    public IUserSettingService UserSettingService { get; private set; }

    /// <summary>
    /// Parameter addresses of the two output-function parameters, copied from ParameterId so they
    /// can be compared against incoming ParameterEventArgs addresses and used for reads and writes.
    /// </summary>
    public Int32 TypeOfOutput1 { get; private set; }
    public Int32 TypeOfOutput2 { get; private set; }

    #endregion

    #region Constructor

    public FunctionViewModel(IProjectService projectService, IParameterService paramService, IUserSettingService userSettingService, IMessageBoxService msgBoxService, ILogService logService)
      : base(msgBoxService, logService)
    {
      ParameterService = paramService;
      ProjectService = projectService;
      UserSettingService = userSettingService;

      TypeOfOutput1 = ParameterId.TypeOfOutput1;
      TypeOfOutput2 = ParameterId.TypeOfOutput2;

      // Subscribes with instance handlers, so the services keep this view model reachable for as
      // long as they live.
      projectService.SensorSelected += OnProjectServiceSensorSelected;
      paramService.ParameterChanged += OnParamServiceParameterChanged;
      userSettingService.ApplicationLanguageChanged += OnUserSettingApplicationLanguageChanged;

      // The command can always run; its action resets the output functions to the parameter
      // defaults for the current sensor type.
      functionByDefault = new SimpleCommand<object, object>(x => CanExecuteFunctionByDefaultCommand, x => ExecuteFunctionByDefaultCommand());
    }

    #endregion

    #region Event Methods

    private void OnProjectServiceSensorSelected(object sender, SensorEventArgs e)
    {
      // The handler queues the work on the UI dispatcher, so bound properties change on the UI
      // thread whichever thread raised the event.
      UIDispatcherHelper.InvokeAsync(() =>
      {
        try
        {

          // A null sensor only clears CurrentSensorType; output names, values, lists and flags
          // keep their previous contents.
          if (e.Sensor != null)
          {
            CurrentSensorType = e.Sensor.TypeOfOutput;
            switch (CurrentSensorType)
            {
              case OutputType.Analog:
                IsTranslatedOutputFunction = true;
                CurrentOutput1Type = e.Sensor.Outputs.ElementAt(0).TranslatedName;
                // The backing field is set before the property so the setter sees an equal value
                // and returns early, which keeps the value just read from being written straight
                // back through WriteParameter. The explicit notify then updates the view instead.
                currentOutput1FunctionValue = (AnalogOutputFunctionValue)Int32.Parse(ParameterService.ReadParameter(TypeOfOutput1));
                CurrentOutput1FunctionValue = currentOutput1FunctionValue;
                NotifyPropertyChanged(currentOutput1FunctionValueEventArgs);

                // The selectable list holds every member of the enum as a boxed object, matching
                // the boxed enum stored in the current value.
                Output1Values = Enum.GetValues(typeof(AnalogOutputFunctionValue)).Cast<object>().ToList();
                IsHiddenRowOutput2 = true;
                break;

              case OutputType.Discrete:
                IsTranslatedOutputFunction = false;
                CurrentOutput1Type = e.Sensor.Outputs.ElementAt(0).TranslatedName;
                currentOutput1FunctionValue = (DiscreteOutputFunctionValue)Int32.Parse(ParameterService.ReadParameter(TypeOfOutput1));
                CurrentOutput1FunctionValue = currentOutput1FunctionValue;
                NotifyPropertyChanged(currentOutput1FunctionValueEventArgs);

                // Runs after the value is loaded and overrides the true/false just set, because a
                // discrete output's translation flag depends on the detection mode.
                ManageSensorMode();

                Output1Values = Enum.GetValues(typeof(DiscreteOutputFunctionValue)).Cast<object>().ToList();
                IsHiddenRowOutput2 = true;
                break;

              case OutputType.AnalogAndDiscrete:
                IsTranslatedOutputFunction = true;
                CurrentOutput1Type = e.Sensor.Outputs.ElementAt(0).TranslatedName;
                currentOutput1FunctionValue = (AnalogOutputFunctionValue)Int32.Parse(ParameterService.ReadParameter(TypeOfOutput1));
                CurrentOutput1FunctionValue = currentOutput1FunctionValue;
                NotifyPropertyChanged(currentOutput1FunctionValueEventArgs);

                Output1Values = Enum.GetValues(typeof(AnalogOutputFunctionValue)).Cast<object>().ToList();
                // The second output is always discrete here; ManageSensorMode2 below decides its
                // flags and whether its row is hidden, so IsHiddenRowOutput2 is not set directly
                // in this case.
                IsTranslatedOutput2Function = false;
                CurrentOutput2Type = e.Sensor.Outputs.ElementAt(1).TranslatedName;
                // Same seeding trick as for output 1: the field already holds the read value, so
                // the setter exits without writing it back.
                currentOutput2FunctionValue = (DiscreteOutputFunctionValue)Int32.Parse(ParameterService.ReadParameter(TypeOfOutput2));
                CurrentOutput2FunctionValue = currentOutput2FunctionValue;
                NotifyPropertyChanged(currentOutput2FunctionValueEventArgs);

                ManageSensorMode2();

                Output2Values = Enum.GetValues(typeof(DiscreteOutputFunctionValue)).Cast<object>().ToList();
                break;

              // ManageSensorMode and ManageSensorMode2 both run in this case, so output 2's
              // translation flag is first mirrored from output 1 (when in Complementary mode) and
              // then recomputed by ManageSensorMode2.
              case OutputType.DiscreteAndDiscrete:
                IsTranslatedOutputFunction = false;
                CurrentOutput1Type = e.Sensor.Outputs.ElementAt(0).TranslatedName;
                currentOutput1FunctionValue = (DiscreteOutputFunctionValue)Int32.Parse(ParameterService.ReadParameter(TypeOfOutput1));
                CurrentOutput1FunctionValue = currentOutput1FunctionValue;
                NotifyPropertyChanged(currentOutput1FunctionValueEventArgs);

                ManageSensorMode();

                Output1Values = Enum.GetValues(typeof(DiscreteOutputFunctionValue)).Cast<object>().ToList();
                IsTranslatedOutput2Function = false;
                CurrentOutput2Type = e.Sensor.Outputs.ElementAt(1).TranslatedName;
                currentOutput2FunctionValue = (DiscreteOutputFunctionValue)Int32.Parse(ParameterService.ReadParameter(TypeOfOutput2));
                CurrentOutput2FunctionValue = currentOutput2FunctionValue;
                NotifyPropertyChanged(currentOutput2FunctionValueEventArgs);

                ManageSensorMode2();

                Output2Values = Enum.GetValues(typeof(DiscreteOutputFunctionValue)).Cast<object>().ToList();
                break;
            }
          }
          else
          {
            CurrentSensorType = null;
          }
        }
        catch (Exception ex)
        {
          // Any failure in the block, for example Int32.Parse on a non-numeric parameter string or
          // ElementAt past the end of Outputs, is logged and handed to TreatException instead of
          // escaping the dispatcher callback.
          Logger.Error(2u, "FunctionView VM OnSensorSelected", null, ex);
          TreatException(ex);
        }
      });
    }

    private void OnParamServiceParameterChanged(object sender, ParameterEventArgs e)
    {
      // Marshalled to the UI thread like the sensor-selected handler; only the four addresses
      // tested below cause any work.
      UIDispatcherHelper.InvokeAsync(() =>
      {
        try
        {
          if (e.Parameter.Address == TypeOfOutput1)
          {
            // A null CurrentSensorType means no sensor has been loaded, so the change is ignored.
            if (CurrentSensorType != null)
            {
              //Read the value inside the sensor not the value coming from the event (the event value can contain the last value read from the sensor and not yet save)
              if (ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0) as AnalogOutput == null)
              {
                // Goes through the property setter, so when the read value differs from the cached
                // one it is stored, announced and written again through WriteParameter; when equal
                // nothing happens. The enum type follows the output class, and a cached value of
                // the other enum type never compares equal.
                CurrentOutput1FunctionValue = (DiscreteOutputFunctionValue)Int32.Parse(ParameterService.ReadParameter(TypeOfOutput1));
              }
              else
              {
                CurrentOutput1FunctionValue = (AnalogOutputFunctionValue)Int32.Parse(ParameterService.ReadParameter(TypeOfOutput1));
              }
            }
          }
          else if (e.Parameter.Address == TypeOfOutput2)
          {
            if (CurrentSensorType != null)
            {
              //Read the value inside the sensor not the value coming from the event (the event value can contain the last value read from the sensor and not yet save)
              if (ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(1) as AnalogOutput == null)
              {
                CurrentOutput2FunctionValue = (DiscreteOutputFunctionValue)Int32.Parse(ParameterService.ReadParameter(TypeOfOutput2));
              }
              else
              {
                CurrentOutput2FunctionValue = (AnalogOutputFunctionValue)Int32.Parse(ParameterService.ReadParameter(TypeOfOutput2));
              }
            }
          }
          else if (e.Parameter.Address == ParameterId.SensorMode)
          {
            // Detection-mode changes only refresh the translation, enable and hidden-row flags;
            // the stored function values are not reread.
            ManageSensorMode();
          }
          else if (e.Parameter.Address == ParameterId.SensorMode2)
          {
            ManageSensorMode2();
          }
        }
        catch (Exception ex)
        {
          Logger.Error(2u, "FunctionView VM parameter changed", null, ex);
          TreatException(ex);
        }
      });
    }

    private void OnUserSettingApplicationLanguageChanged(object sender, ApplicationLanguageArgs e)
    {
      // Not dispatched: the culture is changed on whatever thread raised the event, and the names
      // below are read from the sensor under that culture.
      Thread.CurrentThread.CurrentCulture = UserSettingService.CultureALVATRO;
      Thread.CurrentThread.CurrentUICulture = UserSettingService.CultureALVATRO;
      if (ProjectService.HasCurrentSensor)
      {
        CurrentOutput1Type = ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0).TranslatedName;
        // Output 2's name is refreshed only for sensors with two outputs, leaving
        // CurrentOutput2Type untouched otherwise.
        if (ProjectService.CurrentProject.CurrentSensor.HasDualOutput)
        {
          CurrentOutput2Type = ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(1).TranslatedName;
        }
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Sets the output 1 translation flag: an analog first output is always translated, a discrete
    /// one only in Reflex mode. On a dual-output sensor in Complementary mode the second output
    /// copies that flag; in other modes output 2's flag is left alone.
    /// </summary>
    private void ManageSensorMode()
    {
      if (ProjectService.CurrentProject.CurrentSensor.Outputs[0] as AnalogOutput != null)
      {
        IsTranslatedOutputFunction = true;
      }
      else
      {
        IsTranslatedOutputFunction = ParameterService.GetCurrentSensorMode() == SensorDetectionMode.Reflex;
      }
      if (ProjectService.CurrentProject.CurrentSensor.HasDualOutput)
      {
        if (ParameterService.GetCurrentSensorMode2() == SensorDetectionMode2.Complementary)
        {
          IsTranslatedOutput2Function = IsTranslatedOutputFunction;
        }
      }
    }

    /// <summary>
    /// Requires a second output; Outputs[1] throws on a single-output sensor.
    /// </summary>
    private void ManageSensorMode2()
    {
      if (ProjectService.CurrentProject.CurrentSensor.Outputs[1] as AnalogOutput != null)
      {
        IsTranslatedOutput2Function = true;
      }
      else
      {
        // A discrete second output is translated in Proxi mode, or in Complementary mode when the
        // first mode is Reflex. For example Complementary with Reflex gives true, Complementary
        // with any other first mode gives false.
        IsTranslatedOutput2Function = ((ParameterService.GetCurrentSensorMode2() == SensorDetectionMode2.Complementary) && (ParameterService.GetCurrentSensorMode() == SensorDetectionMode.Reflex))
                                                      || (ParameterService.GetCurrentSensorMode2() == SensorDetectionMode2.Proxi);
      }
      // Complementary mode both disables and hides the second output's function row; every other
      // mode enables it and shows it.
      IsFunctionOutput2Enable = !(ParameterService.GetCurrentSensorMode2() == SensorDetectionMode2.Complementary);
      IsHiddenRowOutput2 = ParameterService.GetCurrentSensorMode2() == SensorDetectionMode2.Complementary;
    }

    #endregion

    #region Binding properties

    /// <summary>
    /// The event args are built once per class from the property expression and shared by all
    /// instances, so notifications carry the property name without string literals.
    /// </summary>
    private static readonly PropertyChangedEventArgs currentSensorTypeEventArgs = ObservableHelper.CreateArgs<FunctionViewModel>(x => x.CurrentSensorType);
    private OutputType? currentSensorType;
    public OutputType? CurrentSensorType
    {
      get
      {
        return currentSensorType;
      }
      set
      {
        if (currentSensorType == value)
        {
          return;
        }

        currentSensorType = value;
        NotifyPropertyChanged(currentSensorTypeEventArgs);
      }
    }

    private static readonly PropertyChangedEventArgs outputNumberEventArgs = ObservableHelper.CreateArgs<FunctionViewModel>(x => x.OutputNumber);
    private String outputNumber;
    public String OutputNumber
    {
      get
      {
        return outputNumber;
      }
      set
      {
        if (outputNumber == value)
        {
          return;
        }

        outputNumber = value;
        NotifyPropertyChanged(outputNumberEventArgs);
      }
    }

    private static readonly PropertyChangedEventArgs output1ValuesTypeEventArgs = ObservableHelper.CreateArgs<FunctionViewModel>(x => x.Output1Values);
    private List<object> output1Values;
    public List<object> Output1Values
    {
      get
      {
        return output1Values;
      }
      set
      {
        if (output1Values == value)
        {
          return;
        }

        output1Values = value;
        NotifyPropertyChanged(output1ValuesTypeEventArgs);
      }
    }

    private static readonly PropertyChangedEventArgs output2ValuesTypeEventArgs = ObservableHelper.CreateArgs<FunctionViewModel>(x => x.Output2Values);
    private List<object> output2Values;
    public List<object> Output2Values
    {
      get
      {
        return output2Values;
      }
      set
      {
        if (output2Values == value)
        {
          return;
        }

        output2Values = value;
        NotifyPropertyChanged(output2ValuesTypeEventArgs);
      }
    }

    /// <summary>
    /// The value is a boxed enum of either AnalogOutputFunctionValue or
    /// DiscreteOutputFunctionValue, depending on the output's class.
    /// </summary>
    private static readonly PropertyChangedEventArgs currentOutput1FunctionValueEventArgs = ObservableHelper.CreateArgs<FunctionViewModel>(x => x.CurrentOutput1FunctionValue);
    private object currentOutput1FunctionValue;
    public object CurrentOutput1FunctionValue
    {
      get
      {
        return currentOutput1FunctionValue;
      }
      set
      {
        // A null field never matches, so the first assignment always stores, notifies and writes.
        // Equals on boxed enums needs the same enum type and number to match.
        if (currentOutput1FunctionValue != null && currentOutput1FunctionValue.Equals(value))
        {
          return;
        }

        currentOutput1FunctionValue = value;
        NotifyPropertyChanged(currentOutput1FunctionValueEventArgs);
        // Unboxing to int requires a non-null boxed enum with an Int32 underlying type, or a boxed
        // int; the parameter is written as its decimal text, so a value of 3 is sent as "3".
        ParameterService.WriteParameter(TypeOfOutput1, ((int)value).ToString());
      }
    }

    private static readonly PropertyChangedEventArgs currentOutput2FunctionValueEventArgs = ObservableHelper.CreateArgs<FunctionViewModel>(x => x.CurrentOutput2FunctionValue);
    private object currentOutput2FunctionValue;
    public object CurrentOutput2FunctionValue
    {
      get
      {
        return currentOutput2FunctionValue;
      }
      set
      {
        if (currentOutput2FunctionValue != null && currentOutput2FunctionValue.Equals(value))
        {
          return;
        }

        currentOutput2FunctionValue = value;
        NotifyPropertyChanged(currentOutput2FunctionValueEventArgs);
        // Same rule as output 1: every accepted change is written to the second output's parameter
        // immediately.
        ParameterService.WriteParameter(TypeOfOutput2, ((int)value).ToString());
      }
    }

    private static readonly PropertyChangedEventArgs isHiddenRowOutput2EventArgs = ObservableHelper.CreateArgs<FunctionViewModel>(x => x.IsHiddenRowOutput2);
    private bool isHiddenRowOutput2 = false;
    public bool IsHiddenRowOutput2
    {
      get
      {
        return isHiddenRowOutput2;
      }
      set
      {
        // No equality check here, so every assignment raises a notification even when the value is
        // unchanged.
        isHiddenRowOutput2 = value;
        NotifyPropertyChanged(isHiddenRowOutput2EventArgs);
      }
    }

    private static readonly PropertyChangedEventArgs isFunctionOutput2EnableEventArgs = ObservableHelper.CreateArgs<FunctionViewModel>(x => x.IsFunctionOutput2Enable);
    private bool isFunctionOutput2Enable = false;
    public bool IsFunctionOutput2Enable
    {
      get
      {
        return isFunctionOutput2Enable;
      }
      set
      {
        if (isFunctionOutput2Enable == value)
        {
          return;
        }

        isFunctionOutput2Enable = value;
        NotifyPropertyChanged(isFunctionOutput2EnableEventArgs);
      }
    }

    private static readonly PropertyChangedEventArgs isTranslatedOutputFunctionEventArgs = ObservableHelper.CreateArgs<FunctionViewModel>(x => x.IsTranslatedOutputFunction);
    private bool isTranslatedOutputFunction = false;
    public bool IsTranslatedOutputFunction
    {
      get
      {
        return isTranslatedOutputFunction;
      }
      set
      {
        if (isTranslatedOutputFunction == value)
        {
          return;
        }

        isTranslatedOutputFunction = value;
        NotifyPropertyChanged(isTranslatedOutputFunctionEventArgs);
      }
    }

    private static readonly PropertyChangedEventArgs isTranslatedOutput2FunctionEventArgs = ObservableHelper.CreateArgs<FunctionViewModel>(x => x.IsTranslatedOutput2Function);
    private bool isTranslatedOutput2Function = false;
    public bool IsTranslatedOutput2Function
    {
      get
      {
        return isTranslatedOutput2Function;
      }
      set
      {
        if (isTranslatedOutput2Function == value)
        {
          return;
        }

        isTranslatedOutput2Function = value;
        NotifyPropertyChanged(isTranslatedOutput2FunctionEventArgs);
      }
    }

    private static readonly PropertyChangedEventArgs currentDiscreteOutputTypeEventArgs = ObservableHelper.CreateArgs<FunctionViewModel>(x => x.CurrentDiscreteOutputType);
    private string currentDiscreteOutputType = string.Empty;
    public string CurrentDiscreteOutputType
    {
      get
      {
        return currentDiscreteOutputType;
      }
      set
      {
        if (currentDiscreteOutputType == value)
        {
          return;
        }

        currentDiscreteOutputType = value;
        NotifyPropertyChanged(currentDiscreteOutputTypeEventArgs);
      }
    }

    private static readonly PropertyChangedEventArgs currentOutput1TypeEventArgs = ObservableHelper.CreateArgs<FunctionViewModel>(x => x.CurrentOutput1Type);
    private string currentOutput1Type = string.Empty;
    public string CurrentOutput1Type
    {
      get
      {
        return currentOutput1Type;
      }
      set
      {
        if (currentOutput1Type == value)
        {
          return;
        }

        currentOutput1Type = value;
        NotifyPropertyChanged(currentOutput1TypeEventArgs);
      }
    }

    private static readonly PropertyChangedEventArgs currentOutput2TypeEventArgs = ObservableHelper.CreateArgs<FunctionViewModel>(x => x.CurrentOutput2Type);
    private string currentOutput2Type = string.Empty;
    public string CurrentOutput2Type
    {
      get
      {
        return currentOutput2Type;
      }
      set
      {
        if (currentOutput2Type == value)
        {
          return;
        }

        currentOutput2Type = value;
        NotifyPropertyChanged(currentOutput2TypeEventArgs);
      }
    }

    /// <summary>
    /// Created once in the constructor and exposed read-only for binding.
    /// </summary>
    private SimpleCommand<object, object> functionByDefault;
    public SimpleCommand<Object, Object> FunctionByDefault { get { return functionByDefault; } }

    private bool CanExecuteFunctionByDefaultCommand
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Each assignment goes through the setters, so a default that differs from the current value
    /// is written to the parameter; one that matches writes nothing. When CurrentSensorType is null
    /// no case matches and nothing changes.
    /// </summary>
    private void ExecuteFunctionByDefaultCommand()
    {
      switch (CurrentSensorType)
      {
        case OutputType.Analog:
          CurrentOutput1FunctionValue = (AnalogOutputFunctionValue)Int32.Parse(ParameterService.ReadParameterDefaultValue(TypeOfOutput1));
          break;

        case OutputType.Discrete:
          CurrentOutput1FunctionValue = (DiscreteOutputFunctionValue)Int32.Parse(ParameterService.ReadParameterDefaultValue(TypeOfOutput1));
          break;

        case OutputType.AnalogAndDiscrete:
          CurrentOutput1FunctionValue = (AnalogOutputFunctionValue)Int32.Parse(ParameterService.ReadParameterDefaultValue(TypeOfOutput1));

          // Only sensors with two outputs reset the second output; single-output types leave it as
          // it is.
          CurrentOutput2FunctionValue = (DiscreteOutputFunctionValue)Int32.Parse(ParameterService.ReadParameterDefaultValue(TypeOfOutput2));
          break;

        case OutputType.DiscreteAndDiscrete:
          CurrentOutput1FunctionValue = (DiscreteOutputFunctionValue)Int32.Parse(ParameterService.ReadParameterDefaultValue(TypeOfOutput1));

          CurrentOutput2FunctionValue = (DiscreteOutputFunctionValue)Int32.Parse(ParameterService.ReadParameterDefaultValue(TypeOfOutput2));
          break;
      }
    }

    #endregion
  }
}
