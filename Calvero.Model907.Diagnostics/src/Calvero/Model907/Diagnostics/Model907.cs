using System;
using System.IO.Ports;
using System.Diagnostics;
using System.Net;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Collections.ObjectModel;
using Calvero.Utilities;
using Calvero.Model907.Diagnostics.Communications;
using Calvero.Model907.Diagnostics.Models;

namespace Calvero.Model907.Diagnostics
{
  /// <summary>
  /// Provides interface to Model 907 Diagnostics card
  /// </summary>
  public class Model907: System.ComponentModel.INotifyPropertyChanged
  {
    #region CommandOptions Enum

    /// <summary>
    /// Values are wire command codes. Members are numbered implicitly from 1, so inserting or
    /// reordering one shifts every code after it. The explicit 17 skips 15 and 16.
    /// </summary>
    private enum DiagnosticCommands
    {
      I2CRead = 1,
      I2CWrite,
      ADCRead,
      NetRead,
      NetSet,
      GetFW,
      GetSerialEeprom,
      GetLedConfig,
      SetLedConfig,
      GetLedConfigs,
      GetFoSwitch,
      SetFoSwitch,
      ExtendedI2CRead,
      ExtendedI2CWrite,
      ExtendedI2CReadWoIntAddress = 17,
      ExtendedI2CWriteWoIntAddress,
    }

    #endregion

    #region Constants

    private const string DefaultIP = "192.168.0.100";
    private const int DefaultPort = 8010;
    private const int DefaultTimeout = 1000;
    // Specifies the time (ms) between successive (auto) data refreshes.
    private const int DefaultDataRefreshInterval = 200;

    #endregion

    #region Private Fields

    private Thread _dataRefreshThread;
    private ICommunications _commsManager;
    // Resets automatic I2C data refresh and lets all objects know when the 
    // stack configuration is determined based on current I2C devices polled
    private volatile bool _stackConfigDetermined = false;
    private bool _isAutoDataRefreshEnabled;
    private DiagCardOnboard _diagCardOnboardData;
    private List<DiagMasterCard> _diagMasterCards;
    private List<DiagSlaveCard> _diagSlaveCards;
    private List<DiagFlexCard> _diagFlexCards;
    private List<DiagExpansionCard> _diagExpansionCards;
    
    /// <summary>
    /// Serializes every send/receive on the link across threads.
    /// </summary>
    private object _cmdLock = new Object();
    private byte _uniqueMessageID = 0;
    // Force updating of some diagnostic card data once on start up
    private volatile bool _ledConfigUpdateRequired = true;
    private volatile bool _networkConfigUpdateRequired = true;
    private volatile bool _diagSerialNumberUpdateRequired = true;
    private volatile bool _diagFosUpdateRequired = true;

    /// <summary>
    /// Manual-reset: while it is set, the refresh thread runs pass after pass; while it is reset,
    /// the thread blocks at the top of its loop.
    /// </summary>
    EventWaitHandle _dataRefreshStartWaitHandle = new ManualResetEvent(false);

    #endregion

    #region Events

    public event EventHandler StackConfigDetermined;
    public event EventHandler AllDataRefreshComplete;

    #endregion

    #region Constructors
    
    /// <summary>
    /// Initializes an instance of Model907 class with TCP based connectivity
    /// Uses default IP of 192.168.0.100, port 8010 and 1 second timeout parameters
    /// </summary>
    public Model907()
      : this(IPAddress.Parse(DefaultIP), DefaultPort, DefaultTimeout) { }
    
    /// <summary>
    /// Initializes an instance of Model907 class with TCP based connectivity
    /// Uses default port 8010 and specified 'timeout'.
    /// </summary>
    /// <param name="ip">IP address</param>
    /// <param name="timeout">timeout in ms</param>
    public Model907(IPAddress ip, int timeout)
      : this(new TcpCommunications(ip, DefaultPort, timeout)) { }
    
    /// <summary>
    /// Initializes an instance of the Model907 class with TCP based connectivity
    /// </summary>
    /// <param name="ip">IP address</param>
    /// <param name="port">network port</param>
    /// <param name="timeout">timeout in ms</param>
    public Model907(IPAddress ip, int port, int timeout)
      : this(new TcpCommunications(ip, port, timeout)) { }

    /// <summary>
    /// Initializes an instance of the Model907 class with serial based connectivity
    /// </summary>
    /// <param name="serialPortName">serial port name</param>
    /// <param name="timeout">timeout in ms</param>
    public Model907(string serialPortName, int timeout)
      : this(new SerialCommunications(9600, 8, Parity.None, StopBits.One, timeout)
        { PortName = serialPortName })
    {
      // Serial connectivity is not supported for Model 907 diagnostics:
      // the serial port configuration (COM2 RS422 or COM3 RS232) is undetermined.
      throw new NotImplementedException(
        "Serial Communications have not yet been implemented for Model 907 diagnostics.");
    }

    /// <summary>
    /// Initializes an instance of the Model907 class with user implemented ICommunications instance
    /// </summary>
    /// <param name="commsManager">communication manager to establish, carry out and maintain communications link</param>
    public Model907(ICommunications commsManager)
    {
      _commsManager = commsManager;

      // Register to the communication manager event for handling the 
      // situation when communication is interrupted.
      _commsManager.CommsDisconnected 
        += (o, p) => 
          { 
            // Disconnection and errors only reset state. The refresh thread keeps running,
            // rediscovers the stack and repeats the one-off reads on its next passes.
            _stackConfigDetermined = false;
            // Reset so these are updated once on re-connect
            _ledConfigUpdateRequired = true;    
            _networkConfigUpdateRequired = true;
            _diagSerialNumberUpdateRequired = true;
            _diagFosUpdateRequired = true;
          };
      _commsManager.CommsError
        += (o, p) => 
          { 
            _stackConfigDetermined = false;
            // Reset so these are updated once on re-connect
            _ledConfigUpdateRequired = true;    
            _networkConfigUpdateRequired = true;
            _diagSerialNumberUpdateRequired = true;
            _diagFosUpdateRequired = true;
          };
        
      // The lists and onboard data have to exist before the refresh thread starts, since the
      // thread reads them.
      InitDiagMasterCards();
      InitDiagExpansionCards();
      InitDiagSlaveCards();
      InitDiagFlexCards();
      InitDiagCard();
      
      // No lower bound is enforced; zero or negative values make passes run back to back.
      DataRefreshInterval = DefaultDataRefreshInterval;
      // Start autonomous data read thread
      _dataRefreshThread = new Thread(() => AutoDataRefresh())
      {
        Name = "Data Refresh Thread",
        IsBackground = true
      };
      // The thread starts now but blocks on _dataRefreshStartWaitHandle until StartDataRefresh is
      // called. As a background thread it does not keep the process alive.
      _dataRefreshThread.Start();
    }

    #endregion
    
    #region Public Properties

    /// <summary>
    /// Gets or sets the data refresh interval (in ms)
    /// </summary>
    public int DataRefreshInterval { get; set; }

    /// <summary>
    /// Gets whether automatic data refresh is enabled.
    /// </summary>
    public bool IsAutoDataRefreshEnabled
    {
      get { return _isAutoDataRefreshEnabled; }
      protected set
      {
        // PropertyChanged is raised only on an actual change, on the calling thread.
        if (_isAutoDataRefreshEnabled != value)
          {
            _isAutoDataRefreshEnabled = value;
            OnPropertyChanged("IsAutoDataRefreshEnabled");
          }
      }
    }

    /// <summary>
    /// Gets whether stack configuration determined
    /// </summary>
    public bool IsStackConfigDetermined
    {
      get { return _stackConfigDetermined; }
    }

    public DiagCardOnboard DiagCardOnboardData
    {
      get { return _diagCardOnboardData; }
      set { }
    }

    public ReadOnlyCollection<DiagMasterCard> DiagMasterCards
    {
      get { return _diagMasterCards.AsReadOnly(); }
      set { }
    }

    public ReadOnlyCollection<DiagSlaveCard> DiagSlaveCards
    {
      get { return _diagSlaveCards.AsReadOnly(); }
      set { }
    }

    public ReadOnlyCollection<DiagFlexCard> DiagFlexCards
    {
      get { return _diagFlexCards.AsReadOnly(); }
      set { }
    }

    public ReadOnlyCollection<DiagExpansionCard> DiagExpansionCards
    {
      get { return _diagExpansionCards.AsReadOnly(); }
      set { }
    }
    
    #endregion
    
    #region Private Methods

