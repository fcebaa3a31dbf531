/*
 * The main window's view model reads saved card configurations from an XML file next to the
 * executing assembly when it is constructed. It turns each one into a Model906ViewModel in Cards
 * and selects the first. Commands show and hide the notification pane and the configuration
 * editor. The add command reads four text boxes, creates a card and saves its configuration
 * through the repository. Each card gets handlers that post controller events to Notifications,
 * and a card's RequestClose stops its refresh, removes it from Cards and deletes its saved
 * configuration.
 */
namespace Calvero.Model906.Diagnostics.UI.WPF.Common.ViewModels
{
    using DataAccess;
    using Properties;

    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Controls;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Windows.Threading;
    using System.Runtime.CompilerServices;
    using System.ComponentModel;

    using Calvero.WPF.Misc;

    using MvvmFoundation.Wpf;

    public class MainViewModel : ObservableObject
    {

        #region Fields

        /// <summary>
        /// Assigned only in LoadCardConfigs, and set up there to save the file after every addition
        /// and removal, so callers never save it explicitly.
        /// </summary>
        private Model906ConfigRepository _cardConfigRepository;
        private ObservableCollection<Model906ViewModel> _cards;
        private Model906ViewModel _selectedCard;
        /// <summary>
        /// Created lazily by the Notifications property with MaxNotificationListSize (1000) as its
        /// size argument.
        /// </summary>
        private RollingCollection<NotificationMessage> _notifications;
        private const int MaxNotificationListSize = 1000;

        private bool _isNotificationViewVisible = false;
        private bool _isCardConfigListEditorVisible = false;

        private RelayCommand _showNotificationsButtonCommand;
        private RelayCommand _hideNotificationsButtonCommand;
        private RelayCommand _clearAllNotificationsCommand;
        private RelayCommand _showCardConfigListEditorCommand;
        private RelayCommand<object> _addCardConfigCommand;
        private RelayCommand _cancelCardConfigListEditsCommand;

        #endregion Fields


        #region Constructors

        /// <summary>
        /// Loading here means Cards and SelectedCard are filled before any binding reads them; a
        /// load failure becomes a notification instead of an exception from the constructor.
        /// </summary>
        public MainViewModel()
        {
            LoadCardConfigs();
        }

        #endregion Constructors


        #region Properties

        public ObservableCollection<Model906ViewModel> Cards
        {
            get
            {
                // Subscribing on creation means every card added through this property, including
                // those loaded by the constructor, gets its RequestClose handler via
                // _cards_CollectionChanged.
                if (_cards == null)
                {
                    _cards = new ObservableCollection<Model906ViewModel>();
                    _cards.CollectionChanged += _cards_CollectionChanged;
                }

                return _cards;
            }
        }

        public Model906ViewModel SelectedCard
        {
            get
            {
                return _selectedCard;
            }

            set
            {
                // Raises the change notification even when the same card is assigned again.
                _selectedCard = value;
                RaisePropertyChanged("SelectedCard");
            }
        }

        public RollingCollection<NotificationMessage> Notifications
        {
            get
            {
                if (_notifications == null)
                {
                    // CurrentDispatcher belongs to whichever thread first reads this property, so
                    // the collection is bound to that thread's dispatcher.
                    _notifications = new RollingCollection<NotificationMessage>(System.Windows.Threading.Dispatcher.CurrentDispatcher,
                                                                                MaxNotificationListSize);
                }
                return _notifications;
            }
        }

        public bool IsNotificationViewVisible
        {
            get
            {
                return _isNotificationViewVisible;
            }

            set
            {
                _isNotificationViewVisible = value;
                RaisePropertyChanged("IsNotificationViewVisible");
            }
        }

        public bool IsCardConfigListEditorVisible
        {
            get
            {
                return _isCardConfigListEditorVisible;
            }

            set
            {
                _isCardConfigListEditorVisible = value;
                RaisePropertyChanged("IsCardConfigListEditorVisible");
            }
        }

        public string ShowNotificationsButtonText
        {
            get
            {
                return Calvero.Model906.Diagnostics.UI.WPF.Common.Properties.Resources.ShowNotificationsButtonText;
            }
        }

        public string SaveCardConfigButtonText
        {
            get
            {
                return Calvero.Model906.Diagnostics.UI.WPF.Common.Properties.Resources.SaveCardConfigButtonText;
            }
        }

        public string CancelButtonText
        {
            get
            {
                return Calvero.Model906.Diagnostics.UI.WPF.Common.Properties.Resources.CancelButtonText;
            }
        }

        #endregion Properties


        #region Commands

        public RelayCommand ShowNotificationsButtonCommand
        {
            get
            {
                if (_showNotificationsButtonCommand == null)
                {
                    _showNotificationsButtonCommand = new RelayCommand(
                        () =>
                        {
                            // Toggles rather than only showing, so a second click hides the pane
                            // again.
                            IsNotificationViewVisible = !IsNotificationViewVisible;
                        });
                }

                return _showNotificationsButtonCommand;
            }
        }

