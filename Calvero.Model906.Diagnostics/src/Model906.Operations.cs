using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Calvero.Communications.Modbus;
using Calvero.Model906.Diagnostics.Models;
using Calvero.Utilities;

namespace Calvero.Model906.Diagnostics
{
    /// <summary>
    /// Root object for the Model 906 DLL; master class for Model 906.
    /// </summary>
    public partial class Model906 : INotifyPropertyChanged, ITagGroupRefresher
    {
        #region Public Properties

        /// <summary>
        /// ModbusController object that holds all Modbus connection and settings and list of Tags.
        /// </summary>
        public ModbusController ModbusController
        {
            get { return _modbusController; }
        }

        /// <summary>
        /// Collection of data items of the Model 906 board information.
        /// </summary>
        public BoardInfo BoardInfo
        {
            get { return _boardInfo; }
        }

        /// <summary>
        /// Collection of Sfp data objects for each optical Sfp.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<Sfp> Sfps
        {
            // Returns a read-only wrapper, so callers cannot add or remove SFPs.
            get { return _sfps.AsReadOnly(); }
        }

        /// <summary>
        /// Collection of data items holding the general link status information.
        /// </summary>
        public LinkStatus LinkStatus
        {
            get { return _linkStatus; }
        }

        /// <summary>
        /// Collection of data items holding firmware information.
        /// </summary>
        public FirmwareStatus FirmwareStatus
        {
            get { return _firmwareStatus; }
        }

        /// <summary>
        /// Collection of data items holding switch configuration information.
        /// </summary>
        public SwitchInfo SwitchInfo
        {
            get { return _switchInfo; }
        }

        /// <summary>
        /// Collection of data items holding SFP Status information.
        /// </summary>
        public SfpStatus SfpStatus
        {
            get { return _sfpStatus; }
        }

        /// <summary>
        /// Collection of data items holding ADC Status information.
        /// </summary>
        public AdcStatus AdcStatus
        {
            get { return _adcStatus; }
        }

        /// <summary>
        /// Collection of data items holding Card Status information.
        /// </summary>
        public CardStatus CardStatus
        {
            get { return _cardStatus; }
        }

        /// <summary>
        /// Collection of data items holding the extended link counter information.
        /// </summary>
        public LinkCounterInfo LinkCounterInfoExtended
        {
            get { return _linkCounterInfoExtended; }
        }
        
        #endregion

        #region Private Init and utility methods

        // Board Info
        private void InitBoardInfo()
        {
            // Each group is looked up by its exact Description. If no group matches, Find returns
            // null and that null is what gets passed on.
            _boardInfo = new BoardInfo("Board Info", _tagGroups.Find(g => g.Description == "Board Info Registers"), this);
        }

        // Sfps
        private void InitSfps()
        {
            // The list order is fixed: index 0 is the local SFP1 group and index 1 is the remote
            // SFP2 group.
            _sfps = new List<Sfp>
                        {
                            new Sfp("SFP-Local",
                                    _tagGroups.Find(g => g.Description == "SFP1 Registers"), this),
                            new Sfp("SFP-Remote",
                                    _tagGroups.Find(g => g.Description == "SFP2 Registers"), this)
                        };
        }

        // ADC
        private void InitAdc()
        {
            _adcStatus = new AdcStatus("ADC Status", _tagGroups.Find(g => g.Description == "ADC Registers"), this);
        }

        // Link Status
        private void InitLinkStatus()
        {
            _linkStatus = new LinkStatus("Link Status", _tagGroups.Find(g => g.Description == "Link Status Registers"), this);
        }

        // Firmware Status
        private void InitFirmwareStatus()
        {
            _firmwareStatus = new FirmwareStatus("Firmware Status", _tagGroups.Find(g => g.Description == "Firmware Status Registers"), this);
        }

        // Switch Info
        private void InitSwitchInfo()
        {
            _switchInfo = new SwitchInfo("Switch Info", _tagGroups.Find(g => g.Description == "Ethernet Switch Registers"), this);
        }

        // SFP Control   // SFP Status
        private void InitSfpControl()
        {
            // This wraps the "SFP Misc Registers" group, the same group that holds control
            // register 40002.
            _sfpStatus = new SfpStatus("SFP Control", _tagGroups.Find(g => g.Description == "SFP Misc Registers"), this);
        }

        // Card Status
        private void InitCardStatus()
        {
            _cardStatus = new CardStatus("Card Status", _tagGroups.Find(g => g.Description == "Card Status Registers"), this);
        }

        // LinkCounterInfoExtended
        private void InitExtendedLinkCounters()
        {
            _linkCounterInfoExtended = new LinkCounterInfo("Extended Link Counters", _tagGroups.Find(g => g.Description == "Extended Link Counters"), this);
        }

