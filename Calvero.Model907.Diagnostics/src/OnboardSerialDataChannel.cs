/*
 * Holds the state of one serial data channel as four change-notifying properties that callers set
 * and views bind to. Each setter stores the value and raises PropertyChanged with the property's
 * own name, but only when the value differs. The channel name is set once in the constructor and
 * never raises an event.
 */
using System;
using System.ComponentModel;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// The state of one serial data channel of a card as its FPGA reports it: traffic seen in each
    /// direction and the line mode the channel is set to.
    /// </summary>
    public class OnboardSerialDataChannel : INotifyPropertyChanged
    {
        #region Enums

        /// <summary>
        /// Unknown is the first member, so a new channel reports Unknown until a mode is set.
        /// </summary>
        public enum SerialCommunicationsMode
        {
            Unknown,
            RS232,
            RS422,
            RS485,
            RS485_NoTimeout,
            RS485_1msTimeout,
            RS485_CustomTimeout
        }

        #endregion

        #region Fields

        private bool _txActivity;
        private bool _rxActivity;
        /// <summary>
        /// Kept separate from the two direction flags, so setting one does not update the others.
        /// </summary>
        private bool _txRxActivity;
        private SerialCommunicationsMode _serialMode;

        #endregion

        /// <summary>
        /// The name is the only input, and all three activity flags start false.
        /// </summary>
        public OnboardSerialDataChannel(string channelName)
        {
            ChannelName = channelName;
        }

        #region Public Properties

        [DisplayName("Channel Name")]
        public string ChannelName { get; private set; }

        [DisplayName("Tx Activity")]
        public bool TxActivity
        {
            get { return _txActivity; }
            set
            {
                // Comparing first means an unchanged poll result raises no event.
                if (value != _txActivity)
                {
                    _txActivity = value;
                    OnPropertyChanged("TxActivity");
                }
            }
        }

        [DisplayName("Rx Activity")]
        public bool RxActivity
        {
            get { return _rxActivity; }
            set
            {
                if (value != _rxActivity)
                {
                    _rxActivity = value;
                    OnPropertyChanged("RxActivity");
                }
            }
        }

        /// <summary>
        /// Activity in either direction, for channels that report one combined bit.
        /// </summary>
        [DisplayName("Tx/Rx Activity")]
        public bool TxRxActivity
        {
            get { return _txRxActivity; }
            set
            {
                if (value != _txRxActivity)
                {
                    _txRxActivity = value;
                    OnPropertyChanged("TxRxActivity");
                }
            }
        }

        [DisplayName("Serial Mode")]
        public SerialCommunicationsMode SerialMode
        {
            get { return _serialMode; }
            set
            {
                // This follows the same compare-then-notify rule, and the string passed must match
                // the property name for bindings to refresh.
                if (value != _serialMode)
                {
                    _serialMode = value;
                    OnPropertyChanged("SerialMode");
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the event to a local means a handler removed after the null check cannot
            // leave a null delegate to be called.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
