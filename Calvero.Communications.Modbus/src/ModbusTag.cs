/*
 * Holds one Modbus register point: its address, a description, the register type that picks the
 * offset and read method, and the last 16-bit value. Each setter raises PropertyChanged with its
 * own name only when the value actually changes. As a result, the controller's refresh, which
 * assigns Value on every pass, notifies only on new readings.
 */
using System;
using System.ComponentModel;

namespace Calvero.Communications.Modbus
{
    public class ModbusTag : ITag, INotifyPropertyChanged
    {
        #region CONSTANTS

        private const ushort DefaultAddress = 1;
        private const string DefaultDescription = "Modbus Tag";
        private const MBRegType DefaultRegType = MBRegType.Holding;

        #endregion

        #region FIELDS

        private string _description;
        private ushort _address;
        private ushort _value;
        private MBRegType _registerType;

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// The parameterless form gives address 1, the description "Modbus Tag" and the Holding
        /// type.
        /// </summary>
        public ModbusTag() : this(DefaultAddress, DefaultRegType) { }
        public ModbusTag(ushort address, MBRegType registerType) : this(address, DefaultDescription, registerType) { }
        /// <summary>
        /// Assigns through the setters, which raise PropertyChanged, though no handler can be
        /// attached yet during construction.
        /// </summary>
        public ModbusTag(ushort address, string description, MBRegType registerType)
        {
            Address = address;
            Description = description;
            RegisterType = registerType;
        }

        #endregion

        #region PROPERTIES

        public string Description
        {
            get { return _description; }
            set { if (_description != value) { _description = value; OnPropertyChanged("Description"); } }
        }

        public ushort Address
        {
            get { return _address; }
            set { if (_address != value) { _address = value; OnPropertyChanged("Address"); } }
        }

        public ushort Value
        {
            get { return _value; }
            set { if (_value != value) { _value = value; OnPropertyChanged("Value"); } }
        }

        public MBRegType RegisterType
        {
            get { return _registerType; }
            set { if (_registerType != value) { _registerType = value; OnPropertyChanged("RegisterType"); } }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Joins address and description with " - ": address 40001 with description Pump gives
        /// "40001 - Pump".
        /// </summary>
        public override string ToString()
        {
            return _address.ToString() + " - " + _description;
        }

        #endregion



        #region PROPERTYCHANGEDEVENTHANDLERS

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
