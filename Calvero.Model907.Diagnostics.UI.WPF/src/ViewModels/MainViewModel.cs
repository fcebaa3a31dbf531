/*
 * Keeps the list of diagnostic card view models, the notification list, and the visibility flags
 * for the notification view and card editor. The constructor loads saved card configurations from
 * an XML file next to the executing assembly into DiagnosticCards, then reads or creates a GUI
 * configuration file to choose GUIVersion. AddDiagnosticCard wires each card's communication
 * events into Notifications. DiagnosticCards' CollectionChanged hooks each card's RequestClose,
 * which removes both the card and its stored configuration. The add command reads editor controls,
 * builds a card and a stored configuration, and reports the result as a notification.
 */
using Calvero.Model907.Diagnostics.Models;
using Calvero.Model907.Diagnostics.UI.WPF.Common.DataAccess;
using Calvero.WPF.Misc;
using Calvero.Utilities;
using MvvmFoundation.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;

namespace Calvero.Model907.Diagnostics.UI.WPF.Common.ViewModels
{
    public class MainViewModel : ObservableObject
    {
        #region Fields
        /// <summary>
        /// Created in InitDiagCards and stays null if building the path fails there; AddConfig in
        /// the add command then throws inside its try and is reported as a notification.
        /// </summary>
        private DiagCardConfigRepository _diagCardConfigRepository;
        private GUIReleaseVersion _guiVersion;
        private ObservableCollection<Model907ViewModel> _diagnosticCards;
        private Model907ViewModel _selectedCard;

        private RollingCollection<NotificationMessage> _notifications;

        /// <summary>
        /// Read by InitGUIVersion, which looks for this file beside the executing assembly and
        /// creates it when absent.
        /// </summary>
        private string _GUIConfigsFileName = "GUIConfigs.xml";
        /// <summary>
        /// Written into a newly created GUI configuration file as the ReleaseVersion value, except
        /// under the AppData\Local\Apps\2.0 path.
        /// </summary>
        private string _defaultGUIReleaseVersion = GUIReleaseVersion.ProductionRelease.ToString();
        /// <summary>
        /// Passed to the RollingCollection constructor as its size limit.
        /// </summary>
        private const int MaxNotificationListSize = 1000;
        private bool _isNotificationViewVisible;
        private bool _isDiagCardListEditorVisible;

        private RelayCommand _showNotificationsButtonCommand;
        private RelayCommand _hideNotificationsButtonCommand;

        private RelayCommand _clearAllNotificationsCommand;

        private RelayCommand _showAddDiagnosticCardListEditorCommand;
        private RelayCommand<object> _addDiagCardConfigCommand;
        private RelayCommand _cancelDiagCardListConfigEditsCommand;
        #endregion //Fields

        #region Constructor

        public MainViewModel()
        {
            // Created before InitDiagCards so that its catch block has a list to report into; the
            // Notifications getter would otherwise create it lazily.
            _notifications = new RollingCollection<NotificationMessage>(System.Windows.Threading.Dispatcher.CurrentDispatcher, MaxNotificationListSize);

            InitDiagCards();
            InitGUIVersion();
        }
        #endregion //Constructor

        #region Properties
        /// <summary>
        /// Shows the version info displayed in the GUI subtitle
        /// </summary>
        public GUIReleaseVersion GUIVersion { get => _guiVersion; set => _guiVersion = value; }
        /// <summary>
        /// List of all diagnostic cards
        /// </summary>
        public ObservableCollection<Model907ViewModel> DiagnosticCards
        {
            get
            {
                // The handler is attached only when the collection is first created, so every card
                // added afterwards gets its RequestClose subscription through
                // _diagnosticCards_CollectionChanged.
                if (_diagnosticCards == null)
                {
                    _diagnosticCards = new ObservableCollection<Model907ViewModel>();
                    _diagnosticCards.CollectionChanged += _diagnosticCards_CollectionChanged;
                }
                return _diagnosticCards;
            }
        }
        public Model907ViewModel SelectedCard
        {
            get { return _selectedCard; }
            set
            {
                _selectedCard = value;
                RaisePropertyChanged(nameof(SelectedCard));
            }
        }