    private void InitDiagMasterCards()
    {
      // Console card first, remote card second; ChangeFpgaAuxReadTarget relies on that order. Only
      // the first device on each card has a write delegate.
      _diagMasterCards = new List<DiagMasterCard>(2)
      {
        // 0x28 : Resides on Console (Main BP backplane) and served by the Flex 907/Main MCU
        // 1a. Uses 0x00 start byte index
        // 1b. 256 (0x00 - 0xFF) registers will be polled
        // 2a. Uses 0x00 start byte index
        // 2b. 256 (0x00 - 0xFF) registers will be polled
        // 3a. Uses 0x00 start byte index
        // 3b. 256 (0x00 - 0xFF) registers will be polled
        new DiagMasterCard("Motherboard", LinkSide.Console,
          new I2CDeviceConfig(0x28, 0x00, 0x100, ReadI2CData, WriteI2CData),
          new I2CDeviceConfig(0x26, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x27, 0x00, 0x100, ReadI2CData)
        ),

        // 0x10 : Resides on Remote (Remote BP backplane) and served by the Flex 907/Main MCU
        // 1a. Uses 0x00 start byte index
        // 1b. 256 (0x00 - 0xFF) registers will be polled
        // 2a. Uses 0x00 start byte index
        // 2b. 256 (0x00 - 0xFF) registers will be polled
        // 3a. Uses 0x00 start byte index
        // 3b. 256 (0x00 - 0xFF) registers will be polled
        new DiagMasterCard("Motherboard", LinkSide.Remote,
          new I2CDeviceConfig(0x10, 0x00, 0x100, ReadI2CData, WriteI2CData),
          new I2CDeviceConfig(0x0E, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x0F, 0x00, 0x100, ReadI2CData)
        )
      };
    }

    private void InitDiagExpansionCards()
    {
      // Six cards per side: console at 0x3E-0x43, remote at 0x08-0x0D.
      _diagExpansionCards = new List<DiagExpansionCard>(12)
      {
        // Console Side
        new DiagExpansionCard("Expansion Card 1", LinkSide.Console,
          new I2CDeviceConfig(0x3E, 0x00, 0x100, ReadI2CData, WriteI2CData)
        ),
        new DiagExpansionCard("Expansion Card 2", LinkSide.Console,
          new I2CDeviceConfig(0x3F, 0x00, 0x100, ReadI2CData, WriteI2CData)
        ),
        new DiagExpansionCard("Expansion Card 3", LinkSide.Console,
          new I2CDeviceConfig(0x40, 0x00, 0x100, ReadI2CData, WriteI2CData)
        ),
        new DiagExpansionCard("Expansion Card 4", LinkSide.Console,
          new I2CDeviceConfig(0x41, 0x00, 0x100, ReadI2CData, WriteI2CData)
        ),
        new DiagExpansionCard("Expansion Card 5", LinkSide.Console,
          new I2CDeviceConfig(0x42, 0x00, 0x100, ReadI2CData, WriteI2CData)
        ),
        new DiagExpansionCard("Expansion Card 6", LinkSide.Console,
          new I2CDeviceConfig(0x43, 0x00, 0x100, ReadI2CData, WriteI2CData)
        ),
        // Remote Side
        new DiagExpansionCard("Expansion Card 1", LinkSide.Remote,
          new I2CDeviceConfig(0x08, 0x00, 0x100, ReadI2CData, WriteI2CData)
        ),
        new DiagExpansionCard("Expansion Card 2", LinkSide.Remote,
          new I2CDeviceConfig(0x09, 0x00, 0x100, ReadI2CData, WriteI2CData)
        ),
        new DiagExpansionCard("Expansion Card 3", LinkSide.Remote,
          new I2CDeviceConfig(0x0A, 0x00, 0x100, ReadI2CData, WriteI2CData)
        ),
        new DiagExpansionCard("Expansion Card 4", LinkSide.Remote,
          new I2CDeviceConfig(0x0B, 0x00, 0x100, ReadI2CData, WriteI2CData)
        ),
        new DiagExpansionCard("Expansion Card 5", LinkSide.Remote,
          new I2CDeviceConfig(0x0C, 0x00, 0x100, ReadI2CData, WriteI2CData)
        ),
        new DiagExpansionCard("Expansion Card 6", LinkSide.Remote,
          new I2CDeviceConfig(0x0D, 0x00, 0x100, ReadI2CData, WriteI2CData)
        )
      };
    }
    
    private void InitDiagSlaveCards()
    {
      // On each converter only the first device is writable, and the last device reads 0x80 (128)
      // registers.
      _diagSlaveCards = new List<DiagSlaveCard>(8)
      {
        // Console Side
        // 1a. TRX EEPROM [A0] (Uses 0x00 start byte index with 256 registers)
        // 1b. TRX Diagnostics [A2] (Uses 0x00 start byte index with 256 registers)
        // 2a. XVR EEPROM [A0] (Uses 0x00 start byte index with 256 registers)
        // 2b. XVR Diagnostics [A2] (Uses 0x00 start byte index with 256 registers)
        // 3. Temp/Voltage (Uses 0x00 start byte index with 128 registers)
        new DiagSlaveCard("Media Converter 1", LinkSide.Console,
          new I2CDeviceConfig(0x74, 0x00, 0x100, ReadI2CData, WriteI2CData),
          new I2CDeviceConfig(0x29, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x2A, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x31, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x35, 0x00, 0x80, ReadI2CData)
        ),
        new DiagSlaveCard("Media Converter 2", LinkSide.Console,
          new I2CDeviceConfig(0x75, 0x00, 0x100, ReadI2CData, WriteI2CData),
          new I2CDeviceConfig(0x2B, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x2C, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x32, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x36, 0x00, 0x80, ReadI2CData)
        ),
        new DiagSlaveCard("Media Converter 3", LinkSide.Console,
          new I2CDeviceConfig(0x76, 0x00, 0x100, ReadI2CData, WriteI2CData),
          new I2CDeviceConfig(0x2D, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x2E, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x33, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x37, 0x00, 0x80, ReadI2CData)
        ),
        new DiagSlaveCard("Media Converter 4", LinkSide.Console,
          new I2CDeviceConfig(0x77, 0x00, 0x100, ReadI2CData, WriteI2CData),
          new I2CDeviceConfig(0x2F, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x30, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x34, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x38, 0x00, 0x80, ReadI2CData)
        ),
        // Remote Side
        // 1a. TRX EEPROM [A0] (Uses 0x00 start byte index with 256 registers)
        // 1b. TRX Diagnostics [A2] (Uses 0x00 start byte index with 256 registers)
        // 2a. XVR EEPROM [A0] (Uses 0x00 start byte index with 256 registers)
        // 2b. XVR Diagnostics [A2] (Uses 0x00 start byte index with 256 registers)
        // 3. Temp/Voltage (Uses 0x00 start byte index with 128 registers)
        new DiagSlaveCard("Media Converter 1", LinkSide.Remote,
          new I2CDeviceConfig(0x6C, 0x00, 0x100, ReadI2CData, WriteI2CData),
          new I2CDeviceConfig(0x11, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x12, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x19, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x1D, 0x00, 0x80, ReadI2CData)
        ),
        new DiagSlaveCard("Media Converter 2", LinkSide.Remote,
          new I2CDeviceConfig(0x6D, 0x00, 0x100, ReadI2CData, WriteI2CData),
          new I2CDeviceConfig(0x13, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x14, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x1A, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x1E, 0x00, 0x80, ReadI2CData)
        ),
        new DiagSlaveCard("Media Converter 3", LinkSide.Remote,
          new I2CDeviceConfig(0x6E, 0x00, 0x100, ReadI2CData, WriteI2CData),
          new I2CDeviceConfig(0x15, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x16, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x1B, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x1F, 0x00, 0x80, ReadI2CData)
        ),
        new DiagSlaveCard("Media Converter 4", LinkSide.Remote,
          new I2CDeviceConfig(0x6F, 0x00, 0x100, ReadI2CData, WriteI2CData),
          new I2CDeviceConfig(0x17, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x18, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x1C, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x20, 0x00, 0x80, ReadI2CData)
        )
      };
    }
    
