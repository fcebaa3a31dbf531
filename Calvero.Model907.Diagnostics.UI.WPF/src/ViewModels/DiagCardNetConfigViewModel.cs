/*
 * Keeps editable text copies of the five addresses of a DiagCardNetConfig and checks them as the
 * user types. The constructor loads the texts from the model, and each text setter re-runs
 * CheckCanSave so CanSave follows all five entries. The IDataErrorInfo indexer validates one named
 * entry and, when it passes, publishes the parsed address through the matching New* property. A
 * New* value is therefore only filled after the indexer has been queried for that entry, so a
 * caller must query the indexer before reading it. The model itself is never written here.
 */
using System;
using System.Net;
using Calvero.Model907.Diagnostics.Models;
using MvvmFoundation.Wpf;
using System.ComponentModel;

namespace Calvero.Model907.Diagnostics.UI.WPF.Common.ViewModels
{
  //our POCO so that we can run string through IP validation and not have any UI responsiveness issues.
  public class DiagCardNetConfigViewModel : ObservableObject, IDataErrorInfo
  {
    #region Private Members

    private DiagCardNetConfig _netConfig;
    private bool _canSave;

    /// <summary>
    /// Each address has a bound text field and a parsed IPAddress field; the parsed one stays null
    /// until the indexer accepts that text, and it keeps its last accepted value while the text is
    /// invalid.
    /// </summary>
    private string _ipText;
    private IPAddress _newIP;
    private string _subnetMaskText;
    private IPAddress _newSubnetMask;
    private string _gatewayText;
    private IPAddress _newGateway;
    private string _primaryDnsText;
    private IPAddress _newPrimaryDns;
    private string _secondaryDnsText;
    private IPAddress _newSecondaryDns;

    #endregion

    #region Construction

    public DiagCardNetConfigViewModel(DiagCardNetConfig netConfig)
    {
      // ToString is called on each of the model's five addresses in UpdateIpTexts, so all five
      // must be non-null when this view model is built.
      _netConfig = netConfig;
      UpdateIpTexts();
    }

    #endregion

    #region Private Methods
    // need to udate the only hot Ip text for complete binding support
    private void UpdateIpTexts()
    {
      // The fields are set directly, without PropertyChanged, because nothing is bound yet while
      // the constructor runs.
      _ipText = _netConfig.IP.ToString();
      _subnetMaskText = _netConfig.SubnetMask.ToString();
      _gatewayText = _netConfig.Gateway.ToString();
      _primaryDnsText = _netConfig.PrimaryDns.ToString();
      _secondaryDnsText = _netConfig.SecondaryDns.ToString();

      CheckCanSave();
    }
    #endregion

    #region Public Properties

    public bool CanSave
    {
      get { return _canSave; }
      private set
      {
        _canSave = value;
        RaisePropertyChanged("CanSave");
      }
    }

    public string IP
    {
      get { return _ipText; }
      set
      {
        // Unchanged text skips both revalidation and notification. CheckCanSave runs before the
        // "IP" notification, so CanSave is already current when the binding re-queries the
        // indexer.
        if (value != _ipText)
        {
          _ipText = value;
          CheckCanSave();
          RaisePropertyChanged("IP");
        }
      }
    }

    public IPAddress NewIP
    {
      get { return _newIP; }
      private set
      {
        _newIP = value;
        RaisePropertyChanged("NewIP");
      }
    }

    public string SubnetMask
    {
      get { return _subnetMaskText; }
      set
      {
        if (value != _subnetMaskText)
        {
          _subnetMaskText = value;
          CheckCanSave();
          RaisePropertyChanged("SubnetMask");
        }
      }
    }

    public IPAddress NewSubnetMask
    {
      get { return _newSubnetMask; }
      private set
      {
        _newSubnetMask = value;
        RaisePropertyChanged("NewSubnetMask");
      }
    }

    public string Gateway
    {
      get { return _gatewayText; }
      set
      {
        if (value != _gatewayText)
        {
          _gatewayText = value;
          CheckCanSave();
          RaisePropertyChanged("Gateway");
        }
      }
    }

    public IPAddress NewGateway
    {
      get { return _newGateway; }
      private set
      {
        _newGateway = value;
        RaisePropertyChanged("NewGateway");
      }
    }