        //get bit number for designated port from Model 906 spec document (v3.5.1) Page 29.
        private int GetLinkSpeedForceBitNum(Model906.CopperPortIdent port)
        {
            int portBitNumber;

            // Speed bit in register 40175 for each copper port. Cu4 also uses the bit above the
            // one returned here.
            switch (port)
            {
                case Model906.CopperPortIdent.Cu1:
                    portBitNumber= 4;
                    break;
                case Model906.CopperPortIdent.Cu2:
                    portBitNumber= 5;
                    break;
                case Model906.CopperPortIdent.Cu3:
                    portBitNumber= 6;
                    break;
                case Model906.CopperPortIdent.Cu4:
                    portBitNumber= 7;
                    break;
                case Model906.CopperPortIdent.Cu5:
                    // Cu5 has no speed bit in register 40175.
                    throw new ArgumentOutOfRangeException("port", "Unsupported copper port specified.");
                default:
                    // Only Cu1 to Cu4 are mapped. Any other value throws, so EnableLinkSpeedForce
                    // and DisableLinkSpeedForce throw before writing anything.
                    throw new ArgumentOutOfRangeException("port", "Unsupported copper port specified.");
            }
            return portBitNumber;
        }

        //get bit number for designated port from Model 906 spec document (v3.5.1) Page 29.
        private int GetLinkSpeedForceEnableBitNum(Model906.CopperPortIdent port)
        {
            int portBitNumber;

            // Enable bit in register 40175 for each port. It is set to force the speed and cleared
            // to release it.
            switch (port)
            {
                case Model906.CopperPortIdent.Cu1:
                    portBitNumber = 0;
                    break;
                case Model906.CopperPortIdent.Cu2:
                    portBitNumber = 1;
                    break;
                case Model906.CopperPortIdent.Cu3:
                    portBitNumber = 2;
                    break;
                case Model906.CopperPortIdent.Cu4:
                    portBitNumber = 3;
                    break;
                case Model906.CopperPortIdent.Cu5:
                    // Cu5 has no enable bit in register 40175.
                    throw new ArgumentOutOfRangeException("port", "Unsupported copper port specified.");
                default:
                    throw new ArgumentOutOfRangeException("port", "Unsupported copper port specified.");
            }
            return portBitNumber;
        }

        // When adding new TagGroup to controller, may as well just reassign everything over
        private void UpdateTagGroups()
        {
            // The whole list is reassigned, so the controller sees every group, including any
            // added since the last call.
            ModbusController.TagGroups = _tagGroups;
        }


        public ushort ConvertToUshort(ushort data, ushort offset)
        {
            // The sum is cast back to ushort in the default unchecked context, so it wraps instead
            // of throwing. For example, 65535 + 1 gives 0.
            return (ushort)(data + offset);
        }



        public bool AssignIndividualSwAConfig(string assignRegisterNumberSw, string assignDataSw)
        {
            // AssignSwAConfig already sets bit 0 of 40178. This then sets bit 2 in a separate
            // write, which is built from the cached value of 40178 again.
            AssignSwAConfig(assignRegisterNumberSw, assignDataSw);
            //Trigger Control Register for Switch A Config using Control Register Sw A (40178)
            return TriggerSwitchConfig(Addresses.SwitchAConfigControl, 2);//load new values for present application, do not write to EEPROM
        }


        public bool AssignIndividualSwBConfig(string assignRegisterNumberSw, string assignDataSw)
        {
            // AssignSwBConfig already sets bit 0 of 40181. This then sets bit 2 in a separate
            // write, which is built from the cached value of 40181 again.
            AssignSwBConfig(assignRegisterNumberSw, assignDataSw);
            //Trigger Control Register for Switch B Config using Control Register Sw B (40181)
            return TriggerSwitchConfig(Addresses.SwitchBConfigControl, 2);//load new values for present application, do not write to EEPROM
        }

