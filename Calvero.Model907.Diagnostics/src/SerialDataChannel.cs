/*
 * Models one serial channel with a fixed name, a protocol mode and an enable switch, and raises
 * PropertyChanged only when a value actually changes. Two lazily built relay commands set the mode
 * to RS232 or RS485, so a view can switch protocol by binding buttons to them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MvvmFoundation.Wpf;

namespace Calvero.Model907.Diagnostics.Models
{
    public class SerialDataChannel :INotifyPropertyChanged
    {
        private SerialProtocolMode _serialMode;
        private bool _isEnable;

        private RelayCommand _serialProtocolRS232;
        private RelayCommand _serialProtocolRS485;

        /// <summary>
        /// The name is set here, and its private setter means only this class can change it
        /// afterwards.
        /// </summary>
        public SerialDataChannel(string channelName)
        {
            ChannelName = channelName;
        }

        [DisplayName("Channel Name")]
        public string ChannelName { get; private set; }

        public SerialProtocolMode SerialMode
        {
            get
            {
                return _serialMode;
            }
            set
            {
                // Assigning the current value is ignored, so pressing the RS232 button twice
                // raises one notification, not two.
                if (value != _serialMode)
                {
                    _serialMode = value;
                    OnPropertyChanged("SerialMode");
                }
            }
        }

        public bool IsEnable
        {
            get
            {
                return _isEnable;
            }
            set
            {
                // Uses the same guard as SerialMode: only a real change notifies.
                if (value != _isEnable)
                {
                    _isEnable = value;
                    OnPropertyChanged("IsEnable");
                }
            }
        }

        public RelayCommand SerialProtocolRS232
        {
            get
            {
                // Built on first access and kept, so repeated reads return the same command.
                if (_serialProtocolRS232 == null)
                {
                    _serialProtocolRS232 = new RelayCommand(() =>
                    {
                        SerialMode = SerialProtocolMode.RS232;                       
                    });
                }

                return _serialProtocolRS232;
            }
        }

        public RelayCommand SerialProtocolRS485
        {
            get
            {
                if (_serialProtocolRS485 == null)
                {
                    _serialProtocolRS485 = new RelayCommand(() =>
                    {
                        SerialMode = SerialProtocolMode.RS485;
                    });
                }

                return _serialProtocolRS485;
            }
        }

        #region "implement INotifyPropertyChanged Interface"

        /// <summary>
        /// Keeps event subscribers out of any serialized copy of the channel.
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
