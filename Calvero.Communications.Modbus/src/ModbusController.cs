/*
 * Polls a Modbus TCP device on a background thread to keep a set of tags current, and also sends
 * direct register writes and reads. StartDataRefresh resets the statistics and starts RefreshData.
 * Each pass, RefreshData walks the tag groups and splits each group's holding tags into
 * consecutive address blocks. It reads each block in chunks of at most 100 registers, maps the
 * bytes onto tag values, then sleeps for whatever remains of RefreshInterval. StopDataRefresh sets
 * a volatile flag that the loop checks between groups, blocks and chunks. Every command to the
 * client runs under one lock, and outcomes are tallied in StatKeeper and reported through events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.ComponentModel;
using System.Net;

namespace Calvero.Communications.Modbus
{
    public class ModbusController : INotifyPropertyChanged
    {
        #region DELEGATES

        /// <summary>
        /// Both delegates return the client's exception code, where 0 means success; the read form
        /// receives the register bytes through data, two bytes per register.
        /// </summary>
        private delegate int ModbusReadFunc(short tid, ushort address, short quantity, ref byte[] values);
        private delegate int ModbusWriteFunc(short tid, ushort address, short value);

        #endregion

        #region CONSTANTS

        private const string DefaultIP = "192.168.0.100";
        private const int DefaultModbusPort = 502;
        private const int DefaultTimeout = 1500;
        private const int DefaultRefreshInterval = 200;
        private const int DefaultMaxExceptionCodesCount = 100000;

        #endregion

        #region EVENTS

        public event EventHandler DataRefreshEnabled;
        public event EventHandler DataRefreshDisabled;
        public event EventHandler DataRefreshComplete;
        /// <summary>
        /// Raised for each non-zero exception code, carrying the code and its name from
        /// StatKeeper.ExceptionCodeNames, or "Unknown" when the code has no name.
        /// </summary>
        public event EventHandler<Utilities.EventArgs<int, string>> ModbusExceptionCodeReceived;

        #endregion

        #region FIELDS

        private ModbusTcpClient _mbClient;
        private Thread _dataRefreshThread;
        /// <summary>
        /// Holds a refresh thread that had not ended within one client timeout when it was stopped,
        /// so StartDataRefresh can wait for it before starting another.
        /// </summary>
        private Thread _stoppingThread;
        /// <summary>
        /// Written by StopDataRefresh and read by the refresh thread; volatile so the loop sees the
        /// change instead of a cached value.
        /// </summary>
        private volatile bool _haltDataRefresh;
        private List<TagGroup> _tagGroups;
        /// <summary>
        /// Built lazily by the Tags getter and kept afterwards.
        /// </summary>
        private IOrderedEnumerable<ITag> _tags;
        private int _refreshInterval;
        private ModbusStatKeeper _statKeeper;
        private bool _useSixDigitAddressing;

        #endregion

        #region CONSTRUCTORS

        public ModbusController() : this(IPAddress.Parse(DefaultIP), DefaultTimeout) { }
        public ModbusController(IPAddress ip, int timeout) : this(ip, DefaultModbusPort, timeout) { }
        public ModbusController(IPAddress ip, int port, int timeout) : this(ip, port, timeout, DefaultRefreshInterval) { }
        public ModbusController(IPAddress ip, int port, int timeout, int refreshInterval)
            : this(ip, port, timeout, refreshInterval, new List<TagGroup>()) { }
        /// <summary>
        /// Every shorter constructor chains here with defaults: port 502, a timeout of 1500 and a
        /// 200 ms refresh interval. The client is created from the address's string form, and the
        /// statistics keep up to 100000 exception codes.
        /// </summary>
        public ModbusController(IPAddress ip, int port, int timeout, int refreshInterval, IEnumerable<TagGroup> tagGroups)
        {
            _mbClient = new ModbusTcpClient(ip.ToString(), port, timeout);
            StatKeeper = new ModbusStatKeeper(DefaultMaxExceptionCodesCount);
            RefreshInterval = refreshInterval;
            TagGroups = tagGroups;
        }

        #endregion

        #region FINALIZERS

        /// <summary>
        /// Tries to stop a running refresh thread when the controller is finalized; StopDataRefresh
        /// returns false at once if none is running.
        /// </summary>
        ~ModbusController() { StopDataRefresh(); }

        #endregion

        #region PROPERTIES

        public IEnumerable<TagGroup> TagGroups
        {
            get { return _tagGroups; }
            // A null value becomes an empty list and any other sequence is copied into a new list,
            // so later changes to the caller's sequence are not seen. Assigning back the list the
            // getter returned is a no-op, since the reference check finds it equal.
            set
            {
                if (_tagGroups != value)
                {
                    _tagGroups = value != null ? value.ToList() : new List<TagGroup>();
                    OnPropertyChanged("TagGroups");
                }
            }
        }

        public IOrderedEnumerable<ITag> Tags
        {
            // On first read, gathers the tags of every group into one list ordered by Address and
            // keeps that result for later reads.
            get
            {
                if (_tags == null)
                {
                    var tags = new List<ITag>();
                    _tagGroups.ToList().ForEach(tagGroup => tags.AddRange(tagGroup.Tags));
                    _tags = tags.OrderBy(t => t.Address);
                }

                return _tags;
            }
        }

        public int RefreshInterval
        {
            get { return _refreshInterval; }
            set { _refreshInterval = value; OnPropertyChanged("RefreshInterval"); }
        }

        public ModbusStatKeeper StatKeeper
        {
            get { return _statKeeper; }
            private set { _statKeeper = value; OnPropertyChanged("StatKeeper"); }
        }

        public bool UseSixDigitAddressing
        {
            get { return _useSixDigitAddressing; }
            set { _useSixDigitAddressing = value; OnPropertyChanged("UseSixDigitAddressing"); }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Body of the refresh thread. Each pass times itself and sleeps only for the rest of
        /// RefreshInterval: with 200 ms and a 150 ms pass it sleeps 50 ms, while a 250 ms pass
        /// starts the next one at once. DataRefreshComplete is raised after every pass, including
        /// one cut short by a stop, and RunTimer covers the whole run.
        /// </summary>
        private void RefreshData()
        {
            var refreshTimer = new Stopwatch();
            StatKeeper.RunTimer.Start();

            while (!_haltDataRefresh)
            {
                refreshTimer.Reset();
                refreshTimer.Start();

                foreach(var tagGroup in _tagGroups)
                {
                    // Checking the flag here lets a stop take effect between groups instead of
                    // after a full pass.
                    if (_haltDataRefresh) break;
                    RefreshRegisters(tagGroup, MBRegType.Holding);
                }

                OnDataRefreshComplete();

                refreshTimer.Stop();
                var sleepTime = RefreshInterval - refreshTimer.ElapsedMilliseconds;
                if (sleepTime > 0)
                {
                    Thread.Sleep((int)sleepTime);
                }
            }

            StatKeeper.RunTimer.Stop();
        }

        /// <summary>
        /// Reads all tags of one register type in a group. Each tag is cast to ModbusTag, so a
        /// group holding another ITag type throws InvalidCastException.
        /// </summary>
        private void RefreshRegisters(TagGroup tagGroup, MBRegType regType)
        {
            if (tagGroup == null) throw new ArgumentNullException("tagGroup", "Must specify a TagGroup for which to refresh registers.");

            var refreshTags = new TagGroup(tagGroup.Tags.Where(tag => ((ModbusTag)tag).RegisterType == regType));
            // A group with no tags of this type sends no command.
            if (refreshTags.Tags.Count() <= 0) return;

            var consecutiveBlocks = refreshTags.GroupConsecutiveTags();
            int offset = GetAddressOffset(regType);
            
            foreach (var block in consecutiveBlocks)
            {
                if (_haltDataRefresh) return;

                // Get the value to map tags with Address = 0
                var minAddress = (ushort)(block.Min(t => t.Address) - offset);
                // Worked example, five-digit holding tags 40001 to 40250 in one block: minAddress
                // 0, wordCount 250 and blockData 500 bytes. Reads of 100, 100 and 50 registers go
                // to addresses 0, 100 and 200, and their bytes land at offsets 0, 200 and 400.
                short wordCount = (short)(block.Max(t => t.Address) - offset - minAddress + 1);
                var refreshCount = wordCount;
                var blockData = new byte[wordCount * 2];
                // Each request asks for at most 100 registers.
                short numToRead = refreshCount >= 100 ? (short)100 : refreshCount;

                var refreshFunc = GetModbusReadFunc(regType);
                while (refreshCount > 0)
                {
                    if (_haltDataRefresh) return;

                    var data = new byte[numToRead * 2];

                    int exceptionCode;
                    // Holding the lock keeps this read from interleaving with a write or block
                    // command issued from another thread.
                    lock (_cmdLock)
                    {
                        exceptionCode = refreshFunc(0, minAddress, numToRead, ref data);
                    }

                    StatKeeper.NumCommandsSent++;
                    if (exceptionCode == 0)
                    {
                        StatKeeper.NumCommandsSuccessful++;
                        Array.Copy(data, 0, blockData, ((wordCount - refreshCount) * 2), data.Length);
                    }
                    else
                    {
                        StatKeeper.NumCommandsFailed++;
                        StatKeeper.AddExceptionCode(exceptionCode);
                        OnModbusExceptionCodeReceived(exceptionCode);
                        // The rest of the block is skipped for this pass and its tags keep their
                        // last values. Each attempt counts as a sent command.
                        break;
                    }

                    // This runs only after the last chunk, so every tag is mapped from read data.
                    if (refreshCount == numToRead) MapDataToRegisters(block, blockData);

                    // Advances to the next chunk; after the last one refreshCount reaches 0 and
                    // the loop ends.
                    refreshCount -= numToRead;
                    minAddress += (ushort)numToRead;
                    numToRead = refreshCount >= 100 ? (short)100 : refreshCount;
                }
            }
        }

        /// <summary>
        /// Picks the client read method matching the register type; RefreshData passes Holding.
        /// </summary>
        private ModbusReadFunc GetModbusReadFunc(MBRegType regType)
        {
            switch (regType)
            {
                case MBRegType.Holding:
                    return _mbClient.ReadHoldingRegisters;
                case MBRegType.DiscreteInput:
                    return _mbClient.ReadDiscreteInputs;
                case MBRegType.Coil:
                    return _mbClient.ReadCoils;
                case MBRegType.AnalogInput:
                    return _mbClient.ReadInputRegisters;
                default:
                    throw new ArgumentOutOfRangeException("regType", "Unsupported Modbus Register Type");
            }
        }

        /// <summary>
        /// Returns the number subtracted from a tag's Address to get the protocol address. Example:
        /// with five-digit addressing, holding tag 40011 becomes address 10; with six-digit
        /// addressing the holding offset is 400001 instead.
        /// </summary>
        private int GetAddressOffset(MBRegType regType)
        {
            switch (regType)
            {
                case MBRegType.Holding:
                    return _useSixDigitAddressing ? 400001 : 40001;
                case MBRegType.DiscreteInput:
                    return _useSixDigitAddressing ? 100001 : 10001;
                case MBRegType.Coil:
                    return 1; // coils are addressed with 5-digits, but reg types are 1-9999
                case MBRegType.AnalogInput:
                    return _useSixDigitAddressing ? 300001 : 30001;
                default:
                    throw new ArgumentOutOfRangeException("regType", "Unsupported Modbus Register Type");
            }
        }

        /// <summary>
        /// Assigns two bytes of data to each tag in order, so data must be exactly twice as long as
        /// the tag list. Three tags need six bytes; otherwise ArgumentOutOfRangeException is thrown
        /// before any tag changes.
        /// </summary>
        private void MapDataToRegisters(IEnumerable<ITag> tags, byte[] data)
        {
            if (tags.Count() * 2 != data.Length) throw new ArgumentOutOfRangeException("data", "The number of tags in the supplied list of tags does not match the length of the raw data array.");

            uint index = 0;
            foreach (var tag in tags)
            {
                tag.Value = Utilities.ByteExtensions.ToUInt16(data, index, true);
                index += sizeof(ushort);
            }
        }
        
        /// <summary>
        /// Returns false without changes when a refresh thread is already running, or when a thread
        /// left from an earlier stop still has not ended within one more client timeout. Otherwise
        /// it clears the halt flag and resets the statistics so they describe only this run. It
        /// then starts a background thread running RefreshData and raises DataRefreshEnabled.
        /// </summary>
        public bool StartDataRefresh()
        {
            if (_dataRefreshThread != null) return false;
            if (_stoppingThread != null)
            {
                if (!_stoppingThread.Join(_mbClient.Timeout)) return false;
                _stoppingThread = null;
            }

            _haltDataRefresh = false;

            StatKeeper.Reset();

            _dataRefreshThread = new Thread(RefreshData) { Name = "Data Refresh Thread", IsBackground = true };
            _dataRefreshThread.Start();

            OnDataRefreshStarted();

            return true;
        }

        /// <summary>
        /// Returns false if no refresh is running. Otherwise it sets the halt flag, which
        /// RefreshData checks between groups, blocks and chunks, so an in-flight command still
        /// finishes first. DataRefreshDisabled is raised whether or not the thread has ended.
        /// </summary>
        public bool StopDataRefresh()
        {
            if (_dataRefreshThread == null) return false;

            _haltDataRefresh = true;
            // Waits at most one client timeout. The reference is cleared even if the thread has
            // not finished by then; the next start waits for such a thread first.
            if (!_dataRefreshThread.Join(_mbClient.Timeout)) _stoppingThread = _dataRefreshThread;
            _dataRefreshThread = null;

            OnDataRefreshStopped();

            return true;
        }

        /// <summary>
        /// Shared by the refresh thread and the public write and read methods so only one command
        /// goes to the client at a time.
        /// </summary>
        private object _cmdLock = new object();

        /// <summary>
        /// Writes one holding register, converting the tag's Address with the holding offset, and
        /// counts the command in StatKeeper. A non-zero exception code is recorded, raised through
        /// ModbusExceptionCodeReceived and returned as false. A tag of any other register type
        /// throws ArgumentException before anything is sent.
        /// </summary>
        public bool WriteHoldingRegister(ModbusTag tag, short value)
        {
            if (tag.RegisterType != MBRegType.Holding) throw new ArgumentException("The supplied tag must be of type 'MBRegType.Holding'", "tag");

            int exceptionCode;
            lock (_cmdLock)
            {
                exceptionCode = _mbClient.WriteSingleRegister(0, (ushort)(tag.Address - GetAddressOffset(MBRegType.Holding)), value);
            }

            StatKeeper.NumCommandsSent++;
            if (exceptionCode == 0)
            {
                StatKeeper.NumCommandsSuccessful++;
                return true;
            }

            StatKeeper.NumCommandsFailed++;
            StatKeeper.AddExceptionCode(exceptionCode);
            OnModbusExceptionCodeReceived(exceptionCode);
            return false;
        }

        /// <summary>
        /// Writes registerCount registers from value, starting at the tag's protocol address.
        /// Unlike WriteHoldingRegister it updates no statistics and raises no event; it returns
        /// only whether the exception code was 0.
        /// </summary>
        public bool BlockWriteHoldingRegister(ModbusTag tag, short registerCount, byte[] value)
        {
            if (tag.RegisterType != MBRegType.Holding) throw new ArgumentException("The supplied tag must be of type 'MBRegType.Holding'", "tag");

            int exceptionCode;
            lock (_cmdLock)
            {
                exceptionCode = _mbClient.WriteMultipleRegisters(0, (ushort)(tag.Address - GetAddressOffset(MBRegType.Holding)), registerCount, value);
            }
            if (exceptionCode == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads registerCount holding registers starting at the tag's protocol address under the
        /// command lock. Like BlockWriteHoldingRegister, it records no statistics and reports only
        /// success as a boolean.
        /// </summary>
        public bool BlockReadHoldingRegister(ModbusTag tag, short registerCount, byte[] value)
        {
            if (tag.RegisterType != MBRegType.Holding) throw new ArgumentException("The supplied tag must be of type 'MBRegType.Holding'", "tag");

            int exceptionCode;
            lock (_cmdLock)
            {
                exceptionCode = _mbClient.ReadHoldingRegisters(0, (ushort)(tag.Address - GetAddressOffset(MBRegType.Holding)), registerCount, ref value);
            }
            if (exceptionCode == 0)
            {
                return true;
            }

            return false;
        }

        private void OnDataRefreshStarted() { if (DataRefreshEnabled != null) DataRefreshEnabled(this, EventArgs.Empty); }
        private void OnDataRefreshStopped() { if (DataRefreshDisabled != null) DataRefreshDisabled(this, EventArgs.Empty); }
        private void OnDataRefreshComplete() { if (DataRefreshComplete != null) DataRefreshComplete(this, EventArgs.Empty); }
        /// <summary>
        /// Looks up the code's name only when a handler is attached.
        /// </summary>
        private void OnModbusExceptionCodeReceived(int code)
        {
            if (ModbusExceptionCodeReceived != null)
            {
                var codeName = StatKeeper.ExceptionCodeNames.ContainsKey(code) ? StatKeeper.ExceptionCodeNames[code] : "Unknown";
                ModbusExceptionCodeReceived(this, new Utilities.EventArgs<int, string>(code, codeName));
            }
        }

        #endregion

        #region PROPERTYCHANGEDEVENTHANDLERS

        /// <summary>
        /// The attribute applies to the event's backing field, leaving the delegate list out of
        /// serialization.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