        public bool AssignSwAConfig(string assignRegisterNumberSw, string assignDataSw)
        {
            bool setRegNumSuccess = false;
            bool setDataSuccess = false;
            bool triggerControlSwitchAConfigSuccess = false;

            //convert Hex string into usable Decimal
            ushort regNumSw = Convert.ToUInt16(assignRegisterNumberSw, 16);
            ushort writeDataSw = Convert.ToUInt16(assignDataSw, 16);

            ushort regAddress = 40176;
            // Only the low eight bits of the parsed value are written. For example, "1A3" parses
            // to 0x1A3 and is sent as 0xA3 (163). Convert.ToUInt16 throws FormatException for
            // non-hex text and OverflowException above FFFF.
            short qData = Convert.ToInt16(regNumSw & 0xff);//store lowByte (right Byte) to UShort
            setRegNumSuccess = _modbusController.WriteHoldingRegister(new ModbusTag(regAddress, MBRegType.Holding), qData);
                    
            //Next, Set Address used for the UI Register Address (Low-Byte, lower 8-bits) 
            regAddress =  40177;
            qData = Convert.ToInt16(writeDataSw & 0xff);//store lowByte (right Byte) to UShort
            setDataSuccess = _modbusController.WriteHoldingRegister(new ModbusTag(regAddress, MBRegType.Holding), qData);
 
            //Trigger Control Register for Switch A Config using Control Register Sw A (40178)
            triggerControlSwitchAConfigSuccess = TriggerSwitchConfig(Addresses.SwitchAConfigControl, 0);//load new values for present application, do not write to EEPROM

            // The non-short-circuit & gives false if any of the three writes failed. All three
            // writes are still attempted after an earlier one fails.
            return (setRegNumSuccess & setDataSuccess & triggerControlSwitchAConfigSuccess);
        }

        public bool AssignSwBConfig(string assignRegisterNumberSw, string assignDataSw)
        {
            bool setRegNumSuccess = false;
            bool setDataSuccess = false;
            bool triggerControlSwitchBConfigSuccess = false;

            //convert Hex string into usable Decimal
            ushort regNumSw = Convert.ToUInt16(assignRegisterNumberSw, 16);
            ushort writeDataSw = Convert.ToUInt16(assignDataSw, 16);

            ushort regAddress = 40179;
            // Only the low byte is kept. For example, "2FF" is written as 0xFF (255). Parsing
            // throws on non-hex text or on values above FFFF.
            short qData = Convert.ToInt16(regNumSw & 0xff);//store lowByte (right Byte) to UShort
            setRegNumSuccess = _modbusController.WriteHoldingRegister(new ModbusTag(regAddress, MBRegType.Holding), qData);

            //Next, Set Address used for the UI Register Address (Low-Byte, lower 8-bits) 
            regAddress = 40180;
            qData = Convert.ToInt16(writeDataSw & 0xff);//store lowByte (right Byte) to UShort
            setDataSuccess = _modbusController.WriteHoldingRegister(new ModbusTag(regAddress, MBRegType.Holding), qData);

            //Trigger Control Register for Switch B Config using Control Register Sw B (40181)
            triggerControlSwitchBConfigSuccess = TriggerSwitchConfig(Addresses.SwitchBConfigControl, 0);//load new values for present application, do not write to EEPROM

            // All three writes run whatever their results, and the method is true only if every
            // one succeeded.
            return (setRegNumSuccess & setDataSuccess & triggerControlSwitchBConfigSuccess);
        }

        public void ReadSwAConfig()
        {
            string saveFileName;
            string[] dateTime = getCurrentDateTime();
            // The date parts are not zero-padded. For example, month 1 day 23 and month 12 day 3
            // both give "123".
            string dateNow = dateTime[0] + dateTime[1] + dateTime[2] + "_" + dateTime[3] + "h" + dateTime[4] + "m" + dateTime[5] + "s";
            string assignFileName = "readSwAConfig_" + dateNow;
            string filter = "csv files(*.csv)|*.csv";//Excel file with .csv filter
            int filterIndex = 1;


            ClearSwitchMsgs("SwARd");
            SwAReadMsg1 = "Select a Valid *.CSV File";
            saveFileName = SaveAsSelectFile(assignFileName, filter, filterIndex);
            SwAReadMsg1 = saveFileName;
            if (saveFileName == "") 
            { SwAReadMsg1 = "No File Selected";
              return;}


            // Bit 1 of 40178 asks for the switch A configuration to be copied into the register
            // map before the block read. The return value is not checked, so the read still runs
            // if this write fails.
            TriggerSwitchConfig(Addresses.SwitchAConfigControl, 1);//set bit1 to read new Switch Config from Switch to RegisterMap

            SwAReadMsg2 = "Reading Switch A Registers ...";
            //modbus start reg addr 40262
            byte[] stream = BlockReadMbData(40262, 121);
            // The CSV file is written only when the read succeeded. The file path was already
            // chosen and created by the save dialog.
            if (blockReadResult == true)
            {  
                WriteStreamFile(stream, saveFileName);
                SwAReadMsg3 = "Read Switch A and Write to CSV file Completed!";
            }
            else
            {
                SwAReadMsg3 = "Switch A - Block Read FAIL! Please try again";
            }
        }

