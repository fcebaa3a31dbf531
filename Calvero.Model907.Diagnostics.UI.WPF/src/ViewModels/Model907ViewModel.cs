/*
 * Presents a diagnostic card model to a WPF view. It mirrors the card's connection events into
 * IsConnected and exposes commands that start, stop and reset data refresh. It also builds a
 * filtered card list per link side. Each list is a CollectionViewSource built on first access from
 * a snapshot of the model's master, expansion, slave and flex card lists; when the model raises
 * StackConfigDetermined, the view's filter is reattached and refreshed on the UI dispatcher so
 * only detected hardware is shown. The filters also set McFlexDetected, a flag shared by several
 * views.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using Calvero.Utilities;
using Calvero.Model907.Diagnostics.Models;
using Calvero.Model907.Diagnostics.UI.WPF.Common.Properties;
using MvvmFoundation.Wpf;

namespace Calvero.Model907.Diagnostics.UI.WPF.Common.ViewModels
{
  /// <summary>
  /// The card views, commands and most child view models are built on first get and then cached, so
  /// subscriptions to the card model's events only begin once something reads the matching
  /// property.
  /// </summary>
  public class Model907ViewModel : ObservableObject
  {
    /// <summary>
    /// Builds a new Model907 so the view model can be created without an argument.
    /// </summary>
    public Model907ViewModel()
      : this(new Model907())
    {
      
    }

    public Model907ViewModel(Model907 diagnosticCard)
    {
      // Outside a running WPF Application this falls back to the dispatcher of the constructing
      // thread. View changes triggered by card model events are posted to this dispatcher rather
      // than run on the thread that raises the event.
      this._dispatcher = Application.Current != null ? Application.Current.Dispatcher : Dispatcher.CurrentDispatcher;
      this._diagnosticCard = diagnosticCard;

      // A connect sets the flag, while both a disconnect and a comms error clear it. These setters
      // run on the raising thread, not through the dispatcher.
      this._diagnosticCard.CommsConnected += (o, s) =>
      {
        this.IsConnected = true;
      };

      this._diagnosticCard.CommsDisconnected += (o, s) =>
      {
        this.IsConnected = false;
      };

      this._diagnosticCard.CommsError += (o, s) =>
      {
        this.IsConnected = false;
      };
    }

    #region Properties

    private readonly Dispatcher _dispatcher;

    /// <summary>
    /// Every list and command reads from this model. Replacing it through DiagnosticCard does not
    /// rebuild the views or subscriptions already made from the previous instance.
    /// </summary>
    private Model907 _diagnosticCard;

    private bool _isAutoConnectEnabled;

    private bool _isConnected;

    /// <summary>
    /// Set true by the connect command; this class never clears it.
    /// </summary>
    private bool _atLeastOneConnectionAttemptInitiated;

    private ObservableCollection<ICard> _selectedConsoleCards;

    private ObservableCollection<ICard> _preSelectedConsoleCards;

    private ObservableCollection<ICard> _selectedRemoteCards;

    /// <summary>
    /// Both flags start false and only follow the selection collections after their first change,
    /// so a selection that is empty and never touched still reports false.
    /// </summary>
    private bool _noSelectedConsoleCards;

    private bool _noSelectedRemoteCards;

    /// <summary>
    /// Set by the filters when a slave card reports an McFlex description. It is cleared at several
    /// points before views re-filter.
    /// </summary>
    private bool _mcFlexDetected;


    public string Description { get; set; }

    public Model907 DiagnosticCard
    {
      get { return _diagnosticCard; }
      set
      {
        if (_diagnosticCard == value)
          return;
        _diagnosticCard = value;
        RaisePropertyChanged( "DiagnosticCard" );
      }
    }

    public bool IsAutoConnectEnabled
    {
      get { return _isAutoConnectEnabled; }
      set
      {
        _isAutoConnectEnabled = value;
        RaisePropertyChanged( "IsAutoConnectEnabled" );
      }
    }

    /// <summary>
    /// Raises a change notification on every assignment, even when the value does not change;
    /// DiagnosticCard, by contrast, returns early on an equal value.
    /// </summary>
    public bool IsConnected
    {
      get { return _isConnected; }
      set
      {
        _isConnected = value;
        RaisePropertyChanged( "IsConnected" );
      }
    }

    public bool AtLeastOneConnectionAttemptInitiated
    {
      get { return _atLeastOneConnectionAttemptInitiated; }
      set
      {
        _atLeastOneConnectionAttemptInitiated = value;
        RaisePropertyChanged( "AtLeastOneConnectionAttemptInitiated" );
      }
    }

    /// <summary>
    /// The collection created here gets a handler that recomputes NoSelectedConsoleCards from Count
    /// on each change. A collection assigned through the setter gets no such handler, so the flag
    /// tracks only the collection created by the getter.
    /// </summary>
    public ObservableCollection<ICard> SelectedConsoleCards
    {
      get
      {
        if (_selectedConsoleCards == null)
        {
          _selectedConsoleCards = new ObservableCollection<ICard>();
          _selectedConsoleCards.CollectionChanged += (o, s) =>
          {
            NoSelectedConsoleCards = _selectedConsoleCards.Count <= 0;
          };
        }
        return _selectedConsoleCards;
      }
      set
      {
        _selectedConsoleCards = value;
        RaisePropertyChanged( "SelectedConsoleCards" );
      }
    }

    public ObservableCollection<ICard> PreSelectedConsoleCards
    {
      get
      {
        if (_preSelectedConsoleCards == null)
        {
          _preSelectedConsoleCards = new ObservableCollection<ICard>();
        }
        return _preSelectedConsoleCards;
      }
      set
      {
        _preSelectedConsoleCards = value;
        RaisePropertyChanged( "PreSelectedConsoleCards" );
      }
    }

    /// <summary>
    /// Follows the same pattern as SelectedConsoleCards, driving NoSelectedRemoteCards.
    /// </summary>
    public ObservableCollection<ICard> SelectedRemoteCards
    {
      get
      {
        if (_selectedRemoteCards == null)
        {
          _selectedRemoteCards = new ObservableCollection<ICard>();
          _selectedRemoteCards.CollectionChanged += (o, s) =>
          {
            NoSelectedRemoteCards = _selectedRemoteCards.Count <= 0;
          };
        }
        return _selectedRemoteCards;
      }
      set
      {
        _selectedRemoteCards = value;
        RaisePropertyChanged( "SelectedRemoteCards" );
      }
    }

    /// <summary>
    /// The private setter means only the selection collections' change handlers supply this value.
    /// </summary>
    public bool NoSelectedConsoleCards
    {
      get { return _noSelectedConsoleCards; }
      private set
      {
        _noSelectedConsoleCards = value;
        RaisePropertyChanged( "NoSelectedConsoleCards" );
      }
    }

    public bool NoSelectedRemoteCards
    {
      get { return _noSelectedRemoteCards; }
      private set
      {
        _noSelectedRemoteCards = value;
        RaisePropertyChanged( "NoSelectedRemoteCards" );
      }
    }

    public Boolean McFlexDetected
    {
      get { return _mcFlexDetected; }
      private set
      {
        _mcFlexDetected = value;
        RaisePropertyChanged( "McFlexDetected" );
      }
    }
    private CollectionViewSource _consoleMbCards;
    /// <summary>
    /// Shows console-side master cards. The backing collection is a one-time copy taken on first
    /// get, so cards added to the model later do not appear. No filter is set until
    /// StackConfigDetermined first fires, so until then every copied card is shown.
    /// </summary>
    public CollectionViewSource ConsoleMbCards
    {
      get
      {
        if (_consoleMbCards == null)
        {
          _consoleMbCards = new CollectionViewSource();
          var cards = new ObservableCollection<ICard>();
          (from c in _diagnosticCard.DiagMasterCards
           where c.LinkSide == LinkSide.Console select c).ToList().ForEach( c => cards.Add(c) );
          _consoleMbCards.Source = cards;
          this._diagnosticCard.StackConfigDetermined += ( o, s ) =>
          {
            // BeginInvoke queues the work asynchronously on the dispatcher's thread, where the
            // view and its filter must be changed.
            _dispatcher.BeginInvoke( DispatcherPriority.Normal, (Action)(() =>
            {
              // Removing before adding keeps exactly one filter registration however often the
              // stack configuration is determined. The removal works with a new delegate because
              // delegates to the same instance method compare equal. Refresh then re-runs the
              // filter so updated detection flags on the cards take effect.
              _consoleMbCards.Filter -= new FilterEventHandler( DetectedMbs_Filter );
              _consoleMbCards.Filter += new FilterEventHandler( DetectedMbs_Filter );
              _consoleMbCards.View.Refresh();
            }) );
          };
        }
        return _consoleMbCards;
      }
    }

    private CollectionViewSource _consoleMcCards;
    /// <summary>
    /// Holds console masters followed by console slaves. DetectedMcs_Filter accepts slave cards
    /// only, so once the filter is attached the masters are hidden.
    /// </summary>
    public CollectionViewSource ConsoleMcCards
    {
      get
      {
        if (_consoleMcCards == null)
        {
          _consoleMcCards = new CollectionViewSource();
          var cards = new ObservableCollection<ICard>();
          (from c in _diagnosticCard.DiagMasterCards
           where c.LinkSide == LinkSide.Console select c).ToList().ForEach( c => cards.Add(c) );
          (from c in _diagnosticCard.DiagSlaveCards
           where c.LinkSide == LinkSide.Console select c).ToList().ForEach( c => cards.Add(c) );
          _consoleMcCards.Source = cards;
          this._diagnosticCard.StackConfigDetermined += ( o, s ) =>
          {
              _dispatcher.BeginInvoke( DispatcherPriority.Normal, (Action)(() =>
            {
              _consoleMcCards.Filter -= new FilterEventHandler( DetectedMcs_Filter );
              _consoleMcCards.Filter += new FilterEventHandler( DetectedMcs_Filter );
              _consoleMcCards.View.Refresh();
            }) );
          };
        }
        return _consoleMcCards;
      }
    }
    private CollectionViewSource _consoleMcFlexStack;
    /// <summary>
    /// Shows console slave cards only when the slave reports the McFlex description. McFlexDetected
    /// is cleared when this view is first built, which discards any value set earlier by another
    /// view's filter.
    /// </summary>
    public CollectionViewSource ConsoleMcFlexStack
    {
      get
      {
        if (_consoleMcFlexStack == null)

        {
          _consoleMcFlexStack = new CollectionViewSource();
          var cards = new ObservableCollection<ICard>();

          (from c in _diagnosticCard.DiagSlaveCards
           where c.LinkSide == LinkSide.Console select c).ToList().ForEach( c => cards.Add( c ) );


          _consoleMcFlexStack.Source = cards;
          McFlexDetected = false;
          this._diagnosticCard.StackConfigDetermined += ( o, s ) =>
          {
            _dispatcher.BeginInvoke( DispatcherPriority.Normal, (Action)(() =>
            {
              _consoleMcFlexStack.Filter -= new FilterEventHandler( DetectedFlex_Filter );
              _consoleMcFlexStack.Filter += new FilterEventHandler( DetectedFlex_Filter );
              // Reads the first slave card, so this dispatched action requires the model to hold
              // at least one slave card.
              if (_diagnosticCard.DiagSlaveCards[0].DetectedCardDescription == MediaConverterId.McFlex.Description())
              {
                var desc = _diagnosticCard.DiagSlaveCards[0].DetectedCardDescription;
              }

              _consoleMcFlexStack.View.Refresh();
            }) );
          };
        }

        return _consoleMcFlexStack;
      }
    }
    private CollectionViewSource _consoleCards;
    /// <summary>
    /// Holds all four console-side card groups in master, expansion, slave, flex order. That order
    /// matters to DetectedFpgas_Filter, because an McFlex slave sets McFlexDetected and every slave
    /// checked after it is hidden.
    /// </summary>
    public CollectionViewSource ConsoleCards
    {
      get
      {
        if (_consoleCards == null)
        {
          _consoleCards = new CollectionViewSource();
          var cards = new ObservableCollection<ICard>();
          (from c in _diagnosticCard.DiagMasterCards
           where c.LinkSide == LinkSide.Console select c).ToList().ForEach( c => cards.Add(c) );
          (from c in _diagnosticCard.DiagExpansionCards
           where c.LinkSide == LinkSide.Console select c).ToList().ForEach( c => cards.Add(c) );
          (from c in _diagnosticCard.DiagSlaveCards
           where c.LinkSide == LinkSide.Console select c).ToList().ForEach( c => cards.Add(c) );
          (from c in _diagnosticCard.DiagFlexCards
           where c.LinkSide == LinkSide.Console select c).ToList().ForEach( c => cards.Add(c) );

          _consoleCards.Source = cards;
          this._diagnosticCard.StackConfigDetermined += ( o, s ) =>
          {
            _dispatcher.BeginInvoke( DispatcherPriority.Normal, (Action)(() =>
            {
              // Clearing the flag before the refresh lets the filter recompute it from the current
              // detections. RemoteCards shares the flag and also clears it, so its value after a
              // stack update depends on which view refreshes last.
              McFlexDetected = false;
              _consoleCards.Filter -= new FilterEventHandler( DetectedFpgas_Filter );
              _consoleCards.Filter += new FilterEventHandler( DetectedFpgas_Filter );
              _consoleCards.View.Refresh();
            }) );
          };
        }
        return _consoleCards;
      }
    }

    private CollectionViewSource _remoteCards;
    /// <summary>
    /// Built the same way as ConsoleCards but for the remote link side, using the same filter and
    /// the same shared McFlexDetected flag.
    /// </summary>
    public CollectionViewSource RemoteCards
    {
      get
      {
        if (_remoteCards == null)
        {
          _remoteCards = new CollectionViewSource();
          var cards = new ObservableCollection<ICard>();
          (from c in _diagnosticCard.DiagMasterCards
           where c.LinkSide == LinkSide.Remote select c).ToList().ForEach( c => cards.Add(c) );
          (from c in _diagnosticCard.DiagExpansionCards
           where c.LinkSide == LinkSide.Remote select c).ToList().ForEach( c => cards.Add(c) );
          (from c in _diagnosticCard.DiagSlaveCards
           where c.LinkSide == LinkSide.Remote select c).ToList().ForEach( c => cards.Add(c) );
          (from c in _diagnosticCard.DiagFlexCards
           where c.LinkSide == LinkSide.Remote select c).ToList().ForEach( c => cards.Add(c) );

          _remoteCards.Source = cards;
          this._diagnosticCard.StackConfigDetermined += ( o, s ) =>
          {
            _dispatcher.BeginInvoke( DispatcherPriority.Normal, (Action)(() =>
            {
              McFlexDetected = false;
              _remoteCards.Filter -= new FilterEventHandler( DetectedFpgas_Filter );
              _remoteCards.Filter += new FilterEventHandler( DetectedFpgas_Filter );
              _remoteCards.View.Refresh();
            }) );
          };
        }

        return _remoteCards;
      }
    }

    private DiagCardOnboardViewModel _diagCardOnboardViewModel;
    /// <summary>
    /// Created once, with the I2C address descriptions computed at that moment. Its
    /// NetworkConfigSaved event is raised again from this view model together with the saved IP
    /// address.
    /// </summary>
    public DiagCardOnboardViewModel DiagCardOnboardData
    {
      get
      {
        if (_diagCardOnboardViewModel == null)
        {
          _diagCardOnboardViewModel = new DiagCardOnboardViewModel(
            _diagnosticCard.DiagCardOnboardData, I2CDeviceAddresses );
          _diagCardOnboardViewModel.NetworkConfigSaved +=
            ( o, s ) =>
            {
              OnNetworkConfigSaved();
            };
        }
        return _diagCardOnboardViewModel;
      }
    }

    private GlobalCardsViewModel _globalCardsViewModel;
    /// <summary>
    /// Created once from the card model held at the time of first access.
    /// </summary>
    public GlobalCardsViewModel GlobalCardsOnboardData
    {
      get
      {
        if (_globalCardsViewModel == null)
        {
          _globalCardsViewModel = new GlobalCardsViewModel( _diagnosticCard );
        }
        return _globalCardsViewModel;
      }
    }

    private bool _isDevelModeEnabled;
    public bool IsDevelModeEnabled
    {
      get { return _isDevelModeEnabled; }
      set
      {
        _isDevelModeEnabled = value;
        RaisePropertyChanged( "IsDevelModeEnabled" );
      }
    }
    

    /// <summary>
    /// Rebuilt on every get from master, slave and expansion cards; flex cards are not included.
    /// Each entry maps an address to LinkSide, description and name, e.g. a Console card described
    /// "Main" with an entry named "Temp" gives "Console Main [Temp]". Dictionary.Add throws
    /// ArgumentException if two cards list the same address.
    /// </summary>
    public Dictionary<byte, string> I2CDeviceAddresses
    {
      get
      {
        var i2cDescriptions = new Dictionary<byte, string>();
        (from c in _diagnosticCard.DiagMasterCards select c).ToList().ForEach( card =>
        {
          foreach (var key in card.I2CDeviceAddresses)
          {
            i2cDescriptions.Add( key.Key, card.LinkSide + " " + card.Description + " [" + key.Value + "]" );
          }
        } );
        (from c in _diagnosticCard.DiagSlaveCards select c).ToList().ForEach( card =>
        {
          foreach (var key in card.I2CDeviceAddresses)
          {
            i2cDescriptions.Add( key.Key, card.LinkSide + " " + card.Description + " [" + key.Value + "]" );
          }
        } );
        (from c in _diagnosticCard.DiagExpansionCards select c).ToList().ForEach( card =>
        {
          foreach (var key in card.I2CDeviceAddresses)
          {
            i2cDescriptions.Add( key.Key, card.LinkSide + " " + card.Description + " [" + key.Value + "]" );
          }
        } );

        return i2cDescriptions;
      }
    }

    /// <summary>
    /// Returns a new list view model on every get, so each read receives a fresh instance built
    /// from this view model.
    /// </summary>
    public I2CDeviceListViewModel I2CDevices
    {
      get { return new I2CDeviceListViewModel(this); }
    }

    private List<CardType> _cardTypes;

    /// <summary>
    /// Pairs each link side with the unfiltered source collection of ConsoleCards and RemoteCards.
    /// Reading this property creates those views and their event subscriptions if they do not exist
    /// yet. Filtering applied to the views does not change these collections.
    /// </summary>
    public List<CardType> CardTypes
    {
      get
      {
        if (_cardTypes == null)
        {
          _cardTypes = new List<CardType>();
          _cardTypes.Add( new CardType( LinkSide.Console, ConsoleCards.Source as ObservableCollection<ICard> ) );
          _cardTypes.Add( new CardType( LinkSide.Remote, RemoteCards.Source as ObservableCollection<ICard> ) );
        }
        return _cardTypes;
      }
    }

    /// <summary>
    /// Button captions come from the resource strings.
    /// </summary>
    public String ConnectButtonText
    {
      get { return Resources.ConnectButtonText; }
    }

    public String DisconnectButtonText
    {
      get { return Resources.DisconnectButtonText; }
    }

    public String ResetConnectionButtonText
    {
      get { return Resources.ResetConnectionButtonText; }
    }

    public String RefreshStackConfigButtonText
    {
      get { return Resources.RefreshStackConfigButtonText; }
    }

    #endregion

    #region Commands

    private RelayCommand _closeModelCommand;
    private RelayCommand _connectButtonCommand;
    private RelayCommand _disconnectButtonCommand;
    private RelayCommand _resetConnectionButtonCommand;
    private RelayCommand _saveLedConfigsCommand;
    private RelayCommand _refreshStackConfigButtonCommand;
    private RelayCommand _restartApplicationButtonCommand;
    public RelayCommand CloseModelCommand
    {
      get
      {
        if (_closeModelCommand == null)
        {
          _closeModelCommand = new RelayCommand(() =>
          {
            OnRequestClose();
          }
          );
        }

        return _closeModelCommand;
      }
    }
    /// <summary>
    /// Starts the model's data refresh and records that a connection was attempted. IsConnected is
    /// set later by the CommsConnected handler, not here.
    /// </summary>
    public RelayCommand ConnectButtonCommand
    {
      get
      {
        if (_connectButtonCommand == null)
        {
          _connectButtonCommand = new RelayCommand( () =>
                                                      {
                                                        _diagnosticCard.StartDataRefresh();
                                                        AtLeastOneConnectionAttemptInitiated = true;
                                                      }
                                 );
        }

        return _connectButtonCommand;
      }
    }

    /// <summary>
    /// Stops the data refresh first and then resets the connection. ResetConnectionButtonCommand
    /// only resets the connection and leaves the data refresh as it was.
    /// </summary>
    public RelayCommand DisconnectButtonCommand
    {
      get
      {
        if (_disconnectButtonCommand == null)
        {
          _disconnectButtonCommand = new RelayCommand(() =>
                                                        {
                                                          _diagnosticCard.StopDataRefresh();
                                                          _diagnosticCard.ResetConnection();
                                                        }
                                   );
        }

        return _disconnectButtonCommand;
      }
    }

    public RelayCommand ResetConnectionButtonCommand
    {
      get
      {
        if (_resetConnectionButtonCommand == null)
        {
          _resetConnectionButtonCommand = new RelayCommand(() =>
            {
              _diagnosticCard.ResetConnection();
            }
                                   );
        }

        return _resetConnectionButtonCommand;
      }
    }

    /// <summary>
    /// Saves through the card model's onboard data directly, not through DiagCardOnboardData, so it
    /// does not require that child view model to exist.
    /// </summary>
    public RelayCommand SaveLedConfigsCommand
    {
      get
      {
        if (_saveLedConfigsCommand == null)
        {
          _saveLedConfigsCommand = new RelayCommand( () =>
                                                       {
                                                         _diagnosticCard.DiagCardOnboardData.SaveLedConfigs();
                                                       }
                                   );
        }

        return _saveLedConfigsCommand;
      }
    }

    /// <summary>
    /// Asks the model to rebuild its stack configuration. The card views re-filter only when the
    /// model raises StackConfigDetermined.
    /// </summary>
    public RelayCommand RefreshStackConfigButtonCommand
    {
      get
      {
        if (_refreshStackConfigButtonCommand == null)
        {
          _refreshStackConfigButtonCommand = new RelayCommand( () =>
                                                      {
                                                        _diagnosticCard.RefreshStackConfiguration();
                                                      }
                                 );
        }

        return _refreshStackConfigButtonCommand;
      }
    }

    /// <summary>
    /// Starts a new process from the file of Application.ResourceAssembly and then shuts this
    /// application down. Application.Current must exist, so this works only inside a running WPF
    /// Application.
    /// </summary>
    public RelayCommand RestartApplicationButtonCommand
    {
      get
      {
        if (_restartApplicationButtonCommand == null)
        {
          _restartApplicationButtonCommand = new RelayCommand(
            () =>
              {
                System.Diagnostics.Process.Start( Application.ResourceAssembly.Location );
                Application.Current.Shutdown();
              }
          );
        }
        return _restartApplicationButtonCommand;
      }
    }

    #endregion
    
    #region Event Handlers

    /// <summary>
    /// Filters ConsoleCards and RemoteCards. Master and expansion cards pass when an FPGA was
    /// detected. A slave card reporting McFlex or McFlexPlus sets McFlexDetected; once the flag is
    /// set, slave cards are hidden, and otherwise a slave passes if an FPGA, SFP or EEPROM was
    /// detected. A flex card passes only when it reports McFlex or McFlexPlus and an SFP or EEPROM
    /// was detected. Any other item is rejected.
    /// </summary>
    private void DetectedFpgas_Filter(object sender, FilterEventArgs e)
    {
      if (e.Item is DiagMasterCard)
      {
        e.Accepted = ((DiagMasterCard)e.Item).FpgaDetected;
      }
      else if (e.Item is DiagExpansionCard)
      {
        e.Accepted = ((DiagExpansionCard)e.Item).FpgaDetected;
      }
      else if (e.Item is DiagSlaveCard)
      {
        // For example, with slaves A (not McFlex) then B (McFlex) and the flag cleared beforehand:
        // A is judged on its detections, B sets the flag and is hidden, and any slave after B is
        // hidden too.
        if ( ( (DiagSlaveCard) e.Item ).DetectedCardDescription == MediaConverterId.McFlex.Description() | ( (DiagSlaveCard) e.Item ).DetectedCardDescription == MediaConverterId.McFlexPlus.Description() )
        {
          McFlexDetected = true;
        }

        if (((DiagSlaveCard)e.Item).FpgaDetected | ((DiagSlaveCard)e.Item).SfpDetected | ((DiagSlaveCard)e.Item).EepromDetected )
        {
            if (McFlexDetected == true)
            {
                e.Accepted = false;
            }
            else
          {
            e.Accepted = true;
          }
        }
        else
        {
          e.Accepted = false;
        }
      }
      else if (e.Item is DiagFlexCard)
      {
        if (((DiagFlexCard)e.Item).DetectedCardDescription != MediaConverterId.McFlex.Description() & ((DiagFlexCard)e.Item).DetectedCardDescription != MediaConverterId.McFlexPlus.Description())
        {
          e.Accepted = false;
        }
        else
        {
          if (((DiagFlexCard)e.Item).SfpDetected | ((DiagFlexCard)e.Item).EepromDetected)
          {
            e.Accepted = true;
          }
          else
          {
            e.Accepted = false;
          }

        }
      }
      else
      {
        e.Accepted = false;
      }

    }

    /// <summary>
    /// Accepts only slave cards whose description is McFlex, not McFlexPlus, and sets
    /// McFlexDetected for them. Every other item leaves the flag as it was but still raises a
    /// change notification.
    /// </summary>
    private void DetectedFlex_Filter( object sender, FilterEventArgs e )
    {
      if (e.Item is DiagSlaveCard)
      {
        if( ( (DiagSlaveCard) e.Item ).DetectedCardDescription == MediaConverterId.McFlex.Description() )
        {
          e.Accepted = true;
          McFlexDetected = true;
        }
        else
        {
          e.Accepted = false;
          McFlexDetected = McFlexDetected;
        }
      }
      else
      {
        e.Accepted = false;
        McFlexDetected = McFlexDetected;
      }
    }
    /// <summary>
    /// Shows only master cards with a detected FPGA.
    /// </summary>
    private void DetectedMbs_Filter(object sender, FilterEventArgs e)
    {
      if (e.Item is DiagMasterCard)
      {
        e.Accepted = ((DiagMasterCard)e.Item).FpgaDetected;
      }
      else
      {
        e.Accepted = false;
      }
    }
    /// <summary>
    /// Shows only slave cards with an FPGA, SFP or EEPROM detected, so the master cards copied into
    /// ConsoleMcCards are always rejected.
    /// </summary>
    private void DetectedMcs_Filter(object sender, FilterEventArgs e)
    {
      if (e.Item is DiagSlaveCard)
      {
        e.Accepted = ((DiagSlaveCard)e.Item).FpgaDetected | ((DiagSlaveCard)e.Item).SfpDetected | ((DiagSlaveCard)e.Item).EepromDetected;
      }
      else
      {
        e.Accepted = false;
      }
    }

    /// <summary>
    /// Raised by CloseModelCommand; this class does no other work on close.
    /// </summary>
    public event EventHandler RequestClose;

    private void OnRequestClose() {
      // Copying the delegate to a local stops a concurrent unsubscribe from making it null between
      // the check and the call.
      var handler = RequestClose;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Carries the IP address from the onboard data's network config at the moment the child view
    /// model reports a save.
    /// </summary>
    public event EventHandler<EventArgs<IPAddress>> NetworkConfigSaved;

    private void OnNetworkConfigSaved()
    {
      var handler = NetworkConfigSaved;
      if (handler != null)
      {
        // DiagCardOnboardData already exists here, because this method is only reached through
        // that child view model's own NetworkConfigSaved event.
        handler(this, new EventArgs<IPAddress>(DiagCardOnboardData.NetworkConfig.IP));
      }
    }

    #endregion
  }
}
