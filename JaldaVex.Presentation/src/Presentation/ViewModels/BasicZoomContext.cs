#region Namespaces

using System;
using System.Collections.Generic;
using System.ComponentModel;

using JaldaVex.Business.Interfaces;

#endregion

namespace JaldaVex.Presentation.ViewModels
{
  /// <summary>
  /// event args for SupportZoom event
  /// </summary>
  public class SupportZoomEventArgs : EventArgs
  {
    public static readonly string SupportZoom = "SupportZoom";

    /// <summary>
    /// the Zoom context - if we can create one and want to share, or to store shared values,
    /// we create the context and assign it here.
    /// </summary>
    public IZoomContext ZoomContext { get; set; }

    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="zoomContext">the zoom context</param>
    public SupportZoomEventArgs(IZoomContext zoomContext)
    {
      ZoomContext = zoomContext;
    }
  }

  /// <summary>
  /// API between ViewModels and host application for sharing ZoomContext(s).
  /// </summary>
  public interface IZoomAware
  {
    /// <summary>
    /// Getter for the context object
    /// </summary>
    IZoomContext ZoomContext { get; }

  }

  /// <summary>
  /// Interface for a zoom context object.  Instances of this object provide the scale for doing
  /// zooms in the host rendering application.
  /// </summary>
  public interface IZoomContext
  {
    /// <summary>
    /// The current Zoom value
    /// </summary>
    int ZoomValue { get; set; }

    /// <summary>
    /// another view changed the ZoomValue
    /// </summary>
    event EventHandler ZoomChanged;

    /// <summary>
    /// Get the zoom minimum - Does not change
    /// </summary>
    int Minimum { get; }

    /// <summary>
    /// Get the zoom maximum - Does not change
    /// </summary>
    int Maximum { get; }

    /// <summary>
    /// Get the zoom neutral -- Does not change
    /// </summary>
    int Neutral { get; }

    /// <summary>
    /// Get the Increment -- Does not change
    /// </summary>
    int Increment { get; }

    /// <summary>
    /// List of predefined values
    /// </summary>
    IEnumerable<Dictionary<String, int>> PredefinedValues { get; set; }

    /// <summary>
    /// move to next higher value
    /// </summary>
    void ZoomIn();

    /// <summary>
    /// move to next lower value
    /// </summary>
    void ZoomOut();
  }

  /// <summary>
  /// Default implementation of IZoomContext as it is the most common implementation.
  /// </summary>
  public class BasicZoomContext : IZoomContext, INotifyPropertyChanged
  {
    /// <summary>
    /// Zoom maps piecewise linearly onto a slider of 0..1000: Minimum..Neutral fills 0..500 and
    /// Neutral..Maximum fills 500..1000. Examples below use min 0, max 400, neutral 100, small 25,
    /// large 100.
    /// </summary>
    private int _zoomValue;
    private double _sliderValue;

    readonly int _minimum;
    readonly int _maximum;
    readonly int _neutral;

    readonly int _largeIncrement;
    private readonly int _numberStops;
    readonly double[] _stops;

    readonly double _sliderMin;
    readonly double _sliderMax;
    readonly double _sliderMiddle;

    readonly double _sliderLargeChange;
    readonly double _sliderSmallChange;
    readonly double _sliderSmallChangeHigh;
    readonly double _sliderSmallChangeLow;

    IEnumerable<Dictionary<String, int>> _predefinedValues = null;

    /// <summary>
    /// maintained for WPF / Silverlight
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Get the zoom minimum value
    /// </summary>
    public int Minimum
    {
      get { return _minimum; }
    }

    /// <summary>
    /// Get the zoom maximum value
    /// </summary>
    public int Maximum
    {
      get { return _maximum; }
    }

    /// <summary>
    /// Get the zoom neutral value
    /// </summary>
    public int Neutral
    {
      get { return _neutral; }
    }

    /// <summary>
    /// Increment increment value is constant
    /// </summary>
    public int Increment
    {
      get { return _largeIncrement; }
    }

    /// <summary>
    /// WPF convenience property
    /// </summary>
    public double SliderLargeChange
    {
      get { return _sliderLargeChange; }
    }

    /// <summary>
    /// WPF convenience property
    /// </summary>
    public double SliderSmallChange
    {
      get { return _sliderSmallChange; }
    }