        public void ReadSwBConfig()
        {
            string saveFileName;
            string[] dateTime = getCurrentDateTime();
            string dateNow = dateTime[0] + dateTime[1] + dateTime[2] + "_" + dateTime[3] + "h" + dateTime[4] + "m" + dateTime[5] + "s";
            string assignFileName = "readSwBConfig_" + dateNow;
            string filter = "csv files(*.csv)|*.csv";//Excel file with .csv filter
            int filterIndex = 1;


            ClearSwitchMsgs("SwBRd");
            SwBReadMsg1 = "Select a Valid *.CSV File";
            saveFileName = SaveAsSelectFile(assignFileName, filter, filterIndex);
            SwBReadMsg1 = saveFileName;
            if (saveFileName == "")
            {
                SwBReadMsg1 = "No File Selected";
                return;
            }

            // Bit 1 of 40181 copies the switch B configuration into the register map before the
            // read. A failed trigger write does not stop the read.
            TriggerSwitchConfig(Addresses.SwitchBConfigControl, 1);//set bit1 to read new Switch Config from Switch to RegisterMap

            SwBReadMsg2 = "Reading Switch B Registers ...";
            //modbus start reg addr 40390
            byte[] stream = BlockReadMbData(40390, 121);
            if (blockReadResult == true)
            {
                WriteStreamFile(stream, saveFileName);
                SwBReadMsg3 = "Read Switch B and Write to CSV file Completed!";
            }
            else
            {
                SwBReadMsg3 = "Switch B - Block Read FAIL! Please try again";
            }
        }

        public string[] getCurrentDateTime()
        {
            // DateTime.Now is read once per part, so a tick between reads can mix two moments. For
            // example, it could give a minute from one second and a second value from the next.
            string month = DateTime.Now.Month.ToString();
            string day = DateTime.Now.Day.ToString();
            string year = DateTime.Now.Year.ToString();
            string hour = DateTime.Now.Hour.ToString();
            string min = DateTime.Now.Minute.ToString();
            string sec = DateTime.Now.Second.ToString();

            return new [] { month, day, year, hour, min, sec };
        }

        public void WriteSwAConfig()
        {
            //assign defaults of current working directory & default extension
            string myFilePath = "";
            string my_Filter = "csv files(*.csv)|*.csv";//spreadsheet, or editor file extension

            int my_FilterIndex = 1;

            ClearSwitchMsgs("SwAWr");
            myFilePath = OpenSelectFileDiag("C:\\", my_Filter, my_FilterIndex);
            SwAWriteMsg1 = myFilePath;
            if (myFilePath == "")
            {
                SwAWriteMsg1 = "No File Selected";
                return;
            } 

            // The second argument selects the switch: 0 is A and 1 is B. The completed message is
            // set without checking any result.
            WriteNewSwitchConfig(myFilePath, 0);
            SwAWriteMsg3 = "Write New Configuration from CSV file to Switch A Completed!";
        }

        public void WriteSwBConfig()
        {
            //assign defaults of current working directory & default extension
            string myFilePath = "";
            string my_Filter = "csv files(*.csv)|*.csv";//spreadsheet, or editor file extension

            int my_FilterIndex = 1;

            ClearSwitchMsgs("SwBWr");
            myFilePath = OpenSelectFileDiag("C:\\", my_Filter, my_FilterIndex);
            SwBWriteMsg1 = myFilePath;
            if (myFilePath == "")
            {
                SwBWriteMsg1 = "No File Selected";
                return;
            }   


            // Passing 1 selects switch B.
            WriteNewSwitchConfig(myFilePath, 1);
            SwBWriteMsg3 = "Write New Configuration from CSV file to Switch B Completed!";
        }

        public void ClearSwitchMsgs(string switchXReadOrWrite)
        {
            // Keys not matched here clear nothing. The strings must match the callers exactly.
            if (switchXReadOrWrite == "SwARd")
            {
                SwAReadMsg1 = "";
                SwAReadMsg2 = "";
                SwAReadMsg3 = "";
            }
            else if (switchXReadOrWrite == "SwBRd")
            {
                SwBReadMsg1 = "";
                SwBReadMsg2 = "";
                SwBReadMsg3 = "";
            }
            else if (switchXReadOrWrite == "SwAWr")
            {
                SwAWriteMsg1 = "";
                SwAWriteMsg2 = "";
                SwAWriteMsg3 = "";
            }
            else if (switchXReadOrWrite == "SwBWr")
            {
                SwBWriteMsg1 = "";
                SwBWriteMsg2 = "";
                SwBWriteMsg3 = "";
            }
        }

        public String OpenSelectFileDiag(string initialDir, string filter, int filterIndex)
        {
            OpenFileDialog myOpenDiag = new OpenFileDialog();
            myOpenDiag.InitialDirectory = initialDir;//set default to open file at C:/ drive
            myOpenDiag.Filter = filter;
            myOpenDiag.FilterIndex = filterIndex;
            myOpenDiag.RestoreDirectory = true;

            // Cancel or any other result returns an empty string, which the callers treat as "No
            // File Selected".
            if (myOpenDiag.ShowDialog() == DialogResult.OK)           
            {
                return myOpenDiag.FileName;
            }
            else
            {
                return "";
            }
        }