        /// <summary>
        /// List of all Notifications containing Status, Alert and Diagnostic messages
        /// </summary>
        public RollingCollection<NotificationMessage> Notifications
        {
            get
            {
                if (_notifications == null)
                {
                    _notifications = new RollingCollection<NotificationMessage>(System.Windows.Threading.Dispatcher.CurrentDispatcher, MaxNotificationListSize);
                }
                return _notifications;
            }
        }
        public bool IsNotificationViewVisible
        {
            get { return _isNotificationViewVisible; }

            set
            {
                _isNotificationViewVisible = value;
                RaisePropertyChanged(nameof(IsNotificationViewVisible));
            }
        }

        public bool IsDiagCardListEditorVisible
        {
            get { return _isDiagCardListEditorVisible; }
            set
            {
                _isDiagCardListEditorVisible = value;
                RaisePropertyChanged(nameof(IsDiagCardListEditorVisible));
            }
        }
        public string ShowNotificationsButtonText
        {
            get
            {
                return Properties.Resources.ShowNotificationsButtonText;
            }
        }
        public RelayCommand ShowNotificationsButtonCommand
        {
            get
            {
                // The command is created on first access and reused; running it toggles the flag,
                // so the same button both opens and closes the notification view.
                return _showNotificationsButtonCommand ?? (_showNotificationsButtonCommand = new RelayCommand(() =>
                {
                    IsNotificationViewVisible = !IsNotificationViewVisible;
                }));
            }
        }
        public RelayCommand HideNotificationsButtonCommand
        {
            get
            {
                return _hideNotificationsButtonCommand ?? (_hideNotificationsButtonCommand = new RelayCommand(() =>
                {
                    IsNotificationViewVisible = false;
                }));
            }
        }

        public RelayCommand ClearAllNotificationsCommand
        {
            get
            {
                return _clearAllNotificationsCommand ?? (_clearAllNotificationsCommand = new RelayCommand(() =>
                {
                    Notifications.Clear();
                }));
            }
        }

        public RelayCommand ShowDiagCardListEditorCommand
        {
            get
            {
                return _showAddDiagnosticCardListEditorCommand ?? (_showAddDiagnosticCardListEditorCommand = new RelayCommand(() =>
                {
                    IsDiagCardListEditorVisible = !IsDiagCardListEditorVisible;
                }));
            }
        }