    /// <summary>
    /// the current zoomValue. Update this and UI will redraw to show the new zoom level.
    /// 
    /// While the value returned will always be the most recent value set, this is stripped to be
    /// the increment caused by zoom stops; so if on WPF, the slider value may never arrive at the 
    /// precise value set here.
    /// </summary>
    public int ZoomValue
    {
      get
      {
        return _zoomValue;
      }
      set
      {
        // Out-of-range values are clamped, and an unchanged result raises nothing. The slider
        // follows, e.g. zoom 250 gives slider 750.
        int temp = CoerceZoomValue(value);
        if (_zoomValue != temp)
        {
          _zoomValue = temp;
          FirePropertyChanged(JaldaVexConstants.Property.ZoomValue);
          _sliderValue = SliderFromZoom(temp);
          FirePropertyChanged(JaldaVexConstants.Property.SliderValue);
          FireZoomChanged();
        }
      }
    }

    /// <summary>
    /// WPF slider value - the current slider position along the zoom range
    /// </summary>
    public double SliderValue
    {
      get
      {
        return _sliderValue;
      }
      set
      {
        // Values within 1e-7 of the current position are ignored and raise no notifications.
        if (Math.Abs(_sliderValue - value) > 0.0000001)   // not EXACTLY the same value
        {
          // Step sizes are measured after clamping: from 900 a large step up is seen as a move of
          // 100 and applied as is.
          value = CoerceSliderValue(value);

          // This comparison and the one two lines below this work around one of the idiosyncracies of the WPF Slider 
          // control; LargeChange will change its value, rather than the current value of the control if used @ 
          // stops in the control's range.  If we move it before this first comparison when the increases are being 
          // applied, these comparisons won't know what difference there is between how the value was obtained.
          if (Math.Abs((value - _sliderValue) - _sliderLargeChange) < 0.01)  // LargeChange values can be off by a little.
          {
            // A LargeChange up snaps to the next stop, which is uneven in slider units: from 500
            // (zoom 100, stop 1) it goes to stop 2 at 666.67, not 750. Past the last stop it stays.
            var delta = ((ZoomFromSlider(_sliderValue) - _minimum) / _largeIncrement);
            if (delta + 1 < _stops.Length)
            {
              _sliderValue = _stops[delta + 1];
            }
          }
          else if (Math.Abs((_sliderValue - value) - _sliderLargeChange) < 0.01)
          {
            // A LargeChange down snaps to the stop at or below the current zoom, or to the one
            // before when already on it; below stop 1 the position stays. E.g. 700 (zoom 220) goes
            // to 666.67.
            var delta = ((ZoomFromSlider(_sliderValue) - _minimum) / _largeIncrement);
            if (delta != 0)
            {
              if (_stops[delta] < _sliderValue)
              {
                _sliderValue = _stops[delta];
              }
              else
              {
                _sliderValue = _stops[delta - 1];
              }
            }
          }
          else if (Math.Abs((value - _sliderValue) - _sliderSmallChange) < 0.01)
          {
            // These comparisons and the ones that directly follow smooth the movement of the 
            // zoom slider on WPF by using the distance between small increments on each side of the 
            // midpoint.
            if (_sliderValue >= _sliderMiddle)
            {
              // Small steps differ per side so each moves one small increment of zoom:
              // 500/(300/25) = 41.67 above the middle, 500/(100/25) = 125 below.
              _sliderValue += _sliderSmallChangeHigh;
            }
            else
            {
              _sliderValue += _sliderSmallChangeLow;
            }
          }
          else if (Math.Abs((_sliderValue - value) - _sliderSmallChange) < 0.01)
          {
            // At exactly the middle an up step uses the high size and a down step the low size, so
            // both move 25 from Neutral.
            if (_sliderValue > _sliderMiddle)
            {
              _sliderValue -= _sliderSmallChangeHigh;
            }
            else
            {
              _sliderValue -= _sliderSmallChangeLow;
            }
          }
          else
          {
            _sliderValue = value;
          }
          // A small step near either end can overshoot the slider range, so it is clamped again.
          _sliderValue = CoerceSliderValue(_sliderValue);
          FirePropertyChanged(JaldaVexConstants.Property.SliderValue);
          // Zoom is derived from the final slider position and stored directly, bypassing the
          // ZoomValue setter and its clamp.
          _zoomValue = ZoomFromSlider(_sliderValue);
          FirePropertyChanged(JaldaVexConstants.Property.ZoomValue);
          FireZoomChanged();
        }
      }
    }

    /// <summary>
    /// The predefined zoom values.
    /// </summary>
    public IEnumerable<Dictionary<String, int>> PredefinedValues
    {
      get
      {
        return _predefinedValues;
      }

      set
      {
        if (_predefinedValues != value)
        {
          _predefinedValues = value;
          FirePropertyChanged(JaldaVexConstants.Property.PredefinedValues);
        }
      }
    }