        public String SaveAsSelectFile(string fileName, string filter, int filterIndex)
        {
            Stream myStream;
            SaveFileDialog mySaveDialog = new SaveFileDialog();
            mySaveDialog.FileName = fileName;
            mySaveDialog.Filter = filter;
            mySaveDialog.FilterIndex = filterIndex;
            mySaveDialog.RestoreDirectory = true;
            
            if (mySaveDialog.ShowDialog() == DialogResult.OK)
            {           
                // SaveFileDialog.OpenFile creates or truncates the chosen file. The file therefore
                // exists and is empty once a path is returned, even if the later block read fails.
                if ((myStream = mySaveDialog.OpenFile()) != null)
                {    
                    {
                        //get the full filepath and close the stream.
                        string file = mySaveDialog.FileName;
                        // The stream is closed at once so that WriteStreamFile can open the same
                        // path again.
                        myStream.Close();
                        return file;
                    }
                }
                else //if mySaveDialog return null to myFilePath
                {
                    return "";
                }
            }
            else //if mySaveDialog not ok, return empty string to myFilePath
            {
                return "";
            }
        }

        public bool TriggerSwAConfig(int bitNum)
        {
            // Same cached read-modify-write as TriggerSwitchConfig, fixed to register 40178.
            ITag tagConfigTrigger = _tagGroups.Find(g => (g.Description == "Ethernet Switch Registers")).Tags.ToList().Find(t => t.Address == Addresses.SwitchAConfigControl);
            ushort configControl = tagConfigTrigger.Value;
            configControl = ByteExtensions.SetBit(configControl, bitNum);
            return _modbusController.WriteHoldingRegister((ModbusTag)tagConfigTrigger, (short)configControl);
        }

        public bool TriggerSwBConfig(int bitNum)
        {
            // Same cached read-modify-write as TriggerSwitchConfig, fixed to register 40181.
            ITag tagConfigTrigger = _tagGroups.Find(g => (g.Description == "Ethernet Switch Registers")).Tags.ToList().Find(t => t.Address == Addresses.SwitchBConfigControl);
            ushort configControl = tagConfigTrigger.Value;
            configControl = ByteExtensions.SetBit(configControl, bitNum);
            return _modbusController.WriteHoldingRegister((ModbusTag)tagConfigTrigger, (short)configControl);
        }

        public bool TriggerSwitchConfig(int regAddress, int bitNum)
        {
            ITag tagConfigTrigger = _tagGroups.Find(g => (g.Description == "Ethernet Switch Registers")).Tags.ToList().Find(t => t.Address == regAddress);
            // This is a read-modify-write on the cached tag value, not on a fresh read. Every
            // other bit in the register is written back as it was last polled. If no tag has
            // regAddress, Find returns null and the next line throws NullReferenceException.
            ushort configControl = tagConfigTrigger.Value;
            configControl = ByteExtensions.SetBit(configControl, bitNum);
            // The short cast keeps the bit pattern. For example, 0x8000 becomes -32768, and the 16
            // bits that reach the register are unchanged.
            return _modbusController.WriteHoldingRegister((ModbusTag)tagConfigTrigger, (short)configControl);
        }


        public bool RedundantMode()
        {
            // Bit 0 of 40002 is shared with SfpEnable and SfpDisable for SFP1. Setting it here is
            // the same write that SfpDisable(SFP1) makes.
            ITag tagPortState = _tagGroups.Find(g => (g.Description == "SFP Misc Registers")).Tags.ToList().Find(t => t.Address == Addresses.SfpControl);
            ushort portCtrlReg = tagPortState.Value;
            portCtrlReg = ByteExtensions.SetBit(portCtrlReg, 0);

            return _modbusController.WriteHoldingRegister((ModbusTag)tagPortState, (short)portCtrlReg);
        }

        public bool NormalMode()
        {
            ITag tagPortState = _tagGroups.Find(g => (g.Description == "SFP Misc Registers")).Tags.ToList().Find(t => t.Address == Addresses.SfpControl);
            ushort portCtrlReg = tagPortState.Value;
            // Clearing bit 0 is the same change that SfpEnable(SFP1) makes to register 40002.
            portCtrlReg = ByteExtensions.ClearBit(portCtrlReg, 0);

            return _modbusController.WriteHoldingRegister((ModbusTag)tagPortState, (short)portCtrlReg);
        }

