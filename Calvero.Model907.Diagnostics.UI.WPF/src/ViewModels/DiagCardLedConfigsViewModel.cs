using System.Collections.Generic;
using Calvero.Model907.Diagnostics.Models;
using MvvmFoundation.Wpf;

namespace Calvero.Model907.Diagnostics.UI.WPF.Common.ViewModels
{
  /// <summary>
  /// The LED configurations of the onboard card, by group, as the LED editor edits them.
  /// </summary>
  public class DiagCardLedConfigsViewModel : ObservableObject
  {
    private Dictionary<LedGroup, List<DiagCardLedConfig>> _ledConfigs;

    public DiagCardLedConfigsViewModel(Dictionary<LedGroup, List<DiagCardLedConfig>> ledConfigs)
    {
      _ledConfigs = ledConfigs;
    }

    public Dictionary<LedGroup, List<DiagCardLedConfig>> LedConfigs
    {
      get { return _ledConfigs; }
      set
      {
        _ledConfigs = value;
        RaisePropertyChanged("LedConfigs");
      }
    }
  }
}
