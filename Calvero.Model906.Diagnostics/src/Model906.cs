/*
 * Holds the switch message strings and the file helpers for Model906 switch configuration,
 * together with the event plumbing that notifies listeners. Every message property setter stores
 * its value and raises PropertyChanged with its own name. BlockReadMbData pulls a run of holding
 * registers into a byte array through _modbusController. WriteStreamFile saves such an array as
 * hex "register,value" lines, and WriteNewSwitchConfig reads those lines back and hands each pair
 * to AssignSwAConfig or AssignSwBConfig. The three constructors shown fill in the default port,
 * timeout and refresh interval before chaining to a four-argument constructor.
 */
using System;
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
        /// Static, so one timer is shared by every Model906 object rather than one per card.
        /// </summary>
        private static System.Timers.Timer aTimer;

        /// <summary>
        /// Defaults passed on by the shorter constructors: the parameterless one uses all four, and
        /// the others use only the ones they do not take.
        /// </summary>
        private const string DefaultIP = "192.168.0.2";
        private const int DefaultModbusPort = 502;
        private const int DefaultTimeout = 1500;
        private const int DefaultRefreshInterval = 500;

        private BoardInfo _boardInfo;
        private List<Sfp> _sfps;
        private LinkStatus _linkStatus;
        private FirmwareStatus _firmwareStatus;
        private SwitchInfo _switchInfo;
        private SfpStatus _sfpStatus;
        private AdcStatus _adcStatus;
        private CardStatus _cardStatus;
        private LinkCounterInfo _linkCounterInfoExtended;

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

        public Model906()
            : this(IPAddress.Parse(DefaultIP), DefaultModbusPort, DefaultTimeout, DefaultRefreshInterval)
        {
        }

        /// <summary>
        /// Keeps the default port and refresh interval, so only the address and timeout come from
        /// the caller.
        /// </summary>
        public Model906(IPAddress ip, int timeout)
            : this(ip, DefaultModbusPort, timeout, DefaultRefreshInterval)
        {
        }

        public Model906(IPAddress ip, int timeout, int refreshInterval)
            : this(ip, DefaultModbusPort, timeout, refreshInterval)
        {
        }

        public enum CopperPortIdent { Cu1, Cu2, Cu3, Cu4, Cu5 }

        public enum SfpIdent { SFP1, SFP2 }

        /// <summary>
        /// Raised after each completed poll of the card.
        /// </summary>
        public event EventHandler TagDataRefreshed;

        private void OnTagDataRefreshed()
        {
            // The null check skips raising the event when nothing has subscribed, since invoking a
            // null delegate would throw.
            if (TagDataRefreshed != null)
            {
                TagDataRefreshed(this, EventArgs.Empty);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region Switch configuration messages

        private string _swAReadMsg1;
        private string _swAReadMsg2;
        private string _swAReadMsg3;
        private string _swBReadMsg1;
        private string _swBReadMsg2;
        private string _swBReadMsg3;
        private string _swAWriteMsg1;
        private string _swAWriteMsg2;
        private string _swAWriteMsg3;
        private string _swBWriteMsg1;
        private string _swBWriteMsg2;
        private string _swBWriteMsg3;

        /// <summary>
        /// Each setter below raises PropertyChanged even when the new value equals the old one, so
        /// bound listeners see every assignment.
        /// </summary>
        public string SwAReadMsg1
        {
            get { return _swAReadMsg1; }
            set { _swAReadMsg1 = value; OnPropertyChanged("SwAReadMsg1"); }
        }

        public string SwAReadMsg2
        {
            get { return _swAReadMsg2; }
            set { _swAReadMsg2 = value; OnPropertyChanged("SwAReadMsg2"); }
        }

        public string SwAReadMsg3
        {
            get { return _swAReadMsg3; }
            set { _swAReadMsg3 = value; OnPropertyChanged("SwAReadMsg3"); }
        }

        public string SwBReadMsg1
        {
            get { return _swBReadMsg1; }
            set { _swBReadMsg1 = value; OnPropertyChanged("SwBReadMsg1"); }
        }

        public string SwBReadMsg2
        {
            get { return _swBReadMsg2; }
            set { _swBReadMsg2 = value; OnPropertyChanged("SwBReadMsg2"); }
        }

        public string SwBReadMsg3
        {
            get { return _swBReadMsg3; }
            set { _swBReadMsg3 = value; OnPropertyChanged("SwBReadMsg3"); }
        }

        public string SwAWriteMsg1
        {
            get { return _swAWriteMsg1; }
            set { _swAWriteMsg1 = value; OnPropertyChanged("SwAWriteMsg1"); }
        }

        public string SwAWriteMsg2
        {
            get { return _swAWriteMsg2; }
            set { _swAWriteMsg2 = value; OnPropertyChanged("SwAWriteMsg2"); }
        }

        public string SwAWriteMsg3
        {
            get { return _swAWriteMsg3; }
            set { _swAWriteMsg3 = value; OnPropertyChanged("SwAWriteMsg3"); }
        }

        public string SwBWriteMsg1
        {
            get { return _swBWriteMsg1; }
            set { _swBWriteMsg1 = value; OnPropertyChanged("SwBWriteMsg1"); }
        }

        public string SwBWriteMsg2
        {
            get { return _swBWriteMsg2; }
            set { _swBWriteMsg2 = value; OnPropertyChanged("SwBWriteMsg2"); }
        }

        public string SwBWriteMsg3
        {
            get { return _swBWriteMsg3; }
            set { _swBWriteMsg3 = value; OnPropertyChanged("SwBWriteMsg3"); }
        }

        #endregion

        #region Switch configuration files

        /// <summary>
        /// Reads count holding registers from startAddr in one command and returns their raw bytes,
        /// two per register, high byte first; blockReadResult tells whether the read succeeded.
        /// </summary>
        public byte[] BlockReadMbData(int startAddr, int count)
        {
            // Two bytes per register: count = 4 gives an 8-byte buffer for the read to fill.
            var data = new byte[count * 2];
            // startAddr is narrowed to ushort and count to short for the call. The success flag is
            // stored in a field rather than returned, so callers must check blockReadResult after
            // each call. The buffer is returned either way.
            blockReadResult = _modbusController.BlockReadHoldingRegister(new ModbusTag((ushort)startAddr, MBRegType.Holding), (short)count, data);
            return data;
        }

        /// <summary>
        /// Writes a switch configuration block as CSV: one line per switch register, "register,value"
        /// in hex, the register numbered from 0.
        /// </summary>
        public void WriteStreamFile(byte[] stream, string fileName)
        {
            using (var file = new StreamWriter(fileName))
            {
                // Integer division pairs the bytes, so an odd trailing byte is not written.
                for (var reg = 0; reg < stream.Length / 2; reg++)
                {
                    // X2 sets a minimum of two hex digits, and larger numbers print in full.
                    // Register 10 holding bytes 0x12, 0x34 becomes "0A,1234", a value of 5 prints
                    // as "05", and register 256 prints as "100".
                    file.WriteLine("{0:X2},{1:X2}", reg, (stream[reg * 2] << 8) | stream[reg * 2 + 1]);
                }
            }
        }

        /// <summary>
        /// Writes each "register,value" line of a CSV made by WriteStreamFile to switch A (sw = 0)
        /// or B (sw = 1) through its register assignment. True when every line was written.
        /// </summary>
        public bool WriteNewSwitchConfig(string path, int sw)
        {
            var success = true;
            // Reads the whole file at once and splits each line on commas. Only the first two
            // fields are used, so any extra fields are ignored.
            foreach (var line in File.ReadAllLines(path))
            {
                var fields = line.Split(',');
                // Lines without a comma, such as blank ones, are skipped and do not count as
                // failures.
                if (fields.Length < 2) continue;
                // &= does not short-circuit, so every remaining line is still sent after a
                // failure. Any sw other than 0 is treated as switch B. Both fields are passed as
                // trimmed strings, still in the hex form the file holds.
                success &= sw == 0 ? AssignSwAConfig(fields[0].Trim(), fields[1].Trim()) : AssignSwBConfig(fields[0].Trim(), fields[1].Trim());
            }
            return success;
        }

        #endregion
    }

}
