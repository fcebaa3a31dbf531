/*
 * Binds one Model906 card to a view. The properties hold the user's choices: copper port, link
 * speed, and the switch register number and data as hex text. Each command is created on first
 * access, reused afterwards, and forwards those choices to Card or Card.ModbusController when it
 * runs. The command lambdas read Card and the selections at run time, not at creation, so
 * replacing Card or changing a selection affects commands that already exist. Every setter raises
 * PropertyChanged with the property's name, even when the value is unchanged.
 */
namespace Calvero.Model906.Diagnostics.UI.WPF.Common.ViewModels
{
    using System;

    using Calvero.Utilities;

    using MvvmFoundation.Wpf;

    /// <summary>
    /// One Model 906 card on screen: its data (through Card) and the commands that reach it.
    /// </summary>
    public class Model906ViewModel : ObservableObject
    {
        #region Fields

        /// <summary>
        /// All commands reach the card through the Card property, which reads this field.
        /// </summary>
        private Model906 _card;
        private string _description;
        private Model906.CopperPortIdent _selectedCopperPort;
        /// <summary>
        /// Link speed starts at 1G. The copper port starts at the default value of CopperPortIdent.
        /// </summary>
        private EthernetLinkSpeed _selectedLinkSpeed = EthernetLinkSpeed.Link1000BaseT;
        /// <summary>
        /// Held as text and passed to the card unparsed.
        /// </summary>
        private string _switchRegisterNumber = "00";
        private string _switchRegisterData = "00";

        /// <summary>
        /// Each command field stays null until its getter first runs; after that the same instance
        /// is returned, so bindings see one stable object.
        /// </summary>
        private RelayCommand _closeCommand;
        private RelayCommand _startDataRefreshCommand;
        private RelayCommand _stopDataRefreshCommand;
        private RelayCommand<string> _sfpEnableCommand;
        private RelayCommand<string> _sfpDisableCommand;
        private RelayCommand _redundantModeCommand;
        private RelayCommand _normalModeCommand;
        private RelayCommand _enableLinkSpeedForceCommand;
        private RelayCommand _disableLinkSpeedForceCommand;
        private RelayCommand _switchBootFromBootstrapCommand;
        private RelayCommand _switchBootFromEepromCommand;
        private RelayCommand _switchSaveConfigToEepromCommand;
        private RelayCommand _assignSwAConfigCommand;
        private RelayCommand _assignSwBConfigCommand;
        private RelayCommand _readSwAConfigCommand;
        private RelayCommand _readSwBConfigCommand;
        private RelayCommand _writeSwAConfigCommand;
        private RelayCommand _writeSwBConfigCommand;

        #endregion Fields


        #region Constructors

        /// <summary>
        /// Stores only the card; Description starts null and every command is built lazily.
        /// </summary>
        public Model906ViewModel(Model906 card)
        {
            _card = card;
        }

        #endregion Constructors


        #region Events

        /// <summary>
        /// Raised by CloseCommand with EventArgs.Empty; nothing happens if no handler is attached.
        /// </summary>
        public event EventHandler RequestClose;

        #endregion Events


        #region Properties

        public Model906 Card
        {
            get { return _card; }
            // Raising Card lets bindings into the card's data re-read. Existing commands follow
            // the new card because their lambdas read Card each time they run.
            set { _card = value; RaisePropertyChanged("Card"); }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; RaisePropertyChanged("Description"); }
        }

        /// <summary>The ports with force bits in register 40175: Cu1 to Cu4.</summary>
        public Model906.CopperPortIdent[] CopperPorts
        {
            // A new array on each read; the contents never change, so a bound list always shows
            // the same four ports.
            get { return new[] { Model906.CopperPortIdent.Cu1, Model906.CopperPortIdent.Cu2, Model906.CopperPortIdent.Cu3, Model906.CopperPortIdent.Cu4 }; }
        }
        /// <summary>The speeds EnableLinkSpeedForce writes: 100M, 1G and, on Cu4, 2.5G.</summary>
        public EthernetLinkSpeed[] LinkSpeeds
        {
            // The chosen speed is not checked against SelectedCopperPort here;
            // EnableLinkSpeedForce receives the pair exactly as selected.
            get { return new[] { EthernetLinkSpeed.Link100BaseT, EthernetLinkSpeed.Link1000BaseT, EthernetLinkSpeed.Link2500BaseT }; }
        }