    private void FirePropertyChanged(string propertyName)
    {
      var handle = PropertyChanged;
      if (handle != null)
      {
        handle(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// Clients may subscribe to this event to be notified when the zoom value changes.
    /// 
    /// This informs clients who don't want to access the zoom value to know that it has.
    /// </summary>
    public event EventHandler ZoomChanged;

    private void FireZoomChanged()
    {
      // Also re-raises PropertyChanged for ZoomValue and SliderValue, so each setter notifies both
      // properties twice.
      if (ZoomChanged != null)
      {
        ZoomChanged(this, EventArgs.Empty);
      }
      FirePropertyChanged(JaldaVexConstants.Property.ZoomValue);
      FirePropertyChanged(JaldaVexConstants.Property.SliderValue);
    }

    private int CoerceZoomValue(int value)
    {
      if (value < _minimum) return _minimum;
      if (value > _maximum) return _maximum;

      return value;
    }

    private double CoerceSliderValue(double value)
    {
      if (value < _sliderMin) return _sliderMin;
      if (value > _sliderMax) return _sliderMax;

      return value;
    }

    private int ZoomFromSlider(double slider)
    {
      int zoomValue;
      if (slider < _sliderMiddle)
      {
        // Convert.ToInt32 rounds to nearest, ties to even. Slider 250 gives 0 + 250*(100/500) =
        // 50; slider 750 gives 100 + 250*(300/500) = 250.
        zoomValue = Convert.ToInt32(_minimum + (slider * ((_neutral - _minimum) / _sliderMiddle)));
      }
      else
      {
        zoomValue = Convert.ToInt32(_neutral + ((slider - _sliderMiddle) * ((_maximum - _neutral) / _sliderMiddle)));
      }

      return zoomValue;
    }

    private double SliderFromZoom(int zoom)
    {
      if (zoom < _neutral)
      {
        return (((double)(zoom - _minimum)) * _sliderMiddle) / (_neutral - _minimum);
      }
      else
      {
        return (_sliderMiddle + ((((double)zoom) - _neutral) * _sliderMiddle) / (_maximum - _neutral));
      }
    }

    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="minimum">the zoom minimum</param>
    /// <param name="maximum">the zoom maximum</param>
    /// <param name="neutral">the value representing content at no zoom</param>
    /// <param name="smallIncrement">a small view scale increment, such as 25%</param>
    /// <param name="largeIncrement">a large scale increment, such as 100%</param>
    public BasicZoomContext(int minimum, int maximum, int neutral, int smallIncrement, int largeIncrement)
    {
      _minimum = minimum;
      _maximum = maximum;
      _largeIncrement = largeIncrement;
      _neutral = neutral;
      _sliderMin = 0;
      _sliderMax = 1000;
      // Slider bounds and the middle must be set before the conversions below run. Starting at the
      // middle makes zoom start at Neutral.
      _sliderMiddle = (_sliderMin + _sliderMax) / 2;
      _sliderValue = _sliderMiddle;
      _zoomValue = ZoomFromSlider(_sliderValue);

      // Integer division: 400/100 gives 4 stops and 5 entries, zoom 0..400 at slider 0, 500,
      // 666.67, 833.33, 1000. A zero largeIncrement throws DivideByZeroException.
      _numberStops = (maximum - minimum) / largeIncrement;
      _stops = new double[_numberStops + 1];
      for (int i = 0; i <= _numberStops; i++)
      {
        _stops[i] = SliderFromZoom(minimum + (i * largeIncrement));
      }

      // LargeChange is even in slider units, 1000/4 = 250, while the stops are not; SliderValue
      // snaps large steps onto them. SmallChange is a tenth, 25.
      _sliderLargeChange = (_sliderMax - _sliderMin) / _numberStops;
      _sliderSmallChange = _sliderLargeChange / 10;

      _sliderSmallChangeHigh = (_sliderMax - _sliderMiddle) / ((maximum - neutral) / smallIncrement);
      _sliderSmallChangeLow = (_sliderMiddle - _sliderMin) / ((neutral - minimum) / smallIncrement);
    }

    /// <summary>
    /// move up in zoom
    /// </summary>
    public void ZoomIn()
    {
      if (_zoomValue < _maximum)
      {
        // Goes to the next multiple of largeIncrement counted from zero, not from Minimum: 150
        // goes to 200, 200 to 300. The setter clamps to Maximum.
        ZoomValue = (((_zoomValue + _largeIncrement) / _largeIncrement) * _largeIncrement);
      }
    }

    /// <summary>
    /// move down in zoom
    /// </summary>
    public void ZoomOut()
    {
      if (_zoomValue > _minimum)
      {
        // Goes to the largest multiple strictly below: 200 and 150 both go to 100. The setter
        // clamps to Minimum.
        ZoomValue = (((_zoomValue - 1) / _largeIncrement) * _largeIncrement);
      }
    }
  }
}
