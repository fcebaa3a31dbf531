/*
 * Presents a DiagCardOnboard to the view by passing its values through, deriving two feature flags
 * from its firmware and system configuration strings, and offering commands that open editor
 * panels and write network, system, LED and fiber optic switch settings to the card. Every command
 * is created on first read and then cached. Network edits follow a fixed path. The edit command
 * builds a fresh DiagCardNetConfigViewModel from the model. The save command pushes the editor's
 * text through its bindings. SaveNetworkConfig re-checks each entry through the indexer, copies
 * the parsed addresses into the model, writes them on a pool thread and raises NetworkConfigSaved.
 * The network and system writes run off the UI thread, while the LED and switch writes run on the
 * thread that invokes the command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmFoundation.Wpf;
using Calvero.Model907.Diagnostics.Models;
using Calvero.Model907.Diagnostics.UI.WPF.Common.Properties;
using Calvero.Utilities;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Calvero.Model907.Diagnostics.UI.WPF.Common.ViewModels
{
  public class DiagCardOnboardViewModel : ObservableObject
  {
    #region Private Members

    private DiagCardOnboard _diagCardOnboard;
    private Dictionary<byte, string> _i2cDeviceAddresses;

    private DiagCardLedConfigsViewModel _diagCardLedConfigsViewModel;
    private DiagCardNetConfigViewModel _netConfig;
    /// <summary>
    /// These names must match the property names that DiagCardNetConfigViewModel's indexer
    /// recognises. Querying each one also fills the New* addresses that SaveNetworkConfig reads
    /// right afterwards.
    /// </summary>
    private static readonly string[] NetworkConfigFields = { "IP", "SubnetMask", "Gateway", "PrimaryDns", "SecondaryDns" };

    private bool _isNetworkConfigEditorVisible;
    private bool _isSystemConfigEditorVisible;
    private bool _isLedConfigEditorVisible;
    private RelayCommand _editNetworkConfigCommand;
    private RelayCommand _cancelNetworkConfigEditsCommand;
    private RelayCommand<object> _saveNetworkConfigCommand;
    private RelayCommand _editSystemConfigCommand;
    private RelayCommand _cancelSystemConfigEditsCommand;
    private RelayCommand<object> _writeSystemConfigCommand;
    private RelayCommand _editLedConfigsCommand;
    private RelayCommand _saveLedConfigsCommand;
    private RelayCommand _cancelLedConfigEditsCommand;
    private RelayCommand _autoFosConfigCommand;
    private RelayCommand _forceFosF1ConfigCommand;
    private RelayCommand _forceFosF2ConfigCommand;
    private RelayCommand _resetFosCountConfigCommand;

    /// <summary>
    /// Messages shown by all four switch commands when the card is absent or its switch is not in
    /// the required position.
    /// </summary>
    private string fosNotPresentText = "Fiber Optic Switch Card Not Present!";
    private string fosNotPresentCaption = "Information";
    private string fosSwitchNotAutoText = "The switch on the 907-FOS card must be in the 'Auto' position in order to perform this command";
    private string fosSwitchNotAutoCaption = "Invalid SW position";

    #endregion

    #region Construction

    public DiagCardOnboardViewModel(DiagCardOnboard diagCardOnboard, Dictionary<byte, string> i2cDeviceAddresses)
    {
      _diagCardOnboard = diagCardOnboard;

      // An empty property name tells bindings that every property changed, so any model change
      // also refreshes the computed IsFosSupported and IsSystemConfigSupported flags.
      _diagCardOnboard.PropertyChanged += (o, s) => RaisePropertyChanged(string.Empty);

      _i2cDeviceAddresses = i2cDeviceAddresses;
    }

    #endregion

    #region Public Properties

    public string FirmwareVersion
    {
      get { return _diagCardOnboard.FirmwareVersion; }
    }

    public bool IsFosSupported
    {
      get
      {
        byte systemConfig;
        bool hasFos;

        // SystemConfiguration is parsed as a decimal byte string. For example, "0" gives bit 0
        // clear and hasFos true, while "1" or a non-number gives false.
        if (byte.TryParse(_diagCardOnboard.SystemConfiguration, out systemConfig))
          hasFos = !systemConfig.BitIsSet(0);
        else
          hasFos = false;

        int fwVersion;
        // FirmwareVersion is parsed as a decimal string, so "26" equals 0x1A and "128" equals
        // 0x80. "26" or higher needs hasFos, "128" qualifies on its own, and non-numbers give
        // false.
        if (int.TryParse(_diagCardOnboard.FirmwareVersion, out fwVersion))
        {
          if (((fwVersion >= 0x1A) && hasFos) || (fwVersion == 0x80))
            return true;
          else
            return false;
        }
        else
          return false;
      }
    }

    public bool IsSystemConfigSupported
    {
      get
      {
        int fwVersion;
        if (int.TryParse(_diagCardOnboard.FirmwareVersion, out fwVersion))
        {
          // With the same decimal parsing, "30" gives true, while "25" and "128" give false.
          // Version 0x80 is thus the one version that has switch support without system config
          // support.
          if ((fwVersion >= 0x1A) && (fwVersion != 0x80))
            return true;
          else
            return false;
        }
        else
          return false;
      }
    }

    public string SerialNumber
    {
      get { return _diagCardOnboard.SerialNumber; }
    }

    public string DateCode
    {
      get { return _diagCardOnboard.DateCode; }
    }

    public string AssemblyNumber
    {
      get { return _diagCardOnboard.AssemblyNumber; }
    }

    public string PcbNumber
    {
      get { return _diagCardOnboard.PcbNumber; }
    }

    public string I2cSpeed
    {
      get { return _diagCardOnboard.I2cSpeed; }
    }

    public DiagCardAdcConfig AnalogReadings
    {
      get { return _diagCardOnboard.AnalogReadings; }
    }

    public DiagCardFosConfig FosReadings
    {
      get { return _diagCardOnboard.FosReadings; }
    }

    public DiagCardNetConfig NetworkConfig
    {
      get { return _diagCardOnboard.NetworkConfig; }
    }

    public DiagCardSystemConfig SystemConfig
    {
      get { return _diagCardOnboard.SystemConfig;  }
    }

    public DiagCardLedConfigsViewModel LedConfigs
    {
      get
      {
        // The wrapper is built once. The null check below only attaches the model's list if the
        // wrapper had none, so a later replacement of a non-null model list is not picked up here.
        if (_diagCardLedConfigsViewModel == null)
          _diagCardLedConfigsViewModel = new DiagCardLedConfigsViewModel(_diagCardOnboard.LedConfigs);

        //make sure that the model is up to date 
        if (_diagCardLedConfigsViewModel.LedConfigs == null && _diagCardOnboard.LedConfigs != null)
          _diagCardLedConfigsViewModel.LedConfigs = _diagCardOnboard.LedConfigs;

        return _diagCardLedConfigsViewModel;
      }
    }

    /// <summary>
    /// The network editor's entries, checked through IDataErrorInfo; made anew each time the
    /// editor opens.
    /// </summary>
    public DiagCardNetConfigViewModel NetConfig
    {
      get { return _netConfig; }
      private set
      {
        _netConfig = value;
        RaisePropertyChanged("NetConfig");
      }
    }

    public Dictionary<byte, string> I2CDeviceAddresses
    {
      get { return _i2cDeviceAddresses; }
    }

    public bool IsNetworkConfigEditorVisible
    {
      get { return _isNetworkConfigEditorVisible; }
      set
      {
        _isNetworkConfigEditorVisible = value;
        RaisePropertyChanged("IsNetworkConfigEditorVisible");
      }
    }

    public bool IsSystemConfigEditorVisible
    {
      get { return _isSystemConfigEditorVisible; }
      set
      {
        _isSystemConfigEditorVisible = value;
        RaisePropertyChanged("IsSystemConfigEditorVisible");
      }
    }

    public bool IsLedConfigEditorVisible
    {
      get { return _isLedConfigEditorVisible; }
      set
      {
        _isLedConfigEditorVisible = value;
        RaisePropertyChanged("IsLedConfigEditorVisible");
      }
    }

    public RelayCommand EditNetworkConfigCommand
    {
      get
      {
        if (_editNetworkConfigCommand == null)
        {
          _editNetworkConfigCommand = new RelayCommand(() =>
          {
            // A new view model for each edit session drops any unsaved text from an earlier
            // session, because its texts are reloaded from the current model.
            NetConfig = new DiagCardNetConfigViewModel(_diagCardOnboard.NetworkConfig);
            IsNetworkConfigEditorVisible = true;
          });
        }

        return _editNetworkConfigCommand;
      }
    }

    public RelayCommand CancelNetworkConfigEditsCommand
    {
      get
      {
        if (_cancelNetworkConfigEditsCommand == null)
        {
          _cancelNetworkConfigEditsCommand = new RelayCommand(() =>
          {
            // Cancelling only hides the panel. The model is untouched because edits live in
            // NetConfig's text until SaveNetworkConfig copies them.
            IsNetworkConfigEditorVisible = false;
          });
        }

        return _cancelNetworkConfigEditsCommand;
      }
    }

    public RelayCommand<object> SaveNetworkConfigCommand
    {
      get
      {
        if (_saveNetworkConfigCommand == null)
        {
          // The parameter is expected to be a List<object> of the editor's controls. Items that
          // are not TextBoxes are ignored, and a null parameter skips the binding checks; the
          // entries are still checked by SaveNetworkConfig.
          _saveNetworkConfigCommand = new RelayCommand<object>((p) =>
          {
            bool hasErrors = false;
            if (p != null)
            {
              foreach (var item in p as List<object>)
              {
                if (item is TextBox)
                {
                  var textBox = (item as TextBox);
                  var bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
                  // Check on view.
                  bindingExpression.UpdateSource();

                  // UpdateSource has just pushed the current text into the bound source, so
                  // ValidationError reflects that text rather than an earlier one. One failing box
                  // blocks the save, but the loop still updates every box.
                  if (bindingExpression.ValidationError != null)
                  {
                    hasErrors = true;
                  }
                }
              }
            }

            //make sure the fields were filled in appropriately 
            if (!hasErrors)
            {
              // The bool result is ignored here; a refused save simply leaves the editor open.
              SaveNetworkConfig();
            }
          });
        }

        return _saveNetworkConfigCommand;
      }
    }

    /// <summary>
    /// Copies the editor's entries into the card's network config and writes it. Refused, with
    /// nothing written, while an entry fails its IDataErrorInfo check.
    /// </summary>
    public bool SaveNetworkConfig()
    {
      // Any stops at the first entry whose indexer query returns a message. When all five pass,
      // every query has refreshed its New* address. For example, Gateway "10.0.0" returns false,
      // writes nothing and keeps the editor open.
      if (NetConfig == null || NetworkConfigFields.Any(field => NetConfig[field] != null))
        return false;

      var netConfig = _diagCardOnboard.NetworkConfig;
      netConfig.IP = NetConfig.NewIP;
      netConfig.SubnetMask = NetConfig.NewSubnetMask;
      netConfig.Gateway = NetConfig.NewGateway;
      netConfig.PrimaryDns = NetConfig.NewPrimaryDns;
      netConfig.SecondaryDns = NetConfig.NewSecondaryDns;

      // The write runs on a pool thread so the UI stays responsive. NetworkConfigSaved is raised
      // only once the write succeeded, back on the caller's thread when it has a context.
      var context = SynchronizationContext.Current;
      ThreadPool.QueueUserWorkItem(x =>
      {
        if (_diagCardOnboard.SaveNetworkConfig())
        {
          //raise the event notifying of the changed network config 
          if (context != null)
            context.Post(y => OnNetworkConfigSaved(), null);
          else
            OnNetworkConfigSaved();
        }
      });

      // The editor closes and true is returned as soon as the write is queued. True means queued,
      // not written, and a failed write shows only as the absence of NetworkConfigSaved.
      IsNetworkConfigEditorVisible = false;
      return true;
    }

    public RelayCommand EditSystemConfigCommand
    {
      get
      {
        if (_editSystemConfigCommand == null)
        {
          _editSystemConfigCommand = new RelayCommand(() =>
          {
            IsSystemConfigEditorVisible = true;
          });
        }

        return _editSystemConfigCommand;
      }
    }

    public RelayCommand CancelSystemConfigEditsCommand
    {
      get
      {
        if (_cancelSystemConfigEditsCommand == null)
        {
          _cancelSystemConfigEditsCommand = new RelayCommand(() =>
          {
            // Cancel only hides the panel; nothing is reverted or reloaded here.
            IsSystemConfigEditorVisible = false;
          });
        }

        return _cancelSystemConfigEditsCommand;
      }
    }

    public RelayCommand<object> WriteSystemConfigCommand
    {
      get
      {
        if (_writeSystemConfigCommand == null)
        {
          _writeSystemConfigCommand = new RelayCommand<object>((p) =>
          {
            bool hasErrors = false;
            if (p != null)
            {
              foreach (var item in p as List<object>)
              {
                if (item is TextBox)
                {
                  var textBox = (item as TextBox);
                  var bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
                  // Check on view.
                  bindingExpression.UpdateSource();

                  if (bindingExpression.ValidationError != null)
                  {
                    hasErrors = true;
                  }
                }
              }
            }

            //make sure the fields were filled in appropriate 
            if (!hasErrors)
            {
              // The write's result is not observed, and editor visibility is left as it is after a
              // write.
              ThreadPool.QueueUserWorkItem(x =>
              {
                _diagCardOnboard.SaveSystemConfig();
              });
            }
          });
        }

        return _writeSystemConfigCommand;
      }
    }

    public RelayCommand EditLedConfigsCommand
    {
      get
      {
        if (_editLedConfigsCommand == null)
        {
          _editLedConfigsCommand = new RelayCommand(() =>
          {
            IsLedConfigEditorVisible = true;
          });
        }

        return _editLedConfigsCommand;
      }
    }

    public RelayCommand SaveLedConfigsCommand
    {
      get
      {
        if (_saveLedConfigsCommand == null)
        {
          _saveLedConfigsCommand = new RelayCommand(() =>
          {
            // The wrapper's list replaces the model's list, the write runs synchronously on the
            // invoking thread, and only then does the panel close.
            _diagCardOnboard.LedConfigs = LedConfigs.LedConfigs;
            _diagCardOnboard.SaveLedConfigs();

            IsLedConfigEditorVisible = false;
          });
        }

        return _saveLedConfigsCommand;
      }
    }

    public RelayCommand CancelLedConfigEditsCommand
    {
      get
      {
        if (_cancelLedConfigEditsCommand == null)
        {
          _cancelLedConfigEditsCommand = new RelayCommand(() =>
          {
            IsLedConfigEditorVisible = false;
          });
        }

        return _cancelLedConfigEditsCommand;
      }
    }

    public RelayCommand AutoFosConfigCommand
    {
      get
      {
        if (_autoFosConfigCommand == null)
        {
          _autoFosConfigCommand = new RelayCommand(() =>
          {
            //Fiber Optic Switch Card Present            
            if (_diagCardOnboard.FosReadings.FosPresence == true)
            {
              if (_diagCardOnboard.FosReadings.FosSwPosition == true)
              {
                // Exactly one of the three mode flags is set true before SaveFosConfig sends them;
                // the force commands below use the same pattern for their own mode.
                _diagCardOnboard.FosReadings.FosAuto = true;
                _diagCardOnboard.FosReadings.FosForceF1 = false;
                _diagCardOnboard.FosReadings.FosForceF2 = false;

                _diagCardOnboard.SaveFosConfig();
              }
              else
                MessageBox.Show(fosSwitchNotAutoText, fosSwitchNotAutoCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
              MessageBox.Show(fosNotPresentText, fosNotPresentCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
          });
        }

        return _autoFosConfigCommand;
      }
    }

    public RelayCommand ForceFosF1ConfigCommand
    {
      get
      {
        if (_forceFosF1ConfigCommand == null)
        {
          _forceFosF1ConfigCommand = new RelayCommand(() =>
          {
            //Fiber Optic Switch Card Present
            if (_diagCardOnboard.FosReadings.FosPresence == true)
            {
              if (_diagCardOnboard.FosReadings.FosSwPosition == true)
              {
                _diagCardOnboard.FosReadings.FosAuto = false;
                _diagCardOnboard.FosReadings.FosForceF1 = true;
                _diagCardOnboard.FosReadings.FosForceF2 = false;

                _diagCardOnboard.SaveFosConfig();
              }
              else
                MessageBox.Show(fosSwitchNotAutoText, fosSwitchNotAutoCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
              MessageBox.Show(fosNotPresentText, fosNotPresentCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
          });
        }

        return _forceFosF1ConfigCommand;
      }
    }

    public RelayCommand ForceFosF2ConfigCommand
    {
      get
      {
        if (_forceFosF2ConfigCommand == null)
        {
          _forceFosF2ConfigCommand = new RelayCommand(() =>
          {
            //Fiber Optic Switch Card Present
            if (_diagCardOnboard.FosReadings.FosPresence == true)
            {
              if (_diagCardOnboard.FosReadings.FosSwPosition == true)
              {
                _diagCardOnboard.FosReadings.FosAuto = false;
                _diagCardOnboard.FosReadings.FosForceF1 = false;
                _diagCardOnboard.FosReadings.FosForceF2 = true;

                _diagCardOnboard.SaveFosConfig();
              }
              else
                MessageBox.Show(fosSwitchNotAutoText, fosSwitchNotAutoCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
              MessageBox.Show(fosNotPresentText, fosNotPresentCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
          });
        }

        return _forceFosF2ConfigCommand;
      }
    }

    public RelayCommand ResetFosCountConfigCommand
    {
      get
      {
        if (_resetFosCountConfigCommand == null)
        {
          _resetFosCountConfigCommand = new RelayCommand(() =>
          {
            //Fiber Optic Switch Card Present
            if (_diagCardOnboard.FosReadings.FosPresence == true)
            {
              if (_diagCardOnboard.FosReadings.FosSwPosition == true)
              {
                // The reset flag is set only around this one write and then cleared, so later
                // SaveFosConfig calls from the mode commands send it as false.
                _diagCardOnboard.FosReadings.FosResetCount = true;

                _diagCardOnboard.SaveFosConfig();
                _diagCardOnboard.FosReadings.FosResetCount = false;
              }
              else
                MessageBox.Show(fosSwitchNotAutoText, fosSwitchNotAutoCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
              MessageBox.Show(fosNotPresentText, fosNotPresentCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
          });
        }

        return _resetFosCountConfigCommand;
      }
    }

    #endregion

    #region public Strings
    public string EditNetworkConfigButtonText
    {
      // Button captions come from the resource file, so they can change without touching the
      // bindings.
      get { return Resources.EditNetworkConfigButtonText; }
    }

    public string SaveNetworkConfigButtonText
    {
      get { return Resources.SaveNetworkConfigButtonText; }
    }

    public string EditSystemConfigButtonText
    {
      get { return Resources.EditSystemConfigButtonText; }
    }

    public string WriteSystemConfigButtonText
    {
      get { return Resources.WriteSystemConfigButtonText; }
    }

    public string EditLedConfigsButtonText
    {
      get { return Resources.EditLedConfigsButtonText; }
    }

    public string SaveLedConfigsButtonText
    {
      get { return Resources.SaveLedConfigsButtonText; }
    }

    public string CancelButtonText
    {
      get { return Resources.CancelButtonText; }
    }

    public string CloseButtonText
    {
      get { return Resources.CloseButtonText; }
    }
    #endregion

    #region Public Events

    //notification that the network config has been saved 
    public event EventHandler<EventArgs<IPAddress>> NetworkConfigSaved;

    #endregion

    #region Private Methods

    private void OnNetworkConfigSaved()
    {
      // The null check skips raising when nothing is subscribed. When a context was captured, this
      // runs on that context's thread via Post.
      if (NetworkConfigSaved != null)
      {
        // The IP is the one just written to the card.
        NetworkConfigSaved(this, new EventArgs<IPAddress>(_diagCardOnboard.NetworkConfig.IP));
      }
    }

    #endregion
  }
}
