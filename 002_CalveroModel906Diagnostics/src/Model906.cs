using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using Calvero.Communications.Modbus;
using Calvero.Model906.Diagnostics.Models;
using System.Threading;
using System.IO;
using System.Windows.Forms;
using System.Timers;

namespace Calvero.Model906.Diagnostics
{
    public partial class Model906 : INotifyPropertyChanged, ITagGroupRefresher
    {
        /// <summary>
        /// Static, so every Model906 instance shares this one timer; replacing it from one instance
        /// affects all others.
        /// </summary>
        private static System.Timers.Timer aTimer;

        private const string DefaultIP = "192.168.0.2";
        /// <summary>
        /// 502 is the standard Modbus TCP port; the constructors without a port argument always use
        /// it.
        /// </summary>
        private const int DefaultModbusPort = 502;
        private const int DefaultTimeout = 1500;
        private const int DefaultRefreshInterval = 500;

        private ModbusController _modbusController;
        private BoardInfo _boardInfo;
        private List<Sfp> _sfps;
        private LinkStatus _linkStatus;
        private FirmwareStatus _firmwareStatus;
        private SwitchInfo _switchInfo;
        private SfpStatus _sfpStatus;
        private AdcStatus _adcStatus;
        private CardStatus _cardStatus;
        private LinkCounterInfo _linkCounterInfoExtended;

        /// <summary>
        /// Firmware images are read back and written one page of 512 bytes at a time.
        /// </summary>
        private const int uCFlashPageSize = 512;
        private byte[] fwData;
        private uint fwDataByteCount;
        private uint bytesToRead;
        private string fWfileName;
        private string selectedFwFileName;
        private string selectedReadBackFwFileName;
        private string ReadBackFwFileName;
        private string ReadBackFwFileNameFullPath;
        private bool beginRead;
        private bool blockReadResult;
        private BinaryWriter fwFile1;
        private BinaryWriter newFwFile;
        private byte[] configReadPage;
        private byte[] configReadFile;

        /// <summary>
        /// Readonly: the list reference is fixed at construction, though its contents can still
        /// change.
        /// </summary>
        private readonly List<TagGroup> _tagGroups;

        /// <summary>
        /// Connects to the default address with the default timeout and refresh interval, passing
        /// them to the full constructor.
        /// </summary>
        public Model906()
            : this(IPAddress.Parse(DefaultIP), DefaultModbusPort, DefaultTimeout, DefaultRefreshInterval)
        {
        }

        public Model906(IPAddress ip, int timeout)
            : this(ip, DefaultModbusPort, timeout, DefaultRefreshInterval)
        {
        }

        public Model906(IPAddress ip, int timeout, int refreshInterval)
            : this(ip, DefaultModbusPort, timeout, refreshInterval)
        {
        }
    }

}