    public string PrimaryDns
    {
      get { return _primaryDnsText; }
      set
      {
        if (value != _primaryDnsText)
        {
          _primaryDnsText = value;
          CheckCanSave();
          RaisePropertyChanged("PrimaryDns");
        }
      }
    }

    public IPAddress NewPrimaryDns
    {
      get { return _newPrimaryDns; }
      private set
      {
        _newPrimaryDns = value;
        RaisePropertyChanged("NewPrimaryDns");
      }
    }

    public string SecondaryDns
    {
      get { return _secondaryDnsText; }
      set
      {
        if (value != _secondaryDnsText)
        {
          _secondaryDnsText = value;
          CheckCanSave();
          RaisePropertyChanged("SecondaryDns");
        }
      }
    }

    public IPAddress NewSecondaryDns
    {
      get { return _newSecondaryDns; }
      private set
      {
        _newSecondaryDns = value;
        RaisePropertyChanged("NewSecondaryDns");
      }
    }

    /// <summary>
    /// CanSave is true only when all five texts pass ValidateIPAddress, the same check that
    /// the validation indexer uses.
    /// </summary>
    private bool CheckCanSave()
    {
      // The parsed address is discarded here; only the indexer stores it in the New* properties.
      IPAddress ipScratch;

      if (ValidateIPAddress(_ipText, out ipScratch) != null)
        return CanSave = false;
      if (ValidateIPAddress(_subnetMaskText, out ipScratch) != null)
        return CanSave = false;
      if (ValidateIPAddress(_gatewayText, out ipScratch) != null)
        return CanSave = false;
      if (ValidateIPAddress(_primaryDnsText, out ipScratch) != null)
        return CanSave = false;
      if (ValidateIPAddress(_secondaryDnsText, out ipScratch) != null)
        return CanSave = false;

      CanSave = true;

      return true;
    }

    private string ValidateIPAddress(string input, out IPAddress ip)
    {
      ip = null;

      if (string.IsNullOrEmpty(input))
        return "Please enter an IP Address.";

      var splits = input.Split('.');

      if (splits.Length != 4)
        return "IP Address should be four octets, separated by decimals.";

      foreach (var s in splits)
      {
        int octet;
        if (!int.TryParse(s, out octet))
          return "Each octet of an IP Address should be a number.";

        if (octet < 0 || octet > 255)
          return "Each octet of an IP Address should be between 0 and 255.";
      }

      // IPAddress.TryParse alone also accepts shorter forms such as "10.1"; the checks above limit
      // input to four dotted decimal parts before it runs.
      if (!IPAddress.TryParse(input, out ip))
        return "The specified IP address is invalid.";

      return null;
    }

    #endregion

    #region IDataErrorInfo Members

    public string Error
    {
      // There is no error for the object as a whole; every message comes from the per-property
      // indexer.
      get { return null; }
    }

    public string this[string propertyName]
    {
      get
      {
        // Reading this indexer has a side effect: a valid entry sets the New* property and raises
        // its PropertyChanged, while an invalid one returns the message and leaves the previous
        // New* value in place.
        if (propertyName == "IP")
        {
          IPAddress ip;
          var message = ValidateIPAddress(_ipText, out ip);

          if (!string.IsNullOrEmpty(message))
            return message;

          NewIP = ip;
        }

        if (propertyName == "SubnetMask")
        {
          IPAddress ip;
          var message = ValidateIPAddress(_subnetMaskText, out ip);

          if (!string.IsNullOrEmpty(message))
            return message;

          NewSubnetMask = ip;
        }

        if (propertyName == "Gateway")
        {
          IPAddress ip;
          var message = ValidateIPAddress(_gatewayText, out ip);

          if (!string.IsNullOrEmpty(message))
            return message;

          NewGateway = ip;
        }

        if (propertyName == "PrimaryDns")
        {
          IPAddress ip;
          var message = ValidateIPAddress(_primaryDnsText, out ip);

          if (!string.IsNullOrEmpty(message))
            return message;

          NewPrimaryDns = ip;
        }

        if (propertyName == "SecondaryDns")
        {
          IPAddress ip;
          var message = ValidateIPAddress(_secondaryDnsText, out ip);

          if (!string.IsNullOrEmpty(message))
            return message;

          NewSecondaryDns = ip;
        }

        // Property names not listed above, and valid entries, give null, meaning no error.
        return null;
      }
    }
    #endregion
  }
}