        public RelayCommand HideNotificationsButtonCommand
        {
            get
            {
                if (_hideNotificationsButtonCommand == null)
                {
                    _hideNotificationsButtonCommand = new RelayCommand(
                        () =>
                        {
                            IsNotificationViewVisible = false;
                        });
                }

                return _hideNotificationsButtonCommand;
            }
        }

        public RelayCommand ClearAllNotificationsCommand
        {
            get
            {
                if (_clearAllNotificationsCommand == null)
                {
                    _clearAllNotificationsCommand = new RelayCommand(
                        () =>
                        {
                            Notifications.Clear();
                        });
                }

                return _clearAllNotificationsCommand;
            }
        }

        public RelayCommand ShowCardConfigListEditorCommand
        {
            get
            {
                if (_showCardConfigListEditorCommand == null)
                {
                    _showCardConfigListEditorCommand = new RelayCommand(
                        () =>
                        {
                            // Toggles the editor, matching the notification button's behaviour.
                            IsCardConfigListEditorVisible = !IsCardConfigListEditorVisible;
                        });
                }

                return _showCardConfigListEditorCommand;
            }
        }

        public RelayCommand<object> AddCardConfigCommand
        {
            get
            {
                if (_addCardConfigCommand == null)
                {
                    // The parameter is expected to be a List<object> whose first four entries are
                    // text boxes for description, IP, refresh interval and timeout, in that order;
                    // a null parameter does nothing.
                    _addCardConfigCommand = new RelayCommand<object>(
                        (p) =>
                        {
                            if (p == null)
                            {
                                return;
                            }

                            //Force an update to the text boxes so that Validation.HasError is
                            //updated immediately after the user hits the add button without needing
                            //to exit the text box with pressing TAB.                            
                            Boolean hasError = false;
                            // Every text box is pushed to its source even after one fails, so all
                            // of them show their validation state at once; entries that are not
                            // text boxes are skipped.
                            foreach (var ctrl in (List<object>)p)
                            {
                                TextBox tb = ctrl as TextBox;
                                if (tb != null)
                                {
                                    BindingExpression be = tb.GetBindingExpression(TextBox.TextProperty);
                                    be.UpdateSource();
                                    if (be.ValidationError != null)
                                    {
                                        hasError = true;
                                    }
                                }                                
                            }
                            
                            if (hasError == true)
                            {
                                return;
                            }

                            string desc;
                            string ip;
                            string refreshInterval;
                            string timeout;

                            // Values are taken by position, so the order of the controls in the
                            // command parameter decides which field is which.
                            var values = (List<object>)p;
                            desc = ((TextBox)values[0]).Text;
                            ip = ((TextBox)values[1]).Text;
                            refreshInterval = ((TextBox)values[2]).Text;
                            timeout = ((TextBox)values[3]).Text;

                            // Model906 takes the timeout before the refresh interval, while
                            // Model906Config below takes them the other way round; keep both
                            // orders in step with their constructors. The card is added to Cards
                            // here, before the save is attempted.
                            AddCardConfig(new Model906ViewModel(new Model906(IPAddress.Parse(ip),
                                                                        int.Parse(timeout),
                                                                        int.Parse(refreshInterval)))
                                          {
                                              Description = desc,
                                          });
                            if (Cards.Count > 0)
                            {
                                // AddCardConfig appends, so the new card is the last item and
                                // becomes the selection.
                                SelectedCard = Cards[Cards.Count - 1];
                            }

                            // If saving fails the card stays in Cards, so the list on screen and
                            // the file can differ until the next load; the failure is reported
                            // with the full exception text.
                            try
                            {
                                var cfg = new DataAccess.Model906Config(desc,
                                                                        IPAddress.Parse(ip),
                                                                        int.Parse(refreshInterval),
                                                                        int.Parse(timeout));
                                _cardConfigRepository.AddConfig(cfg);
                                Notifications.Add(new NotificationMessage(String.Format("Added '{0}' to the list of cards.", cfg.Description),
                                                                          String.Format("IP: {0}\nRefresh Interval: {1}ms\nTimeout: {2}ms",
                                                                          cfg.IP,
                                                                          cfg.DataRefreshInterval,
                                                                          cfg.Timeout)));
                            }
                            catch (Exception ex)
                            {
                                Notifications.Add(new NotificationMessage("Failed to update the offline list of card configurations.",
                                                                          ex.ToString()));
                            }

                            // The editor closes whether or not the save succeeded.
                            IsCardConfigListEditorVisible = false;
                        });
                }

                return _addCardConfigCommand;
            }
        }

        public RelayCommand CancelCardConfigListEditsCommand
        {
            get
            {
                if (_cancelCardConfigListEditsCommand == null)
                {
                    _cancelCardConfigListEditsCommand = new RelayCommand(
                        () =>
                        {
                            // Only hides the editor; no card or configuration is added.
                            IsCardConfigListEditorVisible = false;
                        });
                }

                return _cancelCardConfigListEditsCommand;
            }
        }

        #endregion Commands


        #region Helper Methods

