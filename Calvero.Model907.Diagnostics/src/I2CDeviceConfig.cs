using System;
using System.ComponentModel;
using Calvero.Utilities;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// One I2C device polled through the diagnostics card: where it sits, how many registers are
    /// read, and the delegates that read (and, for a writable device, write) it. Each successful
    /// RefreshData stores the registers read in RawData and raises PropertyChanged, which is what
    /// the cards build and update their device objects from.
    /// </summary>
    public class I2CDeviceConfig : INotifyPropertyChanged
    {
        #region Delegates

        public delegate bool ReadDataDelegate(byte address, byte startByteIndex, ushort numBytes, out byte[] data);

        public delegate bool ReadDataDeviceNumDelegate(byte address, byte startByteIndex, ushort numBytes, byte deviceNum, out byte[] data);

        public delegate bool GenericReadDataDelegate(ushort diagCommandOption, byte address, byte startByteIndex, ushort numBytes,
            byte[] muxNumAddressCtrl, byte[] dataToWriteRead, out byte[] data);

        public delegate bool WriteDataDelegate(byte address, byte startByteIndex, byte[] data);

        #endregion

        #region Fields

        private readonly MiscUtils.Func<byte[], bool> _readData;
        private readonly WriteDataDelegate _writeData;
        private readonly byte _writeAddress;

        #endregion

        #region Constructors

        /// <summary>
        /// A read-only device: numBytes registers from startByteIndex.
        /// </summary>
        public I2CDeviceConfig(byte address, byte startByteIndex, ushort numBytes, ReadDataDelegate readData)
            : this(address, startByteIndex, numBytes, readData, null)
        {
        }

        /// <summary>
        /// A device read through readData and written at its own address through writeData.
        /// </summary>
        public I2CDeviceConfig(byte address, byte startByteIndex, ushort numBytes, ReadDataDelegate readData, WriteDataDelegate writeData)
            : this(address, numBytes, writeData, address)
        {
            _readData = (out byte[] data) => readData(address, startByteIndex, numBytes, out data);
        }

        /// <summary>
        /// A read-only device behind the flex card's device selector: deviceNum is passed with
        /// every read.
        /// </summary>
        public I2CDeviceConfig(byte address, byte startByteIndex, ushort numBytes, byte deviceNum, ReadDataDeviceNumDelegate readData)
            : this(address, numBytes, null, address)
        {
            _readData = (out byte[] data) => readData(address, startByteIndex, numBytes, deviceNum, out data);
        }

        /// <summary>
        /// A device read through the generic read (diagCommandOption picks the plain or the
        /// mux-routed read) and written at addressWrite through writeData. startByteWrite and
        /// numBytesWrite give the device's writable window; WriteData takes its register from the
        /// caller.
        /// </summary>
        public I2CDeviceConfig(ushort diagCommandOption, byte addressRead, byte startByteRead, ushort numBytesRead,
            byte[] muxNumAddressCtrl, byte[] dataToWriteRead, GenericReadDataDelegate readData,
            byte addressWrite, byte startByteWrite, ushort numBytesWrite, WriteDataDelegate writeData)
            : this(addressRead, numBytesRead, writeData, addressWrite)
        {
            _readData = (out byte[] data) => readData(diagCommandOption, addressRead, startByteRead, numBytesRead,
                muxNumAddressCtrl, dataToWriteRead, out data);
        }

        private I2CDeviceConfig(byte address, ushort numBytes, WriteDataDelegate writeData, byte writeAddress)
        {
            Address = address;
            RawData = new byte[numBytes];
            _writeData = writeData;
            _writeAddress = writeAddress;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The I2C address the device is read at.
        /// </summary>
        public byte Address { get; private set; }

        /// <summary>
        /// The registers of the last successful read (zeros before the first).
        /// </summary>
        public byte[] RawData { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the device; on success stores the data in RawData and raises PropertyChanged.
        /// </summary>
        public bool RefreshData()
        {
            byte[] data;
            if (!_readData(out data))
            {
                return false;
            }

            RawData = data;
            OnPropertyChanged("RawData");
            return true;
        }

        /// <summary>
        /// Writes data to the device from register startByteIndex. Matches Func&lt;byte, byte[],
        /// bool&gt;, so it is handed to the device objects as their WriteData.
        /// </summary>
        public bool WriteData(byte startByteIndex, byte[] data)
        {
            if (_writeData == null)
            {
                throw new InvalidOperationException("The I2C device at address 0x" + Address.ToString("X2") + " is not writable.");
            }
            return _writeData(_writeAddress, startByteIndex, data);
        }

        #endregion

        #region INotifyPropertyChanged Members

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