        public RelayCommand<object> AddDiagCardConfigCommand
        {
            get
            {
                // The parameter is expected to be a List<object> of five controls in this order:
                // description, address, refresh interval and timeout text boxes, then the
                // auto-connect check box.
                return _addDiagCardConfigCommand ?? (_addDiagCardConfigCommand = new RelayCommand<object>((p) =>
                {
                    // A null parameter ends the command with nothing changed and the editor left
                    // open.
                    if (p == null) return;

                    bool isValidationError = false;
                    List<object> items = p as List<object>;
                    foreach (var item in items)
                    {
                        if (item is TextBox && item != null)
                        {
                            // UpdateSource pushes each text box's text into its bound source so
                            // that the binding's validation rules run; any error they record
                            // appears in ValidationError.
                            BindingExpression expression = (item as TextBox).GetBindingExpression(TextBox.TextProperty);
                            expression.UpdateSource();
                            if (expression.ValidationError != null)
                            {
                                isValidationError = true;
                            }
                        }
                    }
                    // With any validation error the card is not created and the editor stays open
                    // so the user can correct the input.
                    if (!isValidationError)
                    {
                        //Extracting the creation parameters from the content control list.
                        var cardDescription = (items[0] as TextBox).Text;
                        // IPAddress.Parse accepts only a literal address here, and the int.Parse
                        // calls below need whole numbers; a format exception from any of them
                        // leaves the command before a card is added.
                        var cardNameOrIP = (items[1] as TextBox).Text;
                        var cardRefreshInterval = (items[2] as TextBox).Text;
                        var cardTimeout = (items[3] as TextBox).Text;
                        var cardAutoConnectEnabled = (items[4] as CheckBox).IsChecked;

                        //Adding a new config to our repository so that if needed we can write them to a config file.
                        DiagCardConfig newCardConfig = new DiagCardConfig(cardDescription
                            , IPAddress.Parse(cardNameOrIP)
                            , int.Parse(cardRefreshInterval)
                            , int.Parse(cardTimeout)
                            , cardAutoConnectEnabled.Value);

                        // Every card is created for port 8010, with the timeout text as the third
                        // argument.
                        Model907 model = new Model907(IPAddress.Parse(cardNameOrIP), 8010, int.Parse(cardTimeout));

                        model.DataRefreshInterval = int.Parse(cardRefreshInterval);

                        AddDiagnosticCard(new Model907ViewModel(model)
                        {
                            Description = cardDescription,
                            IsAutoConnectEnabled = cardAutoConnectEnabled.Value
                        });

                        // The new card was appended, so the last index selects it; with three
                        // cards it picks index 2.
                        if (DiagnosticCards.Count > 0)
                        {
                            SelectedCard = DiagnosticCards[DiagnosticCards.Count - 1];
                        }

                        // The repository saves on addition because InitDiagCards set
                        // SaveRepositoryOnConfigAddition, so a failed write lands in this catch;
                        // the card stays in DiagnosticCards even then.
                        try
                        {
                            _diagCardConfigRepository.AddConfig(newCardConfig);
                            Notifications.Add(new NotificationMessage("Added '" + newCardConfig.Description + "' to the list of diagnostic cards."
                                , "IP: " + newCardConfig.IP + "\nRefresh Interval: " + newCardConfig.DataRefreshInterval + "ms" + "\nTimeout: " + newCardConfig.Timeout +
                                "ms\nAutoConnect Enabled: " + newCardConfig.AutoConnectEnabled));
                        }
                        catch (Exception ex)
                        {
                            Notifications.Add(new NotificationMessage("Failed to update the offline list of diagnostic card configurations.", ex.ToString()));
                        }

                        // Reached whether or not the configuration save succeeded, so the editor
                        // closes once the card itself has been added.
                        IsDiagCardListEditorVisible = false;
                    }
                }));
            }
        }

        public RelayCommand CancelDiagCardListConfigEditsCommand
        {
            get
            {
                return _cancelDiagCardListConfigEditsCommand ?? (_cancelDiagCardListConfigEditsCommand = new RelayCommand(() =>
                {
                    IsDiagCardListEditorVisible = false;
                }));
            }
        }

        public string SaveDiagCardConfigButtonText
        {
            get
            {
                return Properties.Resources.SaveDiagCardConfigButtonText;
            }
        }

        public string CancelButtonText
        {
            get
            {
                return Properties.Resources.CancelButtonText;
            }
        }
        #endregion

        private void InitGUIVersion()
        {
            try
            {
                string _gUIConfigsFileName = this._GUIConfigsFileName;
                string _defaultGUIReleaseVersion = this._defaultGUIReleaseVersion;
                string directoryName = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).Substring(6);
                string path = System.IO.Path.Combine(directoryName, _gUIConfigsFileName);

                // Check if the GUI configurations file exists
                bool fileExists = System.IO.File.Exists(path);
                
                // Create XML structure
                string Configurations = "Configurations";
                // Element names for the Configurations/Key/ReleaseVersion layout, used both to
                // build the default document and to query a loaded one.
                string Key = "Key";
                string ReleaseVersion = "ReleaseVersion";
                var defaultReleaseVersion = _defaultGUIReleaseVersion;


                // create a new XML 
                XDocument xml = new XDocument(
                    new XComment("Auto-generated File - Do Not Modify"),
                    new XElement(Configurations,
                        new XElement(Key,
                        (new XElement(ReleaseVersion, defaultReleaseVersion))
                        )));

                // An existing file supplies the first ReleaseVersion under any Key element; if
                // there is none, FirstOrDefault yields null, the Value read throws, and the catch
                // sets Debug.
                if (fileExists)
                {
                    // Load existing XML document
                    XDocument loadedXml = XDocument.Load(path);

                        var queryXml1 = from xml1 in loadedXml.Descendants(Key).Descendants(ReleaseVersion)
                                        select xml1;

                        // set GUIVersion with GUIConfigs value of ReleaseVersion
                        string releaseVersionFromConfigs = (from xml2 in queryXml1
                                                            select xml2).FirstOrDefault().Value;

                    // Enum.IsDefined with a string matches enum member names exactly, including
                    // case, so a differently cased or unknown name takes the else branch.
                    if (Enum.IsDefined(typeof(GUIReleaseVersion), releaseVersionFromConfigs))
                    {
                        GUIVersion = (GUIReleaseVersion)Enum.Parse(typeof(GUIReleaseVersion), releaseVersionFromConfigs);
                    }
                    else
                    {
                        // An unrecognised value causes the file to be overwritten with the default
                        // document; GUIVersion itself is not set in this branch.
                        xml.Save(path);
                    }
                }
                else
                {
                    // When the assembly runs from a directory containing AppData\Local\Apps\2.0,
                    // the new file gets ProductionTest instead of the default release version.
                    if (directoryName.Contains(@"AppData\Local\Apps\2.0"))
                    {
                        var queryXml1 = from xml1 in xml.Descendants(Key).Descendants(ReleaseVersion)
                                        select xml1;

                        (from xml2 in queryXml1
                         select xml2).FirstOrDefault().Value = GUIReleaseVersion.ProductionTest.ToString();
                        xml.Save(path);
                    }
                    else
                    {
                        //unpackaged
                        xml.Save(path);
                    }
                }

            }
            catch (Exception)
            {
                // Any failure in this method, including path, file access, XML parsing or a
                // missing element, leaves the GUI showing the Debug version.
                GUIVersion = GUIReleaseVersion.Debug;
            }
        }