        private void LoadCardConfigs()
        {
            try
            {
                string location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase).Substring(6);
                string cfgPath = Path.Combine(location, "CardConfigurations.xml");
                // The two flags make the repository write the file itself whenever AddConfig or
                // RemoveConfig succeeds.
                _cardConfigRepository = new Model906ConfigRepository(cfgPath)
                {
                    SaveRepositoryOnConfigRemoval = true,
                    SaveRepositoryOnConfigAddition = true,
                };

                // Configs are copied to a list first and added in stored order. An unparsable IP
                // throws out of the loop, which keeps the cards already added, skips the rest, and
                // reports only e.Message.
                _cardConfigRepository.Configs.ToList().ForEach(config =>
                {
                    AddCardConfig(new Model906ViewModel(new Model906(IPAddress.Parse(config.IP),
                                                                  config.Timeout,
                                                                  config.DataRefreshInterval))
                                  {
                                      Description = config.Description,
                                  });
                }
                );

                if (Cards.Count > 0)
                {
                    // Selects the first loaded card so the detail view has content on start-up.
                    SelectedCard = Cards[0];
                }
            }
            catch (Exception e)
            {
                Notifications.Add(new NotificationMessage("Failed to load the list of card configurations.",
                                                          e.Message));
            }
        }

        /// <summary>
        /// Adds to Cards only; saving is up to the caller, so both loading and the add command use
        /// this method.
        /// </summary>
        private void AddCardConfig(Model906ViewModel vm)
        {
            Cards.Add(vm);

            #region Event Subscriptions

            // Each handler captures vm and is never detached here, so it lives as long as the
            // card's controller. The lock serialises these handlers' additions to Notifications
            // with one another.
            vm.Card.ModbusController.ModbusExceptionCodeReceived += (o, s) =>
            {
                lock (Notifications)
                {
                    // The message is the card description followed by s.Value2 and then s.Value in
                    // brackets, with the local time as the detail text.
                    Notifications.Add(new NotificationMessage(String.Format("{0}: {1} [{2}]",
                                                                            vm.Description,
                                                                            s.Value2, s.Value),
                                                              DateTime.Now.ToString()));
                }
            };

            vm.Card.ModbusController.DataRefreshEnabled += (o, s) =>
            {
                lock (Notifications)
                {
                    Notifications.Add(new NotificationMessage(vm.Description + ": Data Refresh Enabled",
                                                              DateTime.Now.ToString()));
                }
            };

            vm.Card.ModbusController.DataRefreshDisabled += (o, s) =>
            {
                lock (Notifications)
                {
                    Notifications.Add(new NotificationMessage(vm.Description + ": Data Refresh Disabled",
                                                              DateTime.Now.ToString()));
                }
            };
            #endregion
        }

        private void RemoveCardConfig(Model906ViewModel vm)
        {
            // Configurations are matched by Description alone. With duplicate descriptions only
            // the first match is removed, and with no match nothing happens and no notification is
            // shown.
            var cfg = _cardConfigRepository.Configs.Where(config => (config.Description == vm.Description)).FirstOrDefault();
            if (cfg != null)
            {
                try
                {
                    _cardConfigRepository.RemoveConfig(cfg);
                    Notifications.Add(new NotificationMessage(String.Format("Removed '{0}' from the list of cards.", cfg.Description),
                                                              String.Format("IP: {0}\nRefresh Interval: {1}ms\nTimeout: {2}ms",
                                                              cfg.IP,
                                                              cfg.DataRefreshInterval,
                                                              cfg.Timeout)));
                }
                catch (Exception e)
                {
                    Notifications.Add(new NotificationMessage(String.Format("Failed to remove '{0}' from the list of cards.", cfg.Description),
                                                              e.ToString()));
                }
            }
        }

        private void RemoveCard(Model906ViewModel vm)
        {
            // Refresh is stopped before Card is cleared, because afterwards the controller can no
            // longer be reached through vm.
            vm.Card.ModbusController.StopDataRefresh();
            vm.Card = null;
            // Removing from Cards raises CollectionChanged, which detaches this card's
            // RequestClose handler.
            Cards.Remove(vm);
        }

        #endregion Helper Methods


        #region Event Handlers

        /// <summary>
        /// Hooks RequestClose on added cards and unhooks it from removed ones. A Clear on the
        /// collection reports no OldItems, so handlers are not detached in that case.
        /// </summary>
        private void _cards_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if ((e.NewItems != null) && (e.NewItems.Count != 0))
            {
                foreach (var newModel in e.NewItems)
                {
                    ((Model906ViewModel)newModel).RequestClose += OnCardConfigRequestClose;
                }
            }

            if ((e.OldItems != null) && (e.OldItems.Count != 0))
            {
                foreach (var oldModel in e.OldItems)
                {
                    ((Model906ViewModel)oldModel).RequestClose -= OnCardConfigRequestClose;                    
                }
            }
        }

        private void OnCardConfigRequestClose(object sender, EventArgs e)
        {
            // RemoveCard runs first to stop refresh and drop the card; RemoveCardConfig only needs
            // vm.Description, which is still set after Card is cleared.
            RemoveCard(sender as Model906ViewModel);
            RemoveCardConfig(sender as Model906ViewModel);
        }

        #endregion Event Handlers

    }
}
