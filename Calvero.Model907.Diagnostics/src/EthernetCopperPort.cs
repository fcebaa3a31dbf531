/*
 * Holds one copper Ethernet port's fixed name and its current link speed for display. It raises
 * PropertyChanged only when the speed really changes, so bound views refresh. ToString joins the
 * name with LinkSpeed.Description().
 */
using System;
using System.ComponentModel;
using Calvero.Utilities;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// One copper Ethernet port of a card and the speed it has linked at.
    /// </summary>
    public class EthernetCopperPort : INotifyPropertyChanged
    {
        /// <summary>
        /// A port that has never been updated reports disconnected.
        /// </summary>
        private EthernetLinkSpeed _linkSpeed = EthernetLinkSpeed.LinkDisconnected;

        public EthernetCopperPort(string name)
        {
            Name = name;
        }

        [DisplayName("Name")]
        public string Name { get; private set; }

        [DisplayName("Link Speed")]
        public EthernetLinkSpeed LinkSpeed
        {
            get { return _linkSpeed; }
            set
            {
                // Equal values are ignored, so repeated polls with the same speed raise no event.
                if (value != _linkSpeed)
                {
                    _linkSpeed = value;
                    OnPropertyChanged("LinkSpeed");
                }
            }
        }

        public override string ToString()
        {
            return Name + ": " + LinkSpeed.Description();
        }

        #region INotifyPropertyChanged Members

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The local copy keeps the null check and the call on the same delegate.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
