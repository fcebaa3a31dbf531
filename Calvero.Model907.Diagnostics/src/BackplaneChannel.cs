#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

#endregion Using Directives

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// Contains the state for a Backplane Channel.  Each channel contains up to 8 ports.
    /// 
    /// A Backplane channel is comprised of a Base Card port and 0 or 1 Expansion Card Port.  
    /// This class models the union of the state of both of the ports as represented in the 
    /// backplane hardware.  A true flag in a port position indicates that the hardware 
    /// is driving a clock onto the channel.
    /// </summary>
    public class BackplaneChannel : INotifyPropertyChanged
    {
        #region Fields
        private List<Boolean> _portActive;
        private Boolean _expansionCardActive;
        #endregion

        #region Constructors
        public BackplaneChannel(String channelName, Int32 numPorts)
        {
            // At least one port is required so that every channel has a valid index range of 0 to
            // numPorts - 1.
            if (numPorts < 1)
                throw new ArgumentOutOfRangeException(
                    "numPorts", 
                    "A backplane channel must have at least one port.");

            this.ChannelName = channelName;
            this._portActive = new List<Boolean>(numPorts);
            for (Int32 port = 0; port < numPorts; port++) 
                this._portActive.Add(false);

        }

        #endregion

        #region Public Properties
        [DisplayName("Channel Name")]
        public String ChannelName { get; private set; }

        [DisplayName("Expansion Card Activity Status")]
        public Boolean ExpansionCardActive 
        {
            get { return this._expansionCardActive; }
            set
            {
                if (value != this._expansionCardActive)
                {
                    this._expansionCardActive = value;
                    OnPropertyChanged("ExpansionCardActive");
                }
            }
        }

        [DisplayName("Port Activity")]
        public List<Boolean> PortActive
        {
            // The live list is returned, so edits made through it raise no change notification;
            // the indexer does raise one.
            get { return this._portActive; }
            set
            {
                // The port count is fixed for the channel's lifetime: a replacement list must
                // match the current count, and a null list fails at this check. The list is stored
                // as given, not copied.
                if (value.Count != this._portActive.Count)
                    throw new ArgumentOutOfRangeException(
                        "Channels", 
                          "The number of ports in the list is incorrect." + Environment.NewLine
                        + "Count: [" + value.Count.ToString() + "], Required: [" + this._portActive.Count.ToString());

                this._portActive = value;
                OnPropertyChanged("PortActive");
            }
        }

        /// <summary>
        /// Indexer for port status.
        /// </summary>
        /// <param name="portNum">PortNum identifies this port within the channel.</param>
        /// <returns>True if a clock is detected on the port, otherwise false</returns>
        public Boolean this[Int32 portNum]
        {
            get
            {
                this.ValidatePortNumber(portNum);
                return this._portActive[portNum];
            }
            set
            {
                this.ValidatePortNumber(portNum);
                this._portActive[portNum] = value;
                // This is raised even when the value is unchanged, and it names the whole list so
                // that bindings to PortActive refresh.
                OnPropertyChanged("PortActive");
            }
        }
        #endregion

        #region Private Methods
        private void ValidatePortNumber(Int32 portNum)
        {
            if (portNum >= this._portActive.Count || portNum < 0)
                throw new ArgumentOutOfRangeException(
                    "portNum", 
                      "The requested Port Number is out of range." + Environment.NewLine
                    + "portNum: [" + portNum.ToString() + "]" + Environment.NewLine
                    + "Max: [" + (this._portActive.Count - 1).ToString() + "], Min: [0]");
        }
        #endregion

        #region ToString

        /// <summary>
        /// Returns a string representation of this instance.
        /// </summary>
        public override String ToString()
        {
            var whereActive = this._portActive.Where<Boolean>(p => p);
            Int32 activeCount = whereActive.Count<Boolean>();
            // For example, a channel with two active ports gives "Ch1 - Activity detected on [2]
            // ports".
            return this.ChannelName 
                + " - " 
                + (activeCount > 0
                    ? "Activity detected on [" + activeCount.ToString() + "] ports"
                    : "No Port Activity Detected");
        }
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// The attribute keeps subscribers out of serialization of this object.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