    private void InitDiagFlexCards()
    {
      byte sfp1Address = 0x09;
      byte sfp2Address = 0x0A;
      byte sfp3Address = 0x0B;
      byte sfp4Address = 0x0C;
      byte tempVoltageDeviceNum = 0x0D;

      // Prepare arguments for fpga mux setting
      byte fpgaAddress = 0x70;
      // Each FPGA entry's mux array is two byte pairs, {0x73, 0x01} and {0x70, slot device}, so
      // numMuxes is 2.
      byte[] fpgaMuxNum = new byte[] { 0x73, 0x01 };
      // Construct mux address/control array with FPGA settings
      // Mux set to fpga address 0x70 on this mux number
      byte[] sfp1Fpga = { fpgaMuxNum[0], fpgaMuxNum[1], fpgaAddress, sfp1Address };
      byte[] sfp2Fpga = { fpgaMuxNum[0], fpgaMuxNum[1], fpgaAddress, sfp2Address };
      byte[] sfp3Fpga = { fpgaMuxNum[0], fpgaMuxNum[1], fpgaAddress, sfp3Address };
      byte[] sfp4Fpga = { fpgaMuxNum[0], fpgaMuxNum[1], fpgaAddress, sfp4Address };

      // One array shared by the four FPGA entries.
      byte[] dataToWrite = new byte[1];

      // Capacity 3: one Aux 1-4 BP card per side and one Main BP card on the console. The Aux
      // cards take configuration 0x01, which ChangeDefaultCardConfigIfRequired acts on. Their
      // devices repeat the media converter addresses grouped per converter, with only the first
      // converter's temperature/voltage device (0x35 or 0x1D) first.
      _diagFlexCards = new List<DiagFlexCard>(3)
      {
        // 1. Uses 0x00 start byte index, 128 registers (0x00 - 0x7F) are polled
        // 2 - 13. Use 0x00 start byte index, 256 registers (0x00 - 0xFF) are polled
        // Console Side
        // Note: There is only one AMC card per motherboard
        new DiagFlexCard("Media Converter\n(Aux 1-4 BP)", LinkSide.Console, 0x01,
          new I2CDeviceConfig(0x35, 0x00, 0x80, ReadI2CData),
          new I2CDeviceConfig(0x29, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x2A, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x31, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x2B, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x2C, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x32, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x2D, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x2E, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x33, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x2F, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x30, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x34, 0x00, 0x100, ReadI2CData)
        ),
        
        // Remote Side
        // Note: There is only one AMC card per motherboard
        new DiagFlexCard("Media Converter\n(Aux 1-4 BP)", LinkSide.Remote, 0x01,
          new I2CDeviceConfig(0x1D, 0x00, 0x80, ReadI2CData),
          new I2CDeviceConfig(0x11, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x12, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x19, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x13, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x14, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x1A, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x15, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x16, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x1B, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x17, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x18, 0x00, 0x100, ReadI2CData),
          new I2CDeviceConfig(0x1C, 0x00, 0x100, ReadI2CData)
        ),

        // Console Side
        // Note: There are 3 possible Media Converter (MC) front panel cards
        new DiagFlexCard("Media Converter\n(Main BP)", LinkSide.Console, 0x00,
					new I2CDeviceConfig(0x57, 0x00, 0x80, tempVoltageDeviceNum, ReadI2CDataDeviceNum),
					new I2CDeviceConfig(0x50, 0x00, 0x100, sfp1Address, ReadI2CDataDeviceNum),
					new I2CDeviceConfig(0x51, 0x00, 0x100, sfp1Address, ReadI2CDataDeviceNum),
					new I2CDeviceConfig(0x0001, 0x59, 0x00, 0x100, sfp1Fpga, dataToWrite, GenericReadI2CData, 0x59, 0x00, 0x01, WriteI2CData),
					new I2CDeviceConfig(0x50, 0x00, 0x100, sfp2Address, ReadI2CDataDeviceNum),
					new I2CDeviceConfig(0x51, 0x00, 0x100, sfp2Address, ReadI2CDataDeviceNum),
					new I2CDeviceConfig(0x0001, 0x59, 0x00, 0x100, sfp2Fpga, dataToWrite, GenericReadI2CData, 0x59, 0x00, 0x01, WriteI2CData),
					new I2CDeviceConfig(0x50, 0x00, 0x100, sfp3Address, ReadI2CDataDeviceNum),
					new I2CDeviceConfig(0x51, 0x00, 0x100, sfp3Address, ReadI2CDataDeviceNum),
					new I2CDeviceConfig(0x0001, 0x59, 0x00, 0x100, sfp3Fpga, dataToWrite, GenericReadI2CData, 0x59, 0x00, 0x01, WriteI2CData),
					new I2CDeviceConfig(0x50, 0x00, 0x100, sfp4Address, ReadI2CDataDeviceNum),
					new I2CDeviceConfig(0x51, 0x00, 0x100, sfp4Address, ReadI2CDataDeviceNum),
					new I2CDeviceConfig(0x0001, 0x59, 0x00, 0x100, sfp4Fpga, dataToWrite, GenericReadI2CData, 0x59, 0x00, 0x01, WriteI2CData)
        )
      };
    }
    
    private void InitDiagCard()
    {
      _diagCardOnboardData = new DiagCardOnboard()
      {
        Description = "Model 907 Diagnostics Card",
        RefreshLedConfigDelegate = RequestDiagCardLedConfig,
        SaveLedConfigsDelegate = SaveDiagCardLedConfigs,
        RefreshNetworkConfigDelegate = RequestDiagCardNetConfig,
        SaveNetworkConfigDelegate = SaveDiagCardNetConfig,
        SaveSystemConfigDelegate = SaveDiagCardSystemConfig,
        RefreshAdcDataDelegate = RequestDiagCardAdcData,
        RefreshFwVersionDelegate = RequestDiagCardFwVersion,
        RefreshSerialEepromDelegate = RequestDiagCardSerialEeprom,
        RefreshSystemConfigDelegate = RequestDiagCardSystemConfig,
        RefreshFosDataDelegate = RequestDiagCardFosData,
        SaveFosConfigDelegate = SaveDiagCardFosConfig
      };
    }

    /// <summary>
    /// Reads numBytes registers from startByteIndex in requests of at most 95 bytes. For example,
    /// 256 bytes go out as 95, 95 and 66 at registers 0x00, 0x5F and 0xBE. On the first failed
    /// request it returns false with null data and drops chunks already read. A numBytes of 0 sends
    /// nothing and returns an empty array.
    /// </summary>
    private bool ReadI2CData(byte address, byte startByteIndex, ushort numBytes, out byte[] i2cData)
    {
      byte cmd = startByteIndex;
      byte subSize = numBytes > 95 ? (byte)95 : (byte)numBytes;
      ushort tmpSize = numBytes;
      // The request frame is message ID, command, I2C address, register and count, then the CRC-16
      // of those five bytes, high byte first.
      byte[] requestBuffer = new byte[7];
      byte[] dataReadBuffer = new byte[numBytes];

      while (tmpSize > 0)
      {
        requestBuffer[0] = GetUniqueMessageID();          // Message ID
        requestBuffer[1] = (byte)DiagnosticCommands.I2CRead;  // I2C Read Command
        requestBuffer[2] = address;
        requestBuffer[3] = cmd;
        requestBuffer[4] = subSize;
        ushort requestCRC = CRC.CalcCRC16(requestBuffer, 5);
        requestBuffer[5] = (byte)((requestCRC >> 8) & 0xFF);
        requestBuffer[6] = (byte)(requestCRC & 0xFF);

        // The reply carries the data at offset 2 inside five bytes of framing, so Length - 5
        // equals subSize.
        byte[] byteBuffer = new byte[subSize + 5];
        // Every send/receive pair holds _cmdLock so that commands issued from different threads
        // never interleave on the link.
        lock (_cmdLock)
        {
          if (!_commsManager.SendCommand(requestBuffer, ref byteBuffer))
          {
            i2cData = null;
            return false;
          }
        }
        // cmd advances by subSize per chunk, so cmd - startByteIndex is the number of bytes
        // already read.
        Array.Copy(byteBuffer, 2, dataReadBuffer, cmd - startByteIndex, byteBuffer.Length - 5);

        tmpSize -= subSize;
        cmd += subSize;
        subSize = tmpSize < 95 ? (byte)tmpSize : (byte)95;
      };

      i2cData = dataReadBuffer;
      return true;
    }