        public void NormalModeConfirmation()
        {
            string message = "Do you want to change the card configuration to Daisy Chain Mode?" +
                            "\nTwo optical ports (SFP1 and SFP2) will be active";
            string caption = "Confirmation";
            MessageBoxButtons buttons = MessageBoxButtons.YesNo;
            DialogResult result;

            // Displays the MessageBox.
            result = MessageBox.Show(message, caption, buttons);
            // Only Yes writes the register. No shows a notice, and any other result does nothing.
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                NormalMode();
            }
            if (result == System.Windows.Forms.DialogResult.No)
            {
                MessageBox.Show("No Changes Made");
            }
        }

        public void RedundantModeConfirmation()
        {
            string message = "Do you want to change the card configuration to Redundant Mode?" +
                            "\nOnly one optical port (SFP1 or SFP2) will be active";
            string caption = "Confirmation";
            MessageBoxButtons buttons = MessageBoxButtons.YesNo;
            DialogResult result;

            // Displays the MessageBox.
            result = MessageBox.Show(message, caption, buttons);
            // Only Yes changes the mode. The write result is discarded.
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                RedundantMode();
            }
            if (result == System.Windows.Forms.DialogResult.No)
            {
                MessageBox.Show("No Changes Made");
            }
        }

        public bool SfpEnable(SfpIdent sfp)
        {
            ITag tagSfpControlReg = _tagGroups.Find(g => (g.Description == "SFP Misc Registers")).Tags.ToList().Find(t => t.Address == Addresses.SfpControl);
            ushort sfpCtrlReg = tagSfpControlReg.Value;
            switch (sfp)
            {
                case Model906.SfpIdent.SFP1:
                    // A cleared bit enables the port and a set bit disables it. Bit 0 is SFP1 and
                    // bit 1 is SFP2.
                    sfpCtrlReg = ByteExtensions.ClearBit(sfpCtrlReg, 0);
                    break;
                case Model906.SfpIdent.SFP2:
                    sfpCtrlReg = ByteExtensions.ClearBit(sfpCtrlReg, 1);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("sfp", "Unsupported SfpIdent");
            }
            return _modbusController.WriteHoldingRegister((ModbusTag)tagSfpControlReg, (short)sfpCtrlReg);


        }

        public bool SfpDisable(SfpIdent sfp)
        {
            ITag tagSfpControlReg = _tagGroups.Find(g => (g.Description == "SFP Misc Registers")).Tags.ToList().Find(t => t.Address == Addresses.SfpControl);
            ushort sfpCtrlReg = tagSfpControlReg.Value;
            switch (sfp)
            {
                case Model906.SfpIdent.SFP1:
                    // Setting the bit turns the SFP off. Bit 0 is also the bit that RedundantMode
                    // sets.
                    sfpCtrlReg = ByteExtensions.SetBit(sfpCtrlReg, 0);
                    break;
                case Model906.SfpIdent.SFP2:
                    sfpCtrlReg = ByteExtensions.SetBit(sfpCtrlReg, 1);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("sfp", "Unsupported SfpIdent");
            }
            return _modbusController.WriteHoldingRegister((ModbusTag)tagSfpControlReg, (short)sfpCtrlReg);
        }

        public bool EnableLinkSpeedForce(Model906.CopperPortIdent port, EthernetLinkSpeed linkSpeed)
        {
            // All force bits live in register 40175 of the switch group, and the change is built
            // from the cached value of that register.
            ITag tagSwitchALinkSpeedMode = _tagGroups.Find(g => (g.Description == "Ethernet Switch Registers")).Tags.ToList().Find(t => t.Address == Addresses.switchControl);
            ushort switchALinkSpeedModeControlBitsReg = tagSwitchALinkSpeedMode.Value;

            //per specification page 29, register 40175, bits 7-0 are for cooper port force mode
            if (port == Model906.CopperPortIdent.Cu4)
            {
                //For Cu4 port, two bits are used for link speed control. Ports 1-3 and 4 use the same control bit pair. Cu 4 has an extra bit pair for force 2.5Gb operations.
                //For Cu 4 on Model 906, when FEC or LM enabled, force 2.5G will use the lowpower mode bit (useless bit for 2.5G FEC or LM), and use a new bit 7 as speed select

                int portBitNumber_bit_0 = GetLinkSpeedForceBitNum(port);
                // For Cu4 the speed is a two-bit field: bit 7 from the table plus bit 8 just above
                // it. The enable bit is bit 3, so one write changes three bits of register 40175.
                int portBitNumber_bit_1 = portBitNumber_bit_0 + 1;
                int enableBitNumber = GetLinkSpeedForceEnableBitNum(port);

                //naming this config portSpeedControl, as it may not purely be related to link speed ...
                if (linkSpeed == EthernetLinkSpeed.Link100BaseT)
                {
                    //clear portspeedControl bit (bit 7)
                    switchALinkSpeedModeControlBitsReg = ByteExtensions.ClearBit(switchALinkSpeedModeControlBitsReg, portBitNumber_bit_0);
                    //clear portspeedControl bit (bit 8)
                    switchALinkSpeedModeControlBitsReg = ByteExtensions.ClearBit(switchALinkSpeedModeControlBitsReg, portBitNumber_bit_1);
                }
                else if (linkSpeed == EthernetLinkSpeed.Link1000BaseT)
                {
                    //set portspeedControl bit (bit 7)
                    switchALinkSpeedModeControlBitsReg = ByteExtensions.SetBit(switchALinkSpeedModeControlBitsReg, portBitNumber_bit_0);
                    //clear portspeedControl bit (bit 8)
                    switchALinkSpeedModeControlBitsReg = ByteExtensions.ClearBit(switchALinkSpeedModeControlBitsReg, portBitNumber_bit_1);
                }
                else
                {
                    //force the portSpeedControl bits to 01, which will be translated to 2.5G in firmware

                    //clear portspeedControl bit (bit 7)
                    switchALinkSpeedModeControlBitsReg = ByteExtensions.ClearBit(switchALinkSpeedModeControlBitsReg, portBitNumber_bit_0);
                    //set portspeedControl bit (bit 8)
                    switchALinkSpeedModeControlBitsReg = ByteExtensions.SetBit(switchALinkSpeedModeControlBitsReg, portBitNumber_bit_1);
                }
                //set port link speed mode forced enable bit
                switchALinkSpeedModeControlBitsReg = ByteExtensions.SetBit(switchALinkSpeedModeControlBitsReg, enableBitNumber);

                return _modbusController.WriteHoldingRegister((ModbusTag)tagSwitchALinkSpeedMode, (short)switchALinkSpeedModeControlBitsReg);
            }
            else
            {
                int portBitNumber = GetLinkSpeedForceBitNum(port);
                int enableBitNumber = GetLinkSpeedForceEnableBitNum(port);

                // Any speed other than 100BaseT sets the speed bit. On Cu1 to Cu3, a 2.5G
                // request is therefore written the same as 1G.
                if (linkSpeed == EthernetLinkSpeed.Link100BaseT)
                    switchALinkSpeedModeControlBitsReg = ByteExtensions.ClearBit(switchALinkSpeedModeControlBitsReg, portBitNumber);
                else
                    switchALinkSpeedModeControlBitsReg = ByteExtensions.SetBit(switchALinkSpeedModeControlBitsReg, portBitNumber);
                // The enable bit is set on every call, so a forced speed takes effect in the same
                // write that selects it.
                switchALinkSpeedModeControlBitsReg = ByteExtensions.SetBit(switchALinkSpeedModeControlBitsReg, enableBitNumber);

                return _modbusController.WriteHoldingRegister((ModbusTag)tagSwitchALinkSpeedMode, (short)switchALinkSpeedModeControlBitsReg);
            }
        }

        public bool DisableLinkSpeedForce(Model906.CopperPortIdent port)
        {
            ITag tagSwitchALinkSpeedMode = _tagGroups.Find(g => (g.Description == "Ethernet Switch Registers")).Tags.ToList().Find(t => t.Address == Addresses.switchControl);
            ushort switchALinkSpeedModeControlBitsReg = tagSwitchALinkSpeedMode.Value;
            int enableBitNumber = GetLinkSpeedForceEnableBitNum(port);

            // Only the enable bit is cleared. The speed bits keep their last forced value in the
            // register.
            switchALinkSpeedModeControlBitsReg = ByteExtensions.ClearBit(switchALinkSpeedModeControlBitsReg, enableBitNumber);
            return _modbusController.WriteHoldingRegister((ModbusTag)tagSwitchALinkSpeedMode, (short)switchALinkSpeedModeControlBitsReg);
        }

        public bool TriggerSwitchBootFromBootstrapConfirmation()
        {
            string message = "Do you want to load the Default Ethernet Switch Configuration?" +
                            "\nThis process will trigger the switch to boot from bootstrap (hard-wire configuration)";
            string caption = "Confirmation";
            MessageBoxButtons buttons = MessageBoxButtons.YesNo;
            DialogResult result;

            // Displays the MessageBox.
            result = MessageBox.Show(message, caption, buttons);
            // Only Yes returns the write result. Every other answer returns false, so false does
            // not tell a refusal apart from a failed write.
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                return TriggerSwitchBootFromBootstrap();
            }
            if (result == System.Windows.Forms.DialogResult.No)
            {
                MessageBox.Show("No Changes Made");
                return false;
            }
            return false;
        }

        public bool TriggerSwitchBootFromBootstrap()
        {
            ITag tagSwitchACfgCtrlRead = _tagGroups.Find(g => (g.Description == "Ethernet Switch Registers")).Tags.ToList().Find(t => t.Address == Addresses.switchControl);
            ushort switchACfgCtrlReadWriteBitsReg = tagSwitchACfgCtrlRead.Value;
            // Bits 0, 1 and 2 of 40175 select save-to-EEPROM, boot-from-EEPROM and
            // boot-from-bootstrap. The same register also holds the copper force bits, which are
            // written back from the cache.
            switchACfgCtrlReadWriteBitsReg = ByteExtensions.SetBit(switchACfgCtrlReadWriteBitsReg, 2);
            return _modbusController.WriteHoldingRegister((ModbusTag)tagSwitchACfgCtrlRead, (short)switchACfgCtrlReadWriteBitsReg);
        }

        public bool TriggerSwitchBootFromEepromConfirmation()
        {
            string message = "Do you want to load the User Ethernet Switch Configuration?" +
                            "\nThis process will trigger the switch to boot from EEPROM";
            string caption = "Confirmation";
            MessageBoxButtons buttons = MessageBoxButtons.YesNo;
            DialogResult result;

            // Displays the MessageBox.
            result = MessageBox.Show(message, caption, buttons);
            // Returns false for No or a closed box, the same as a failed write.
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                return TriggerSwitchBootFromEeprom();
            }
            if (result == System.Windows.Forms.DialogResult.No)
            {
                MessageBox.Show("No Changes Made");
                return false;
            }
            return false;
        }

        public bool TriggerSwitchBootFromEeprom()
        {
            ITag tagSwitchACfgCtrlRead = _tagGroups.Find(g => (g.Description == "Ethernet Switch Registers")).Tags.ToList().Find(t => t.Address == Addresses.switchControl);
            ushort switchACfgCtrlReadWriteBitsReg = tagSwitchACfgCtrlRead.Value;
            // Bit 1 of 40175 is the boot-from-EEPROM request. All other bits are written back as
            // cached.
            switchACfgCtrlReadWriteBitsReg = ByteExtensions.SetBit(switchACfgCtrlReadWriteBitsReg, 1);
            return _modbusController.WriteHoldingRegister((ModbusTag)tagSwitchACfgCtrlRead, (short)switchACfgCtrlReadWriteBitsReg);
        }

        public bool TriggerSwitchSaveCurrentConfigToEepromConfirmation()
        {
            string message = "Do you want to save the current Ethernet Switch Configuration?" +
                            "\nThis process will save the current switch configuration to EEPROM";
            string caption = "Confirmation";
            MessageBoxButtons buttons = MessageBoxButtons.YesNo;
            DialogResult result;

            // Displays the MessageBox.
            result = MessageBox.Show(message, caption, buttons);
            // As with the other confirmations, false covers both refusal and a failed write.
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                return TriggerSwitchSaveCurrentConfigToEeprom();
            }
            if (result == System.Windows.Forms.DialogResult.No)
            {
                MessageBox.Show("No Changes Made");
                return false;
            }
            return false;
        }

        public bool TriggerSwitchSaveCurrentConfigToEeprom()
        {
            ITag tagSwitchACfgCtrlRead = _tagGroups.Find(g => (g.Description == "Ethernet Switch Registers")).Tags.ToList().Find(t => t.Address == Addresses.switchControl);
            ushort switchACfgCtrlReadWriteBitsReg = tagSwitchACfgCtrlRead.Value;
            // Bit 0 of 40175 is the save request. TriggerSwitchWriteToEeprom writes the same bit.
            switchACfgCtrlReadWriteBitsReg = ByteExtensions.SetBit(switchACfgCtrlReadWriteBitsReg, 0);
            return _modbusController.WriteHoldingRegister((ModbusTag)tagSwitchACfgCtrlRead, (short)switchACfgCtrlReadWriteBitsReg);
        }

        public bool TriggerSwitchWriteToEeprom()
        {
            ITag tagSwitchACfgCtrlRead = _tagGroups.Find(g => (g.Description == "Ethernet Switch Registers")).Tags.ToList().Find(t => t.Address == Addresses.switchControl);
            ushort switchACfgCtrlReadWriteBitsReg = tagSwitchACfgCtrlRead.Value;
            // This is the same write as TriggerSwitchSaveCurrentConfigToEeprom, but without a
            // confirmation prompt.
            switchACfgCtrlReadWriteBitsReg = ByteExtensions.SetBit(switchACfgCtrlReadWriteBitsReg, 0);
            return _modbusController.WriteHoldingRegister((ModbusTag)tagSwitchACfgCtrlRead, (short)switchACfgCtrlReadWriteBitsReg);
        }

        #endregion
    }

}