        public Model906.CopperPortIdent SelectedCopperPort
        {
            get { return _selectedCopperPort; }
            // Read by both link speed force commands when they run, so the latest choice is the
            // one applied.
            set { _selectedCopperPort = value; RaisePropertyChanged("SelectedCopperPort"); }
        }

        public EthernetLinkSpeed SelectedLinkSpeed
        {
            get { return _selectedLinkSpeed; }
            set { _selectedLinkSpeed = value; RaisePropertyChanged("SelectedLinkSpeed"); }
        }

        /// <summary>Switch register number for AssignSwA/SwBConfig, in hex.</summary>
        public string SwitchRegisterNumber
        {
            get { return _switchRegisterNumber; }
            // Passed unparsed to AssignSwAConfig or AssignSwBConfig together with
            // SwitchRegisterData.
            set { _switchRegisterNumber = value; RaisePropertyChanged("SwitchRegisterNumber"); }
        }

        /// <summary>Switch register data for AssignSwA/SwBConfig, in hex.</summary>
        public string SwitchRegisterData
        {
            get { return _switchRegisterData; }
            set { _switchRegisterData = value; RaisePropertyChanged("SwitchRegisterData"); }
        }

        #endregion Properties


        #region Commands

        public RelayCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    // Only raises RequestClose; closing the window is left to whoever handles that
                    // event.
                    _closeCommand = new RelayCommand(OnRequestClose);
                }

                return _closeCommand;
            }
        }

        public RelayCommand StartDataRefreshCommand
        {
            get
            {
                if (_startDataRefreshCommand == null)
                {
                    // Start and stop go to the card's ModbusController rather than to the card
                    // itself.
                    _startDataRefreshCommand = new RelayCommand(() => Card.ModbusController.StartDataRefresh());
                }

                return _startDataRefreshCommand;
            }
        }

        public RelayCommand StopDataRefreshCommand
        {
            get
            {
                if (_stopDataRefreshCommand == null)
                {
                    _stopDataRefreshCommand = new RelayCommand(() => Card.ModbusController.StopDataRefresh());
                }

                return _stopDataRefreshCommand;
            }
        }

        /// <summary>The parameter names the SFP: "SFP1" or "SFP2".</summary>
        public RelayCommand<string> SfpEnableCommand
        {
            get
            {
                if (_sfpEnableCommand == null)
                {
                    // The string parameter becomes an SfpIdent through ParseSfp before it reaches
                    // the card.
                    _sfpEnableCommand = new RelayCommand<string>(sfp => Card.SfpEnable(ParseSfp(sfp)));
                }

                return _sfpEnableCommand;
            }
        }

        public RelayCommand<string> SfpDisableCommand
        {
            get
            {
                if (_sfpDisableCommand == null)
                {
                    _sfpDisableCommand = new RelayCommand<string>(sfp => Card.SfpDisable(ParseSfp(sfp)));
                }

                return _sfpDisableCommand;
            }
        }

        public RelayCommand RedundantModeCommand
        {
            get
            {
                if (_redundantModeCommand == null)
                {
                    // Calls the card with no arguments; these commands use none of the view
                    // model's selections.
                    _redundantModeCommand = new RelayCommand(() => Card.RedundantModeConfirmation());
                }

                return _redundantModeCommand;
            }
        }

        public RelayCommand NormalModeCommand
        {
            get
            {
                if (_normalModeCommand == null)
                {
                    _normalModeCommand = new RelayCommand(() => Card.NormalModeConfirmation());
                }

                return _normalModeCommand;
            }
        }

        public RelayCommand EnableLinkSpeedForceCommand
        {
            get
            {
                if (_enableLinkSpeedForceCommand == null)
                {
                    // Reads SelectedCopperPort and SelectedLinkSpeed when the command runs, not
                    // when it is created.
                    _enableLinkSpeedForceCommand = new RelayCommand(() => Card.EnableLinkSpeedForce(SelectedCopperPort, SelectedLinkSpeed));
                }

                return _enableLinkSpeedForceCommand;
            }
        }

        public RelayCommand DisableLinkSpeedForceCommand
        {
            get
            {
                if (_disableLinkSpeedForceCommand == null)
                {
                    // Takes only the port; SelectedLinkSpeed is not used.
                    _disableLinkSpeedForceCommand = new RelayCommand(() => Card.DisableLinkSpeedForce(SelectedCopperPort));
                }

                return _disableLinkSpeedForceCommand;
            }
        }

        public RelayCommand SwitchBootFromBootstrapCommand
        {
            get
            {
                if (_switchBootFromBootstrapCommand == null)
                {
                    // Each of these three switch boot and save commands makes one argument-free
                    // call on the card.
                    _switchBootFromBootstrapCommand = new RelayCommand(() => Card.TriggerSwitchBootFromBootstrapConfirmation());
                }

                return _switchBootFromBootstrapCommand;
            }
        }

        public RelayCommand SwitchBootFromEepromCommand
        {
            get
            {
                if (_switchBootFromEepromCommand == null)
                {
                    _switchBootFromEepromCommand = new RelayCommand(() => Card.TriggerSwitchBootFromEepromConfirmation());
                }

                return _switchBootFromEepromCommand;
            }
        }

        public RelayCommand SwitchSaveConfigToEepromCommand
        {
            get
            {
                if (_switchSaveConfigToEepromCommand == null)
                {
                    _switchSaveConfigToEepromCommand = new RelayCommand(() => Card.TriggerSwitchSaveCurrentConfigToEepromConfirmation());
                }

                return _switchSaveConfigToEepromCommand;
            }
        }

        public RelayCommand AssignSwAConfigCommand
        {
            get
            {
                if (_assignSwAConfigCommand == null)
                {
                    // Sends the current register number and data text to the SwA side.
                    _assignSwAConfigCommand = new RelayCommand(() => Card.AssignSwAConfig(SwitchRegisterNumber, SwitchRegisterData));
                }

                return _assignSwAConfigCommand;
            }
        }

        public RelayCommand AssignSwBConfigCommand
        {
            get
            {
                if (_assignSwBConfigCommand == null)
                {
                    // Same inputs as AssignSwAConfigCommand, sent to the SwB side.
                    _assignSwBConfigCommand = new RelayCommand(() => Card.AssignSwBConfig(SwitchRegisterNumber, SwitchRegisterData));
                }

                return _assignSwBConfigCommand;
            }
        }

        public RelayCommand ReadSwAConfigCommand
        {
            get
            {
                if (_readSwAConfigCommand == null)
                {
                    // The read and write config commands take no arguments and pass nothing from
                    // this view model.
                    _readSwAConfigCommand = new RelayCommand(() => Card.ReadSwAConfig());
                }

                return _readSwAConfigCommand;
            }
        }

        public RelayCommand ReadSwBConfigCommand
        {
            get
            {
                if (_readSwBConfigCommand == null)
                {
                    _readSwBConfigCommand = new RelayCommand(() => Card.ReadSwBConfig());
                }

                return _readSwBConfigCommand;
            }
        }

        public RelayCommand WriteSwAConfigCommand
        {
            get
            {
                if (_writeSwAConfigCommand == null)
                {
                    _writeSwAConfigCommand = new RelayCommand(() => Card.WriteSwAConfig());
                }

                return _writeSwAConfigCommand;
            }
        }

        public RelayCommand WriteSwBConfigCommand
        {
            get
            {
                if (_writeSwBConfigCommand == null)
                {
                    _writeSwBConfigCommand = new RelayCommand(() => Card.WriteSwBConfig());
                }

                return _writeSwBConfigCommand;
            }
        }

        #endregion Commands


        #region Helper Methods

        /// <summary>
        /// Enum.Parse is case-sensitive. It throws ArgumentException for a name that is not in
        /// SfpIdent and ArgumentNullException for a null parameter. It also accepts a numeric
        /// string.
        /// </summary>
        private static Model906.SfpIdent ParseSfp(string sfp)
        {
            return (Model906.SfpIdent)Enum.Parse(typeof(Model906.SfpIdent), sfp);
        }

        /// <summary>
        /// Nothing is raised when no handler is attached.
        /// </summary>
        private void OnRequestClose()
        {
            if (RequestClose != null)
            {
                RequestClose(this, EventArgs.Empty);
            }
        }

        #endregion Helper Methods
    }
}
