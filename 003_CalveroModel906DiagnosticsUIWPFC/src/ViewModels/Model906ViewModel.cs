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

        private Model906 _card;
        private string _description;
        private Model906.CopperPortIdent _selectedCopperPort;
        private EthernetLinkSpeed _selectedLinkSpeed = EthernetLinkSpeed.Link1000BaseT;
        private string _switchRegisterNumber = "00";
        private string _switchRegisterData = "00";

        #endregion Fields


        #region Constructors

        public Model906ViewModel(Model906 card)
        {
            _card = card;

            CloseCommand = new RelayCommand(OnRequestClose);
            StartDataRefreshCommand = new RelayCommand(() => Card.ModbusController.StartDataRefresh());
            StopDataRefreshCommand = new RelayCommand(() => Card.ModbusController.StopDataRefresh());
            SfpEnableCommand = new RelayCommand<string>(sfp => Card.SfpEnable(ParseSfp(sfp)));
            SfpDisableCommand = new RelayCommand<string>(sfp => Card.SfpDisable(ParseSfp(sfp)));
            RedundantModeCommand = new RelayCommand(() => Card.RedundantModeConfirmation());
            NormalModeCommand = new RelayCommand(() => Card.NormalModeConfirmation());
            EnableLinkSpeedForceCommand = new RelayCommand(() => Card.EnableLinkSpeedForce(SelectedCopperPort, SelectedLinkSpeed));
            DisableLinkSpeedForceCommand = new RelayCommand(() => Card.DisableLinkSpeedForce(SelectedCopperPort));
            SwitchBootFromBootstrapCommand = new RelayCommand(() => Card.TriggerSwitchBootFromBootstrapConfirmation());
            SwitchBootFromEepromCommand = new RelayCommand(() => Card.TriggerSwitchBootFromEepromConfirmation());
            SwitchSaveConfigToEepromCommand = new RelayCommand(() => Card.TriggerSwitchSaveCurrentConfigToEepromConfirmation());
            AssignSwAConfigCommand = new RelayCommand(() => Card.AssignSwAConfig(SwitchRegisterNumber, SwitchRegisterData));
            AssignSwBConfigCommand = new RelayCommand(() => Card.AssignSwBConfig(SwitchRegisterNumber, SwitchRegisterData));
            ReadSwAConfigCommand = new RelayCommand(() => Card.ReadSwAConfig());
            ReadSwBConfigCommand = new RelayCommand(() => Card.ReadSwBConfig());
            WriteSwAConfigCommand = new RelayCommand(() => Card.WriteSwAConfig());
            WriteSwBConfigCommand = new RelayCommand(() => Card.WriteSwBConfig());
        }

        #endregion Constructors


        #region Events

        public event EventHandler RequestClose;

        #endregion Events


        #region Properties

        public Model906 Card
        {
            get { return _card; }
            set { _card = value; RaisePropertyChanged("Card"); }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; RaisePropertyChanged("Description"); }
        }

        public Array CopperPorts { get { return Enum.GetValues(typeof(Model906.CopperPortIdent)); } }
        public Array LinkSpeeds { get { return Enum.GetValues(typeof(EthernetLinkSpeed)); } }

        public Model906.CopperPortIdent SelectedCopperPort
        {
            get { return _selectedCopperPort; }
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

        public RelayCommand CloseCommand { get; private set; }
        public RelayCommand StartDataRefreshCommand { get; private set; }
        public RelayCommand StopDataRefreshCommand { get; private set; }
        /// <summary>The parameter names the SFP: "SFP1" or "SFP2".</summary>
        public RelayCommand<string> SfpEnableCommand { get; private set; }
        public RelayCommand<string> SfpDisableCommand { get; private set; }
        public RelayCommand RedundantModeCommand { get; private set; }
        public RelayCommand NormalModeCommand { get; private set; }
        public RelayCommand EnableLinkSpeedForceCommand { get; private set; }
        public RelayCommand DisableLinkSpeedForceCommand { get; private set; }
        public RelayCommand SwitchBootFromBootstrapCommand { get; private set; }
        public RelayCommand SwitchBootFromEepromCommand { get; private set; }
        public RelayCommand SwitchSaveConfigToEepromCommand { get; private set; }
        public RelayCommand AssignSwAConfigCommand { get; private set; }
        public RelayCommand AssignSwBConfigCommand { get; private set; }
        public RelayCommand ReadSwAConfigCommand { get; private set; }
        public RelayCommand ReadSwBConfigCommand { get; private set; }
        public RelayCommand WriteSwAConfigCommand { get; private set; }
        public RelayCommand WriteSwBConfigCommand { get; private set; }

        #endregion Commands


        #region Helper Methods

        private static Model906.SfpIdent ParseSfp(string sfp)
        {
            return (Model906.SfpIdent)Enum.Parse(typeof(Model906.SfpIdent), sfp);
        }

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