        #region Methods

        private void InitDiagCards()
        {
            try
            {
                // create the full path
                string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).Substring(6), "DiagnosticCardConfigurations.xml");

                // create the config repository
                _diagCardConfigRepository = new DiagCardConfigRepository(path);
                // Both flags make the repository write its file whenever a configuration is added
                // or removed, which the add command and RemoveDiagnosticCardConfig rely on.
                _diagCardConfigRepository.SaveRepositoryOnConfigRemoval = true;
                _diagCardConfigRepository.SaveRepositoryOnConfigAddition = true;

                // Each stored configuration becomes a card on port 8010; a parse failure on any
                // entry jumps to the catch, so cards loaded before it remain and later ones are
                // skipped.
                _diagCardConfigRepository.DiagCardConfigs.ToList().ForEach((config) =>
                {
                    Model907 model = new Model907(IPAddress.Parse(config.IP), 8010, config.Timeout);

                    model.DataRefreshInterval = config.DataRefreshInterval;

                    AddDiagnosticCard(new Model907ViewModel(model)
                    {
                        Description = config.Description,
                        IsAutoConnectEnabled = config.AutoConnectEnabled
                    });
                });

                // The first loaded card is selected by default; with no configurations
                // SelectedCard stays null.
                if (DiagnosticCards.Count > 0)
                {
                    SelectedCard = DiagnosticCards[0];
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is shown here, whereas the add and remove paths
                // include the full exception text.
                Notifications.Add(new NotificationMessage("Failed to load the list of diagnostic card configurations.", ex.Message));
            }
        }

        /// <summary>
        /// The connection is reset before the card is dropped; removing the view model from
        /// DiagnosticCards then raises CollectionChanged, which unhooks RequestClose.
        /// </summary>
        private void RemoveDiagnosticCard(Model907ViewModel vm)
        {
            vm.DiagnosticCard.ResetConnection();
            vm.DiagnosticCard = null;
            DiagnosticCards.Remove(vm);
        }

        /// <summary>
        /// The view model is added before its events are hooked, so CollectionChanged has already
        /// subscribed RequestClose; auto-connect runs last so the connection events below are
        /// already subscribed and get reported.
        /// </summary>
        private void AddDiagnosticCard(Model907ViewModel vm)
        {
            DiagnosticCards.Add(vm);

            vm.DiagnosticCard.CommsError += (o, s) =>
            {
                // The notification title pairs the card description with the event's text Value;
                // the detail carries the local time and the message of the exception in Value2.
                Notifications.Add(new NotificationMessage(vm.Description + ": " + s.Value, System.DateTime.Now.ToString() + System.Environment.NewLine +
                    s.Value2.Message));
            };

            vm.DiagnosticCard.CommsConnected += (o, s) =>
            {
                Notifications.Add(new NotificationMessage(vm.Description + " : Connected", System.DateTime.Now.ToString()));
            };

            vm.DiagnosticCard.CommsDisconnected += (o, s) =>
            {
                Notifications.Add(new NotificationMessage(vm.Description + " : Disconnected", System.DateTime.Now.ToString()));
            };

            vm.DiagnosticCard.CommandSendFailed += (o, s) =>
            {
                Notifications.Add(new NotificationMessage(vm.Description + ": Command Send Failed",
                   System.DateTime.Now.ToString() + System.Environment.NewLine + s.Value));
            };

            vm.NetworkConfigSaved += DiagnosticCard_NetworkConfigSaved;

            if (vm.IsAutoConnectEnabled)
            {
                vm.ConnectButtonCommand.Execute(null);
            }
        }

        /// <summary>
        /// Configurations are matched by Description, and only the first match is removed, so when
        /// two cards share a description the earliest stored configuration is the one deleted.
        /// </summary>
        private void RemoveDiagnosticCardConfig(Model907ViewModel vm)
        {
            var vmConfig = _diagCardConfigRepository.DiagCardConfigs.Where(config => config.Description == vm.Description).FirstOrDefault();

            if (vmConfig != null)
            {
                try
                {
                    // Removal writes the repository file immediately because
                    // SaveRepositoryOnConfigRemoval is set; a failure is reported and the card
                    // itself is already gone from the list.
                    _diagCardConfigRepository.RemoveConfig(vmConfig);
                    Notifications.Add(new NotificationMessage("Removed '" + vmConfig.Description + "' from the list of diagnostic cards.", "IP: " + vmConfig.IP + "\nRefresh Interval: " + vmConfig.DataRefreshInterval + "ms"));
                }
                catch (Exception ex)
                {
                    Notifications.Add(new NotificationMessage("Failed to remove '" + vmConfig.Description + "' from the list of diagnostic cards.", ex.ToString()));
                }
            }
        }

        private void _diagnosticCards_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Added cards get the close handler and removed cards lose it, keeping exactly one
            // subscription for each card in the collection.
            if (e.NewItems != null && e.NewItems.Count != 0)
            {
                foreach (Model907ViewModel vm in e.NewItems)
                    vm.RequestClose += OnDiagnosticCardRequestClose;
            }
            if (e.OldItems != null && e.OldItems.Count != 0)
            {
                foreach (Model907ViewModel vm in e.OldItems)
                    vm.RequestClose -= OnDiagnosticCardRequestClose;
            }
        }

        private void DiagnosticCard_NetworkConfigSaved(object sender, EventArgs<IPAddress> e)
        {
            // The sender is expected to be the card view model that raised NetworkConfigSaved; its
            // configuration is found by Description, as in RemoveDiagnosticCardConfig.
            Model907ViewModel vm = sender as Model907ViewModel;

            DiagCardConfig config = _diagCardConfigRepository.DiagCardConfigs.Where(cfg => cfg.Description == vm.Description).FirstOrDefault();

            if (config != null)
            {
                // The new address is stored as text and saved at once, then the card is rebuilt
                // because its model is constructed with the address.
                config.IP = e.Value.ToString();
                _diagCardConfigRepository.SaveConfigs();

                RemoveDiagnosticCard(vm);
                // The replacement is appended at the end of the list, and only the address,
                // timeout and description carry over; the refresh interval and auto-connect flag
                // are not set on it.
                AddDiagnosticCard(new Model907ViewModel(new Model907(IPAddress.Parse(config.IP), 8010, config.Timeout))
                {
                    Description = config.Description
                });
            }
        }
        private void OnDiagnosticCardRequestClose(object sender, EventArgs e)
        {

            // The card is removed before its configuration; RemoveDiagnosticCardConfig needs only
            // the Description, which is still set after DiagnosticCard has been nulled.
            RemoveDiagnosticCard(sender as Model907ViewModel);
            RemoveDiagnosticCardConfig(sender as Model907ViewModel);
        }
        #endregion
    }
}
