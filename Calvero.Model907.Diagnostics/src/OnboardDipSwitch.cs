/*
 * Holds the name and on/off state of one onboard DIP switch for data binding, and raises
 * PropertyChanged only when SwOn or SwitchStatus actually changes.
 */
using System;
using System.ComponentModel;

namespace Calvero.Model907.Diagnostics.Models {
  public class OnboardDipSwitch : INotifyPropertyChanged {
    /// <summary>
    /// ON is 0, so a new instance's SwitchStatus defaults to ON rather than Unknown until it is
    /// set.
    /// </summary>
    public enum DipSwitchStatus {
      [Description("ON")]
      ON = 0,
      [Description("OFF")]
      OFF = 1,
      [Description("Unknown")]
      Unknown = 2
    }

    bool _swOn;
    DipSwitchStatus _switchStatus;

    [DisplayName("Switch Name")]
    public string SwitchName { get; private set; }

    [DisplayName("Switch On")]
    public bool SwOn {
      get { return _swOn; }
      set {
        if (value != _swOn) {
          _swOn = value;
          OnPropertyChanged("SwOn");
        }
      }
    }

    public DipSwitchStatus SwitchStatus {
      get { return _switchStatus; }
      set {
        if (value != _switchStatus) {
          _switchStatus = value;
          OnPropertyChanged("SwitchStatus");
        }
      }
    }

    public OnboardDipSwitch(string switchName) {
      SwitchName = switchName;
    }

    public override string ToString() {
      // Reads SwOn only and ignores SwitchStatus; a switch named SW1 with SwOn true prints "SW1 -
      // [On Active]".
      return SwitchName + " - [On " + (SwOn ? "Active" : "Inactive") + "]";
    }

    #region INotifyPropertyChanged

    /// <summary>
    /// Keeps subscribers out of serialization of the event's backing delegate field.
    /// </summary>
    [field: NonSerialized]
    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName) {
      if (PropertyChanged != null) {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    #endregion
  }
}