    /// <summary>
    /// Writes to a device behind muxes. muxNumAddressCtrl holds two bytes per mux, and numMuxes is
    /// its length halved. The frame is ID, command, address, register, data length, mux count, mux
    /// bytes, data, then CRC high and low. One mux pair and one data byte give 6 + 2 + 1 + 2 = 11
    /// bytes.
    /// </summary>
    private bool ExtendedWriteI2CData(byte address, byte startByteIndex, byte[] muxNumAddressCtrl, byte[] dataToWrite)
    {
			int numMuxes = muxNumAddressCtrl.Length / 2;
	    bool validMuxFormat = false;

			// A single mux is accepted; any other count has to be even.
			if (numMuxes == 1)
			{
		    validMuxFormat = true;
			}
			else
			{
				validMuxFormat = ((numMuxes % 2 == 0) ? 1 : 0) == 1;
			}

      // The length travels in one byte, hence the 255 limit.
      if (dataToWrite.Length > 255)
        throw new ArgumentOutOfRangeException("dataToWrite", "The length of the specified 'dataToWrite' array cannot exceed 255 bytes.");

			if (muxNumAddressCtrl.Length == 0)
				throw new ArgumentOutOfRangeException("muxNumAddressCtrl", "The length of the specified 'muxNumAddressCtrl' array cannot be == 0.");

			if (validMuxFormat)
			{
				if ((numMuxes < 0) || (numMuxes >= 8))
					throw new ArgumentOutOfRangeException("numMuxes", "The number of muxes 'numMuxes' cannot be <= 0 or >= 8");
			}
			else
			{
				throw new ArgumentOutOfRangeException("muxNumAddressCtrl", "The number of mux address and control register is not complete, 'muxNumAddressCtrl' array cannot be an odd number");
			}

			byte[] writeBuffer = new byte[6 + muxNumAddressCtrl.Length + dataToWrite.Length + 2];	// +2 for CRC
      int byteIndex = 0;

      writeBuffer[byteIndex++] = GetUniqueMessageID();          // Message ID
      writeBuffer[byteIndex++] = (byte)DiagnosticCommands.ExtendedI2CWrite; // I2C Write Command
      writeBuffer[byteIndex++] = address;
      writeBuffer[byteIndex++] = startByteIndex;
      writeBuffer[byteIndex++] = (byte)dataToWrite.Length;
			writeBuffer[byteIndex++] = (byte)numMuxes;

			// Add the mux
			for (int items = 0; items < muxNumAddressCtrl.Length; items++)
			{
				writeBuffer[byteIndex++] = muxNumAddressCtrl[items];
			}

      for (int items = 0; items < dataToWrite.Length; items++)
      {
        writeBuffer[byteIndex++] = dataToWrite[items];
      }
      ushort requestCRC = CRC.CalcCRC16(writeBuffer, byteIndex);
      writeBuffer[byteIndex++] = (byte)((requestCRC >> 8) & 0xFF);
      writeBuffer[byteIndex++] = (byte)(requestCRC & 0xFF);

      byte[] byteBuffer = new byte[5];

      lock (_cmdLock)
      {
        if (!_commsManager.SendCommand(writeBuffer, ref byteBuffer))
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Reads without sending a register index, one byte per request, so 256 bytes take 256 round
    /// trips. Unlike ExtendedWriteI2CData, a count of one mux is rejected because the count has to
    /// be even. The frame is ID, command, address, count, mux count, mux bytes, then CRC.
    /// </summary>
    private bool ExtendedNoIntAddressReadI2CData(byte address, ushort numBytes, byte[] muxNumAddressCtrl, out byte[] i2cData)
    {
			int numMuxes = muxNumAddressCtrl.Length / 2;
	    bool validMuxFormat = ((numMuxes % 2 == 0) ? 1 : 0) == 1;

			if (muxNumAddressCtrl.Length == 0)
				throw new ArgumentOutOfRangeException("muxNumAddressCtrl", "The length of the specified 'muxNumAddressCtrl' array cannot be == 0.");

			if (validMuxFormat)
			{
				if ((numMuxes < 0) || (numMuxes >= 8))
					throw new ArgumentOutOfRangeException("numMuxes", "The number of muxes 'numMuxes' cannot be <= 0 or >= 8");
			}
			else
			{
				throw new ArgumentOutOfRangeException("muxNumAddressCtrl", "The number of mux address and control register is not complete, 'muxNumAddressCtrl' array cannot be an odd number");
			}

			byte startByteReadCurrIteration = 0;
			byte cmd = startByteReadCurrIteration;
      // subSize is 1 for any nonzero numBytes. It is 0 when numBytes is 0, and then the loop never
      // runs and an empty array is returned.
      byte subSize = numBytes > 1 ? (byte)1 : (byte)numBytes;
      ushort tmpSize = numBytes;
      byte[] requestBuffer = new byte[7 + muxNumAddressCtrl.Length];
      byte[] dataReadBuffer = new byte[numBytes];

      while (tmpSize > 0)
      {
        int byteIndex = 0;
        requestBuffer[byteIndex++] = GetUniqueMessageID();			          // Message ID
				requestBuffer[byteIndex++] = (byte)DiagnosticCommands.ExtendedI2CReadWoIntAddress;	  // I2C Read Command
        requestBuffer[byteIndex++] = address;
        requestBuffer[byteIndex++] = subSize;
				requestBuffer[byteIndex++] = (byte)numMuxes;

				// Add the mux
				for (int items = 0; items < muxNumAddressCtrl.Length; items++)
				{
					requestBuffer[byteIndex++] = muxNumAddressCtrl[items];
				}

        ushort requestCRC = CRC.CalcCRC16(requestBuffer, byteIndex);
        requestBuffer[byteIndex++] = (byte)((requestCRC >> 8) & 0xFF);
        requestBuffer[byteIndex] = (byte)(requestCRC & 0xFF);

        byte[] byteBuffer = new byte[subSize + 5];
        lock (_cmdLock)
        {
          if (!_commsManager.SendCommand(requestBuffer, ref byteBuffer))
          {
            i2cData = null;
            return false;
          }
        }
        // cmd starts at 0 and only tracks the destination offset; it is never sent.
        Array.Copy(byteBuffer, 2, dataReadBuffer, cmd - startByteReadCurrIteration, byteBuffer.Length - 5);

        tmpSize -= subSize;
        cmd += subSize;
        subSize = tmpSize < 1 ? (byte)tmpSize : (byte)1;
      };

      i2cData = dataReadBuffer;
      return true;
    }

    /// <summary>
    /// Same framing as ExtendedWriteI2CData without the register byte, so the frame is one byte
    /// shorter. The mux-count rule is the same as in ExtendedNoIntAddressReadI2CData.
    /// </summary>
    private bool ExtendedNoIntAddressWriteI2CData(byte address, byte[] muxNumAddressCtrl, byte[] dataToWrite)
    {
			int numMuxes = muxNumAddressCtrl.Length / 2;
	    bool validMuxFormat = ((numMuxes % 2 == 0) ? 1 : 0) == 1;

      if (dataToWrite.Length > 255)
        throw new ArgumentOutOfRangeException("dataToWrite", "The length of the specified 'dataToWrite' array cannot exceed 255 bytes.");

			if (muxNumAddressCtrl.Length == 0)
				throw new ArgumentOutOfRangeException("muxNumAddressCtrl", "The length of the specified 'muxNumAddressCtrl' array cannot be == 0.");

			if (validMuxFormat)
			{
				if ((numMuxes < 0) || (numMuxes >= 8))
					throw new ArgumentOutOfRangeException("numMuxes", "The number of muxes 'numMuxes' cannot be <= 0 or >= 8");
			}
			else
			{
				throw new ArgumentOutOfRangeException("muxNumAddressCtrl", "The number of mux address and control register is not complete, 'muxNumAddressCtrl' array cannot be an odd number");
			}

			byte[] writeBuffer = new byte[5 + muxNumAddressCtrl.Length + dataToWrite.Length + 2];	// +2 for CRC
      int byteIndex = 0;

      writeBuffer[byteIndex++] = GetUniqueMessageID();          // Message ID
			writeBuffer[byteIndex++] = (byte)DiagnosticCommands.ExtendedI2CWriteWoIntAddress; // I2C Write Command
      writeBuffer[byteIndex++] = address;
      writeBuffer[byteIndex++] = (byte)dataToWrite.Length;
			writeBuffer[byteIndex++] = (byte)numMuxes;

			// Add the mux
			for (int items = 0; items < muxNumAddressCtrl.Length; items++)
			{
				writeBuffer[byteIndex++] = muxNumAddressCtrl[items];
			}

      for (int items = 0; items < dataToWrite.Length; items++)
      {
        writeBuffer[byteIndex++] = dataToWrite[items];
      }
      ushort requestCRC = CRC.CalcCRC16(writeBuffer, byteIndex);
      writeBuffer[byteIndex++] = (byte)((requestCRC >> 8) & 0xFF);
      writeBuffer[byteIndex++] = (byte)(requestCRC & 0xFF);

      byte[] byteBuffer = new byte[5];

      lock (_cmdLock)
      {
        if (!_commsManager.SendCommand(writeBuffer, ref byteBuffer))
        {
          return false;
        }
      }
      return true;
    }

		/// <summary>
		/// Runs only with firmware 26 or later, excluding 0x80 (128); otherwise it returns false
		/// with null data. The read runs even if the write failed, so i2cData can be filled while
		/// the method returns false.
		/// </summary>
		private bool ExtendedNoIntAddressWriteReadI2CData(byte address, ushort numBytes, byte[] muxNumAddressCtrl, byte[] dataToWrite, out byte[] i2cData)
		{
			int fwVersion = 0;
			int.TryParse(_diagCardOnboardData.FirmwareVersion, out fwVersion);
			if ((fwVersion >= 26) && (fwVersion != 0x80))
			{
				// Write to read (autoincrement will be lost (decrement register by 1))
				bool writeSuccess = ExtendedNoIntAddressWriteI2CData(address, muxNumAddressCtrl, dataToWrite);

				// Read data 
				bool readSuccess = ExtendedNoIntAddressReadI2CData(address, numBytes, muxNumAddressCtrl, out i2cData);
				return writeSuccess && readSuccess;
			}
			else
			{
				i2cData = null;
				return false;
			}
		}

		/// <summary>
		/// Option 0x01 is a plain register read and ignores muxNumAddressCtrl and dataToWriteRead.
		/// Option 0x02 is the mux write-then-read. Any other option returns false with null data.
		/// The Main BP flex card entries use 0x01.
		/// </summary>
		private bool GenericReadI2CData(ushort diagCommandOption, byte addressRead, byte startByteRead, ushort numBytesRead, byte[] muxNumAddressCtrl, byte[] dataToWriteRead, out byte[] i2cData)
		{
			switch (diagCommandOption)
			{
				case 0x01: // Original I2C Read
					return ReadI2CData(addressRead, startByteRead, numBytesRead, out i2cData);
				case 0x02:
					return ExtendedNoIntAddressWriteReadI2CData(addressRead, numBytesRead, muxNumAddressCtrl, dataToWriteRead, out i2cData);
				default:
					i2cData = null;
					return false;
			}
		}

    /// <summary>
    /// Same chunked read as ReadI2CData, preceded by writing i2CDeviceNum to address 0x70. The read
    /// goes ahead whatever that write returns.
    /// </summary>
    private bool ReadI2CDataDeviceNum(byte address, byte startByteIndex, ushort numBytes, byte i2CDeviceNum, out byte[] i2cData)
    {
			ChangeI2CAddress907FlexMain(i2CDeviceNum);

      byte cmd = startByteIndex;
      byte subSize = numBytes > 95? (byte)95: (byte)numBytes;
      ushort tmpSize = numBytes;
      byte[] requestBuffer = new byte[7];
      byte[] dataReadBuffer = new byte[numBytes];

      while (tmpSize > 0)
      {
        requestBuffer[0] = GetUniqueMessageID();          // Message ID
        requestBuffer[1] = (byte)DiagnosticCommands.I2CRead;  // I2C Read Command
        requestBuffer[2] = address;
        requestBuffer[3] = cmd;
        requestBuffer[4] = subSize;
        ushort requestCRC = CRC.CalcCRC16(requestBuffer, 5);
        requestBuffer[5] = (byte)((requestCRC >> 8) & 0xFF);
        requestBuffer[6] = (byte)(requestCRC & 0xFF);

        byte[] byteBuffer = new byte[subSize + 5];
        lock (_cmdLock)
        {
          if (!_commsManager.SendCommand(requestBuffer, ref byteBuffer))
          {
            i2cData = null;
            return false;
          }
        }
        Array.Copy(byteBuffer, 2, dataReadBuffer, cmd - startByteIndex, byteBuffer.Length - 5);

        tmpSize -= subSize;
        cmd += subSize;
        subSize = tmpSize < 95? (byte)tmpSize : (byte)95;
      };

      i2cData = dataReadBuffer;
      return true;
    }

    /// <summary>
    /// The frame is ID, command, address, register, length, data, then CRC high and low, so 7 +
    /// data length bytes. The length is one byte, hence the 255 limit. The reply is five bytes, and
    /// only the exchange result counts.
    /// </summary>
    private bool WriteI2CData(byte address, byte startByteIndex, byte[] dataToWrite)
    {
      if (dataToWrite.Length > 255)
        throw new ArgumentOutOfRangeException("dataToWrite", "The length of the specified 'dataToWrite' array cannot exceed 255 bytes.");

      byte[] writeBuffer = new byte[5 + dataToWrite.Length + 2];	// +2 for CRC
      int byteIndex = 0;
      writeBuffer[byteIndex++] = GetUniqueMessageID();          // Message ID
      writeBuffer[byteIndex++] = (byte)DiagnosticCommands.I2CWrite; // I2C Write Command
      writeBuffer[byteIndex++] = address;
      writeBuffer[byteIndex++] = startByteIndex;
      writeBuffer[byteIndex++] = (byte)dataToWrite.Length;
      for (int items = 0; items < dataToWrite.Length; items++)
      {
        writeBuffer[byteIndex++] = dataToWrite[items];
      }
      ushort requestCRC = CRC.CalcCRC16(writeBuffer, byteIndex);
      writeBuffer[byteIndex++] = (byte)((requestCRC >> 8) & 0xFF);
      writeBuffer[byteIndex++] = (byte)(requestCRC & 0xFF);

      byte[] byteBuffer = new byte[5];

      lock (_cmdLock)
      {
        if (!_commsManager.SendCommand(writeBuffer, ref byteBuffer))
        {
          return false;
        }
      }
      return true;
    }

    private bool RequestDiagCardAdcData(out byte[] adcData)
    {
      byte[] requestBuffer = new byte[4];
      requestBuffer[0] = GetUniqueMessageID();          // Message ID
      requestBuffer[1] = (byte)DiagnosticCommands.ADCRead;  // ADC Read Command
      // The CRC covers only the ID and command bytes.
      ushort requestCRC = CRC.CalcCRC16(requestBuffer, 2);
      requestBuffer[2] = (byte)((requestCRC >> 8) & 0xFF);
      requestBuffer[3] = (byte)(requestCRC & 0xFF);

      // 14-byte reply; the 8 ADC bytes start at offset 2.
      byte[] byteBuffer = new byte[14];
      lock (_cmdLock)
      {
        if (!_commsManager.SendCommand(requestBuffer, ref byteBuffer))
        {
          adcData = null;
          return false;
        }
        byte[] dataReadBuffer = new byte[8];
        Array.Copy(byteBuffer, 2, dataReadBuffer, 0, 8);
        adcData = dataReadBuffer;
      }
      return true;
    }

    private bool RequestDiagCardFosData(out byte[] fosData)
    {
      byte[] requestBuffer = new byte[4];
      requestBuffer[0] = GetUniqueMessageID();          			// Message ID
      requestBuffer[1] = (byte)DiagnosticCommands.GetFoSwitch;  // FoSwitch Read Command
      ushort requestCRC = CRC.CalcCRC16(requestBuffer, 2);
      requestBuffer[2] = (byte)((requestCRC >> 8) & 0xFF);
      requestBuffer[3] = (byte)(requestCRC & 0xFF);

      // 7-byte reply with 2 FOS bytes at offset 2.
      byte[] byteBuffer = new byte[7];
      lock (_cmdLock)
      {
        if (!_commsManager.SendCommand(requestBuffer, ref byteBuffer))
        {
          fosData = null;
          return false;
        }
        byte[] dataReadBuffer = new byte[2];
        Array.Copy(byteBuffer, 2, dataReadBuffer, 0, 2);
        fosData = dataReadBuffer;
      }
      return true;
    }

    private bool RequestDiagCardSystemConfig(out byte[] sysCfgData)
    {
			// Uses 86 I2C address
			// Start byte index 23
			// Only 1 register,
			// Default value will be '0x15'.

			byte sysCfgI2CAddress = 0x56;
			byte sysCfgStartByteIndex = 0x17;
			UInt16 numDataBytes = 0x01;

			// This byte sits where ExtendedWriteI2CData puts the mux count, and it is followed by
			// one two-byte mux pair.
			byte muxControlReg = 0x01;
			byte muxSetRegAddress = 0x73;
			byte muxSetRegValue = 0x02;

			byte cmd = sysCfgStartByteIndex;
			// numDataBytes is 1, so the loop runs exactly once.
			byte subSize = numDataBytes > 1 ? (byte)1 : (byte)numDataBytes;
			UInt16 tmpSize = numDataBytes;
			byte[] requestBuffer = new byte[10];
			byte[] dataReadBuffer = new byte[numDataBytes];

			while (tmpSize > 0)
			{
				requestBuffer[0] = GetUniqueMessageID();											// Message ID
				requestBuffer[1] = (byte)DiagnosticCommands.ExtendedI2CRead;		// I2C Read Command
				requestBuffer[2] = sysCfgI2CAddress;
				requestBuffer[3] = cmd;
				requestBuffer[4] = subSize;
				requestBuffer[5] = muxControlReg;
				requestBuffer[6] = muxSetRegAddress;
				requestBuffer[7] = muxSetRegValue;
				UInt16 requestCRC = CRC.CalcCRC16(requestBuffer, 8);
				requestBuffer[8] = (byte)((requestCRC >> 8) & 0xFF);
				requestBuffer[9] = (byte)(requestCRC & 0xFF);

				// The reply carries the one data byte at offset 2.
				byte[] byteBuffer = new byte[subSize+5];
				lock (_cmdLock)
				{
					if (!_commsManager.SendCommand(requestBuffer, ref byteBuffer))
					{
						sysCfgData = null;
						return false;
					}
				}
				Array.Copy(byteBuffer, 2, dataReadBuffer, cmd - sysCfgStartByteIndex, byteBuffer.Length - 5);

				tmpSize -= subSize;
				cmd += subSize;
				subSize = tmpSize < 1 ? (byte)tmpSize : (byte)1;
			};

			sysCfgData = dataReadBuffer;
			return true;
    }

    /// <summary>
    /// Specifies the fail-over preference so that as case when both links are up, case 1 will be used to determine 
    /// what takes priority over port fail-overs over the other (on selected Fo Switch).
    /// 
    /// Usage:
    /// To allow port fail-overs to occur regardless which side link is on, call
    /// this with 0x00
    /// To specify preference to port fail-overs for a particular link (Console/Remote), 
    /// call this command recognizing bit 4 to specify on which side link (Console/Remote),
    /// and bits 5/6 to specify which Aux port on that link (Console/Remote)
    /// 
    /// WARNING: To recover this switch bypass setting for detailed reporting purposes outside
    ///          normal operational mode of the switch, INDIVIDUAL FO SWITCH RESET AND 
    ///          BYPASS BITS (#5 & #6) MUST BE CLEARED FIRST BEFORE SENDING THIS CMD!
    /// 
    /// WARNING: Bypass config is very useful for diagnostics purposes in setting and verifying
    ///          for Console and/or Remote Fo mechanisms...but for normal operational mode, refrain
    ///          from clearing this bit!
    /// 
    /// </summary>
    private bool WriteDiagCardFosConfig(DiagCardFosConfig fosConfig)
    {
      byte configByte = fosConfig.ConfigByte;

      // The frame is ID, command, config byte, then CRC high and low.
      byte[] requestBuffer = new byte[5];
      requestBuffer[0] = GetUniqueMessageID();						// Message ID
      requestBuffer[1] = (byte)DiagnosticCommands.SetFoSwitch;		// FoSwitch Write command

      int byteIndex = 2;
      requestBuffer[byteIndex++] = configByte;

      ushort requestCRC = CRC.CalcCRC16(requestBuffer, byteIndex);
      requestBuffer[byteIndex++] = (byte)((requestCRC >> 8) & 0xFF);
      requestBuffer[byteIndex++] = (byte)(requestCRC & 0xFF);

      byte[] byteBuffer = new byte[5];
      lock (_cmdLock)
      {
        if (!_commsManager.SendCommand(requestBuffer, ref byteBuffer))
        {
          return false;
        }
      }
      return true;
    }

    internal bool SaveDiagCardFosConfig()
    {
      return WriteDiagCardFosConfig(_diagCardOnboardData.FosReadings);
    }

    private bool RequestDiagCardFwVersion(out byte[] fwData)
    {
      byte[] requestBuffer = new byte[4];
      requestBuffer[0] = GetUniqueMessageID();          // Message ID
      requestBuffer[1] = (byte)DiagnosticCommands.GetFW;    // Get FW Command
      ushort requestCRC = CRC.CalcCRC16(requestBuffer, 2);
      requestBuffer[2] = (byte)((requestCRC >> 8) & 0xFF);
      requestBuffer[3] = (byte)(requestCRC & 0xFF);

      byte[] byteBuffer = new byte[5];
      lock (_cmdLock)
      {
        if (!_commsManager.SendCommand(requestBuffer, ref byteBuffer))
        {
          fwData = null;
          return false;
        }
        byte[] dataReadBuffer = new byte[1];
        // The version byte sits at offset 1 here, not at offset 2 as in the other replies.
        Array.Copy(byteBuffer, 1, dataReadBuffer, 0, 1);
        fwData = dataReadBuffer;
      }
      return true;
    }

    private bool RequestDiagCardSerialEeprom(out byte[] data)
    {
      byte[] requestBuffer = new byte[4];
      requestBuffer[0] = GetUniqueMessageID();          // Message ID
      requestBuffer[1] = (byte)DiagnosticCommands.GetSerialEeprom;  // Get Serial Eeprom Command
      ushort requestCRC = CRC.CalcCRC16(requestBuffer, 2);
      requestBuffer[2] = (byte)((requestCRC >> 8) & 0xFF);
      requestBuffer[3] = (byte)(requestCRC & 0xFF);

      // 128 EEPROM bytes at offset 2 plus five bytes of framing.
      byte[] byteBuffer = new byte[5 + 128];
      lock (_cmdLock)
      {
        if (!_commsManager.SendCommand(requestBuffer, ref byteBuffer))
        {
          data = null;
          return false;
        }
        byte[] dataReadBuffer = new byte[128];
        Array.Copy(byteBuffer, 2, dataReadBuffer, 0, 128);
        data = dataReadBuffer; 
      }
      return true;
    }

    private bool RequestDiagCardNetConfig(out byte[] netConfig)
    {
      byte[] requestBuffer = new byte[4];
      requestBuffer[0] = GetUniqueMessageID();          // Message ID
      requestBuffer[1] = (byte)DiagnosticCommands.NetRead;  // Net Read Config command
      ushort requestCRC = CRC.CalcCRC16(requestBuffer, 2);
      requestBuffer[2] = (byte)((requestCRC >> 8) & 0xFF);
      requestBuffer[3] = (byte)(requestCRC & 0xFF);

      byte[] byteBuffer = new byte[25];
      lock (_cmdLock)
      {
        if (!_commsManager.SendCommand(requestBuffer, ref byteBuffer))
        {
          netConfig = null;
          return false;
        }
        // 20 data bytes at offset 2, the size of the five 4-byte addresses that
        // WriteDiagCardNetConfig sends.
        byte[] dataReadBuffer = new byte[20];
        Array.Copy(byteBuffer, 2, dataReadBuffer, 0, 20);
        netConfig = dataReadBuffer;
      }
      return true;
    }

    /// <summary>
    /// The frame is ID, command, IP, subnet mask, gateway, primary DNS and secondary DNS at four
    /// bytes each, then the CRC: 2 + 20 + 2 = 24 bytes. Only the first four bytes of each address
    /// are sent, so all five are expected to be IPv4. A null address throws.
    /// </summary>
    private bool WriteDiagCardNetConfig(DiagCardNetConfig netConfig)
    {
      byte[] ipBytes = netConfig.IP.GetAddressBytes();
      byte[] maskBytes = netConfig.SubnetMask.GetAddressBytes();
      byte[] gateBytes = netConfig.Gateway.GetAddressBytes();
      byte[] dns1Bytes = netConfig.PrimaryDns.GetAddressBytes();
      byte[] dns2Bytes = netConfig.SecondaryDns.GetAddressBytes();

      byte[] writeBuffer = new byte[24];
      writeBuffer[0] = GetUniqueMessageID();                // Message ID
      writeBuffer[1] = (byte)DiagnosticCommands.NetSet;  // Networking config set command

      int byteIndex = 2;

      for (int items = 0; items < 4; items++)
      {
        writeBuffer[byteIndex++] = ipBytes[items];
      }

      for (int items = 0; items < 4; items++)
      {
        writeBuffer[byteIndex++] = maskBytes[items];
      }

      for (int items = 0; items < 4; items++)
      {
        writeBuffer[byteIndex++] = gateBytes[items];
      }

      for (int items = 0; items < 4; items++)
      {
        writeBuffer[byteIndex++] = dns1Bytes[items];
      }

      for (int items = 0; items < 4; items++)
      {
        writeBuffer[byteIndex++] = dns2Bytes[items];
      }

      ushort requestCRC = CRC.CalcCRC16(writeBuffer, byteIndex);
      writeBuffer[byteIndex++] = (byte)((requestCRC >> 8) & 0xFF);
      writeBuffer[byteIndex++] = (byte)(requestCRC & 0xFF);

      byte[] byteBuffer = new byte[5];
      lock (_cmdLock)
      {
        if (!_commsManager.SendCommand(writeBuffer, ref byteBuffer))
        {
          return false;
        }
      }
      return true;
    }

    internal bool SaveDiagCardNetConfig()
    {
      bool success = WriteDiagCardNetConfig(_diagCardOnboardData.NetworkConfig);
      // On success the config is read back from the card on the next refresh pass.
      if (success)
        _networkConfigUpdateRequired = true;
      return success;
    }

    /// <summary>
    /// Passes the stored address, register, mux bytes and data to ExtendedWriteI2CData, so that
    /// method's argument checks and exceptions apply here.
    /// </summary>
    private bool WriteDiagCardSystemConfig(DiagCardSystemConfig systemConfig)
    {
			byte sysCfgI2CAddress = systemConfig.I2CAddressHex;
			byte sysCfgStartByteIndex = systemConfig.StartByteIndexHex;
			byte[] muxNumAddressCtrlArray = systemConfig.MuxNumAddressCtrlArray;
			byte[] dataToWriteHex = systemConfig.DataToWriteArray;

			return this.ExtendedWriteI2CData(sysCfgI2CAddress, sysCfgStartByteIndex, muxNumAddressCtrlArray, dataToWriteHex);
    }

    internal bool SaveDiagCardSystemConfig()
    {
      return WriteDiagCardSystemConfig(_diagCardOnboardData.SystemConfig);
    }

    /// <summary>
    /// LedNumber has to lie in 0..Count-1 of the group's list, and any group other than Header is
    /// checked against Onboard. The 13-byte reply carries 7 config bytes at offset 3. They replace
    /// the "Main" entry, and the lock is taken on the array being replaced.
    /// </summary>
    private bool RequestDiagCardLedConfig(LedGroup ledGroup, DiagCardLedConfig ledConfig)
    {
      int ledCount;
      if (ledGroup == LedGroup.Header)
        ledCount = _diagCardOnboardData.LedConfigs[LedGroup.Header].Count - 1;
      else
        ledCount = _diagCardOnboardData.LedConfigs[LedGroup.Onboard].Count - 1;
      if ((ledConfig.LedNumber > ledCount) || (ledConfig.LedNumber < 0))
        throw new ArgumentOutOfRangeException("Invalid LED Number specified. ["
          + ledConfig.LedNumber + "]");

      byte[] requestBuffer = new byte[6];
      requestBuffer[0] = GetUniqueMessageID();              // Message ID
      requestBuffer[1] = (byte)DiagnosticCommands.GetLedConfig;  // Get Led Config Command
      requestBuffer[2] = (byte)ledGroup;
      requestBuffer[3] = (byte)ledConfig.LedNumber;
      ushort requestCRC = CRC.CalcCRC16(requestBuffer, 4);
      requestBuffer[4] = (byte)((requestCRC >> 8) & 0xFF);
      requestBuffer[5] = (byte)(requestCRC & 0xFF);

      byte[] byteBuffer = new byte[13];
      lock (_cmdLock)
      {
        if (!_commsManager.SendCommand(requestBuffer, ref byteBuffer))
          return false;
        byte[] dataReadBuffer = new byte[7];
        Array.Copy(byteBuffer, 3, dataReadBuffer, 0, 7);
        lock (ledConfig["Main"])
          ledConfig["Main"] = dataReadBuffer;
      }
      return true;
    }
    
    private bool WriteDiagCardLedConfig(LedGroup ledGroup, DiagCardLedConfig ledConfig)
    {
      int ledCount;
      if (ledGroup == LedGroup.Header)
        ledCount = _diagCardOnboardData.LedConfigs[LedGroup.Header].Count - 1;
      else
        ledCount = _diagCardOnboardData.LedConfigs[LedGroup.Onboard].Count - 1;
      if ((ledConfig.LedNumber > ledCount) || (ledConfig.LedNumber < 0))
        throw new ArgumentOutOfRangeException("Invalid LED Number. ["
          + ledConfig.LedNumber + "]");

      byte[] requestBuffer = new byte[13];
      requestBuffer[0] = GetUniqueMessageID();              // Message ID
      requestBuffer[1] = (byte)DiagnosticCommands.SetLedConfig;  // Set Led Config Command
      requestBuffer[2] = (byte)ledGroup;
      requestBuffer[3] = (byte)ledConfig.LedNumber;
      requestBuffer[4] = ledConfig.I2CAddress;
      requestBuffer[5] = ledConfig.I2CRegNum;
      requestBuffer[6] = ledConfig.ConfigFlags;
      // Bytes 7-8 hold the operator for word-level configs and the mask otherwise. These and the
      // comparison value in bytes 9-10 are sent low byte first, so 0x1234 goes out as 0x34, 0x12.
      // Only the CRC is high byte first.
      if (ledConfig.IsWordLevel)
      {
        requestBuffer[7] = (byte)((ushort)ledConfig.ComparisonOperator.Value & 0xFF);
        requestBuffer[8] = (byte)(((ushort)ledConfig.ComparisonOperator.Value >> 8) & 0xFF);
      }
      else
      {
        requestBuffer[7] = (byte)(ledConfig.ComparisonMask.Value & 0xFF);
        requestBuffer[8] = (byte)((ledConfig.ComparisonMask.Value >> 8) & 0xFF);
      }
      requestBuffer[9] = (byte)(ledConfig.ComparisonValue & 0x00FF);
      requestBuffer[10] = (byte)((ledConfig.ComparisonValue & 0xFF00) >> 8);
      ushort requestCRC = CRC.CalcCRC16(requestBuffer, 11);
      requestBuffer[11] = (byte)((requestCRC >> 8) & 0xFF);
      requestBuffer[12] = (byte)(requestCRC & 0xFF);

      byte[] byteBuffer = new byte[4];
      lock (_cmdLock)
      {
        if (!_commsManager.SendCommand(requestBuffer, ref byteBuffer))
          return false;
      }
      return true;
    }

    internal bool SaveDiagCardLedConfigs()
    {
      bool success = true;
      // Every config in every group is written, even after a failure. success is true only if all
      // writes succeed, and only then are the configs read back on the next pass.
      _diagCardOnboardData.LedConfigs.ToList().ForEach(kvp =>
        kvp.Value.ForEach(config =>
          { success &= WriteDiagCardLedConfig(kvp.Key, config); }));
      if (success)
        _ledConfigUpdateRequired = true;
      return success;
    }
    
    private byte GetUniqueMessageID()
    {
      // The byte wraps from 255 back to 0.
      return _uniqueMessageID++;
    }

		/// <summary>
		/// Writes i2CDeviceNum to register 0x00 of address 0x70. The flex card configs pass
		/// 0x09-0x0C for the SFP slots and 0x0D for temperature/voltage.
		/// </summary>
		private bool ChangeI2CAddress907FlexMain(byte i2CDeviceNum)
		{
			byte i2CAdd = 0x70;
			byte i2CStartBytIndx = 0x00;

			byte[] i2CWriteStream = new byte[1];
			i2CWriteStream[0] = i2CDeviceNum;

			return WriteI2CData(i2CAdd, i2CStartBytIndx, i2CWriteStream);
		}

    #region Fpga Aux Change

    /// <summary>
    /// For each flex card built with configuration 0x01 (the two Aux 1-4 BP cards), sets the FPGA
    /// aux read target to 0xAC for every SFP slot detected as Gbe. Returns true if at least one
    /// change succeeded, and returns false as soon as refresh is stopped.
    /// </summary>
    private bool ChangeDefaultCardConfigIfRequired()
    {
      bool changeSuccess = false;
      foreach (DiagFlexCard card in _diagFlexCards)
      {
        if (!IsAutoDataRefreshEnabled)
          return false;
        if (card.CardConfiguration == 1)
        {
          for (int i = 0; i < 4; ++i)
          {
            if (card.DetectedDescriptionSfp[i] == SfpMsaAndNonMsaId.Gbe.Description())
            {
              changeSuccess |= ChangeFpgaAuxReadTarget((ushort)(i + 1), card.LinkSide, 0xAC);
            }
          }
        }
      }
      return changeSuccess;
    }

    private bool ChangeFpgaAuxReadTarget(ushort auxLine, LinkSide linkSide, byte regValue)
    {
      bool success;

      // Read the FPGA I2C data from 0x00 so the current aux read target
      // register value can be checked before writing it.

      byte i2CFpgaAddSide;
      UInt16 i2CSFPDataSize = 0x100;
      byte muxStartByteIndex = 0x00;

      // Handle cases on side of link this card resides on
      // and determine its actual FPGA version from the current
      // master card data, in case the FPGA was reflashed with a new version.
      int localFpgaVersion;
      string fpgaVersion;
      switch (linkSide)
      {
        case LinkSide.Console: // CONSOLE
          // Master card 0 is the console card and 1 the remote card, in the order
          // InitDiagMasterCards adds them. 0x28 and 0x10 are their writable first devices.
          fpgaVersion = _diagMasterCards[0].Fpga.Version;
          i2CFpgaAddSide = 0x28;
          break;
        case LinkSide.Remote: // REMOTE
          fpgaVersion = _diagMasterCards[1].Fpga.Version;
          i2CFpgaAddSide = 0x10;
          break;
        default:
          return false;
      };
      // The version is a hex string, so "B2" gives 0xB2. Null or empty gives 0, which is below
      // 0xB0, so the method returns false without writing. A non-hex string makes Convert.ToInt32
      // throw FormatException.
      localFpgaVersion = string.IsNullOrEmpty(fpgaVersion) ? 0 : Convert.ToInt32(fpgaVersion, 16);

      if (localFpgaVersion >= 0xB0)
      {
        byte[] i2CReadStream;
        // The whole 256-byte register map is read so the current target can be compared, and a
        // failed read means nothing is written.
        success = ReadI2CData(i2CFpgaAddSide, muxStartByteIndex, i2CSFPDataSize, out i2CReadStream);
        if (!success)
        {
          return success;
        }
        byte addressToWrite;
        switch (auxLine)
        {
          case 1:
            addressToWrite = 0xE3;
            break;
          case 2:
            addressToWrite = 0xE7;
            break;
          case 3:
            addressToWrite = 0xEB;
            break;
          case 4:
            addressToWrite = 0xEF;
            break;
          default:
            throw new ArgumentOutOfRangeException(
              "auxLine", "Invalid Aux Line number specified. ["
              + auxLine + "]");
        }
        // Writes only when the register differs, so repeated calls with the same value send no
        // write.
        if (i2CReadStream[addressToWrite] != regValue)
        {
          success &= WriteI2CData(i2CFpgaAddSide, addressToWrite, new byte[] { regValue });
          return success;
        }
        else
          success = true;
        return success &= success;

      }
      else
        return false;
    }

    #endregion

    private bool RefreshAllI2CData()
    {
      int fwVersion = 0;
      // Parsed as a decimal string. An empty or non-numeric version gives 0, which keeps flex
      // cards out of the poll.
      int.TryParse(_diagCardOnboardData.FirmwareVersion, out fwVersion);

      // Upon discovery of the stack, reset and reinitialize devices so that their definite presence
      // can be established through several polls before assuming the device exists
      if (!_stackConfigDetermined)
      {
        _diagMasterCards.ForEach(dev => dev.InitDevicesAfterNextRefresh());
        _diagSlaveCards.ForEach(dev => dev.InitDevicesAfterNextRefresh());
        // Flex cards are polled only with firmware 26 or later, excluding 0x80 (128). The same
        // gate guards the flex poll loop below.
        if ((fwVersion >= 26) && (fwVersion != 0x80))
        {
          _diagFlexCards.ForEach(dev => dev.InitDevicesAfterNextRefresh());
        }
        _diagExpansionCards.ForEach(dev => dev.InitDevicesAfterNextRefresh());
      }
      
      bool success = true;
      // The enabled flag is checked before every card, so StopDataRefresh ends a pass after at
      // most one more card, and the pass reports failure.
      foreach (DiagMasterCard dev in _diagMasterCards)
      {
        if (!IsAutoDataRefreshEnabled)
          return false;
        // Once any card fails, success stays false, but later cards are still refreshed.
        success &= dev.RefreshData(_stackConfigDetermined);
      }
      foreach (DiagSlaveCard dev in _diagSlaveCards)
      {
        if (!IsAutoDataRefreshEnabled)
          return false;
        success &= dev.RefreshData(_stackConfigDetermined);
      }
			if ((fwVersion >= 26) && (fwVersion != 0x80))
			{
				foreach (DiagFlexCard dev in _diagFlexCards)
				{
					if (!IsAutoDataRefreshEnabled)
						return false;
					success &= dev.RefreshData(_stackConfigDetermined);
				}
			}
      foreach (DiagExpansionCard dev in _diagExpansionCards)
      {
        if (!IsAutoDataRefreshEnabled)
          return false;
        success &= dev.RefreshData(_stackConfigDetermined);
      }
      return success;
    }

    private bool RefreshAllDiagCardOnboardData()
    {
      bool success = true;
      int fwVersion = 0;
      // fwVersion is read once, here. Until the firmware version has been read, it parses to 0. On
      // that first pass the LED, serial EEPROM and FOS steps below are skipped, and they run on
      // the next pass.
      int.TryParse(_diagCardOnboardData.FirmwareVersion, out fwVersion);

      // Always updated data:
      // ADC Data
      if (!IsAutoDataRefreshEnabled)
        return false;
      success &= _diagCardOnboardData.RefreshAdcData();

      // Updated once:
			// Firmware Version
      if (!IsAutoDataRefreshEnabled)
        return false;
      // Read only while the version is still an empty string; later passes reuse the stored value.
      if (_diagCardOnboardData.FirmwareVersion == string.Empty)
        success &= _diagCardOnboardData.RefreshFwVersion();

      // Updated once:
      // Network Configuration
      if (!IsAutoDataRefreshEnabled)
        return false;
      // Cleared only after a successful read, so a failure is retried on the next pass.
      // SaveDiagCardNetConfig and the comms events set the flag again.
      if (_networkConfigUpdateRequired)
      {
        if (_diagCardOnboardData.RefreshNetworkConfig())
          _networkConfigUpdateRequired = false;
        else
          success = false;
      }

      // Updated once:
      // Led Configurations
      if (!IsAutoDataRefreshEnabled)
        return false;
      // LED configs and the serial EEPROM are read only from firmware 22 on.
      if (_ledConfigUpdateRequired && fwVersion >= 22)
      {
        if (_diagCardOnboardData.RefreshLedConfigs())
          _ledConfigUpdateRequired = false;
        else
          success = false;
      }

      // Updated once:
      // Diag Card Serial Number
      if (!IsAutoDataRefreshEnabled)
        return false;
      if ((_diagSerialNumberUpdateRequired) && (fwVersion >= 22))
      {
        if (_diagCardOnboardData.RefreshSerialEepromData())
          _diagSerialNumberUpdateRequired = false;
        else
          success = false;
      }

			// Updated every cycle:
			// FO switch refresh
			if (!IsAutoDataRefreshEnabled)
				return false;
			// Requires firmware 26 or later. The flag is never cleared here, so FOS data is read
			// on every pass, and a failed FOS read does not change the returned result. The system
			// config read sits inside this block, so it also needs firmware 26 and is skipped for
			// version 0x80.
			if (_diagFosUpdateRequired && fwVersion >= 26)
			{
				if (_diagCardOnboardData.RefreshFosData())
				{
					success &= success;
					_diagFosUpdateRequired = true;
				}

				// FPGA system configuration (updated once)
				if (_diagCardOnboardData.SystemConfiguration == string.Empty && fwVersion != 0x80)
					success &= _diagCardOnboardData.RefreshSystemConfigData();
			}

      return success;
    }

    /// <summary>
    /// Refreshes the diagnostic card onboard data and all I2C device data
    /// </summary>
    private bool RefreshAllData()
    {
      bool success = true;
      // Onboard data is refreshed first so that the firmware version read there already gates the
      // flex card poll in RefreshAllI2CData during the same pass.
      success &= RefreshAllDiagCardOnboardData();
      success &= RefreshAllI2CData();
      // Raised on the refresh thread after every pass, including failed or aborted ones.
      OnAllDataRefreshComplete();
      return success;
    }

    /// <summary>
    /// Worker Thread: Automatic data read
    /// </summary>
    private void AutoDataRefresh()
    {
      Stopwatch timer = new Stopwatch();
      while (true)
      {
        // Once StartDataRefresh sets the manual-reset event, every pass runs until StopDataRefresh
        // resets it.
        _dataRefreshStartWaitHandle.WaitOne();
        // Refresh diagnostic state initially regardless of stack config state
        timer.Reset();
        timer.Start();
        // Until the stack is known, a full refresh has to succeed before the stack counts as
        // determined. A failed pass loops straight back without sleeping, so retries run back to
        // back.
        if (!_stackConfigDetermined)
        {
          if (!RefreshAllData())
            continue;
          _stackConfigDetermined = true;
          OnStackConfigDetermined();
          // Runs once per stack determination, between the discovery pass and the regular pass.
          ChangeDefaultCardConfigIfRequired();
        }
        // On the pass that determines the stack, this is a second full refresh, so that pass takes
        // roughly two refresh times.
        RefreshAllData();
        timer.Stop();
        // Sleep only for what is left of the interval. With the 200 ms default and a 150 ms
        // refresh, the thread sleeps 50 ms; a refresh longer than the interval gives no sleep at
        // all.
        long sleepTime = (DataRefreshInterval - timer.ElapsedMilliseconds);
        if (sleepTime > 0)
          Thread.Sleep((int)sleepTime);
      }
    }

    #endregion

    #region Public methods
    
    public void StartDataRefresh()
    {
      _dataRefreshStartWaitHandle.Set();
      IsAutoDataRefreshEnabled = true;
    }
    
    public void StopDataRefresh()
    {
      // Resetting the handle blocks the next pass, and clearing the flag makes a pass already
      // running stop at its next check.
      _dataRefreshStartWaitHandle.Reset();
      IsAutoDataRefreshEnabled = false;
    }

    /// <summary>
    /// Forces reconnection to established link
    /// </summary>
    public void ResetConnection()
    {
      // Refresh stays stopped afterwards until StartDataRefresh is called again.
      StopDataRefresh();
      _commsManager.CloseCommunications();
    }
    
    /// <summary>
    /// Resets 907 stack configuration so new device configuration mapping
    /// can be be determined on next data refresh
    /// </summary>
    public void RefreshStackConfiguration()
    {
      // Only the stack flag is cleared, so the one-off network, LED and serial reads are not
      // repeated, unlike after a comms event.
      _stackConfigDetermined = false;
    }

    #endregion

    #region Private Event Raisers

    private void OnStackConfigDetermined()
    {
      // Raised on the refresh thread.
      if (StackConfigDetermined != null)
        StackConfigDetermined(this, EventArgs.Empty);

      OnPropertyChanged("ConsoleCardsDetected");
      OnPropertyChanged("RemoteCardsDetected");
    }

    private void OnAllDataRefreshComplete()
    {
      if (AllDataRefreshComplete != null)
        AllDataRefreshComplete(this, EventArgs.Empty);
    }

    #endregion

    #region Public communication exposures

    /// <summary>
    /// Event to handle the situation when communications is successfully completed.
    /// </summary>
    public event EventHandler CommsConnected
    {
      add
      {
        // Handlers are attached to the communications manager, not to this object.
        _commsManager.CommsConnected += value;
      }
      remove
      {
        _commsManager.CommsConnected -= value;
      }
    }
    /// <summary>
    /// Event to handle the situation when communications is disconnected.
    /// </summary>
    public event EventHandler CommsDisconnected
    {
      add
      {
        _commsManager.CommsDisconnected += value;
      }
      remove
      {
        _commsManager.CommsDisconnected -= value;
      }
    }
    /// <summary>
    /// Event to handle the situation when communication error occurs.
    /// </summary>
    public event EventHandler<EventArgs<string, Exception>> CommsError
    {
      add
      {
        _commsManager.CommsError += value;
      }
      remove
      {
        _commsManager.CommsError -= value;
      }
    }
    /// <summary>
    /// Event to handle the situation when data transfer is initiated. Primarily used in
    /// the UI to start progress indicator. Cannot guarantee that it will be called on
    /// UI thread context
    /// </summary>
    public event EventHandler TransferStarted
    {
      add
      {
        _commsManager.TransferStarted += value;
      }
      remove
      {
        _commsManager.TransferStarted -= value;
      }
    }
    /// <summary>
    /// Event to handle the situation when data transfer is completed. Primarily used in
    /// the UI to stop progress indicator. Cannot guarantee that it will be called on
    /// UI thread context
    /// </summary>
    public event EventHandler TransferComplete
    {
      add
      {
        _commsManager.TransferComplete += value;
      }
      remove
      {
        _commsManager.TransferComplete -= value;
      }
    }
    /// <summary>
    /// Event to handle the situation when command is written and data is committed successfully
    /// </summary>
    public event EventHandler<EventArgs<byte[]>> CommandSent
    {
      add
      {
        _commsManager.CommandSent += value;
      }
      remove
      {
        _commsManager.CommandSent -= value;
      }
    }
    /// <summary>
    /// Event to handle the situation when command is written and response data is read successfully
    /// </summary>
    public event EventHandler<EventArgs<byte[]>> CommandResponseReceived
    {
      add
      {
        _commsManager.CommandResponseReceived += value;
      }
      remove
      {
        _commsManager.CommandResponseReceived -= value;
      }
    }
    /// <summary>
    /// Event to handle the situation when write has failed due to bad or rejected command after
    /// connection already has been established
    /// </summary>
    public event EventHandler<EventArgs<String>> CommandSendFailed
    {
      add
      {
        _commsManager.CommandSendFailed += value;
      }
      remove
      {
        _commsManager.CommandSendFailed -= value;
      }
    }

    #endregion
    
		#region INotifyPropertyChanged Members
	  [field: NonSerialized()]
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }
    #endregion
  }
}
