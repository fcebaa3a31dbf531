/*
 * Holds the input and output activity flags of one named video channel and raises PropertyChanged
 * whenever either flag actually changes, so bound views can refresh. The name is set once at
 * construction and never notifies.
 */
using System;
using System.ComponentModel;


namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// This class models a single test point for a video component
    /// This component has two test points: Active Input & Active Output
    /// </summary>
    public class VideoIOChannel : INotifyPropertyChanged
    {
        /// <summary>
        /// The name is fixed here; nothing else in this class assigns it, so it needs no change
        /// notification.
        /// </summary>
        public VideoIOChannel(string channelName)
        {
            ChannelName = channelName;
        }


        private bool _videoInputActive;
        private bool _videoOutputActive;
        private bool _outOfRange;

        [DisplayName("Channel Name")]
        public string ChannelName { get; private set; }

        [DisplayName("Video Input Active")]
        public bool VideoInputActive
        {
            get
            {
                return _videoInputActive;
            }
            set
            {
                // Only a real change raises PropertyChanged; assigning true to a flag that is
                // already true stays silent, which keeps bindings from refreshing needlessly.
                if (value != _videoInputActive)
                {
                    _videoInputActive = value;
                    OnPropertyChanged("VideoInputActive");
                }
            }
        }

        [DisplayName("Video Output Active")]
        public bool VideoOutputActive
        {
            get
            {
                return _videoOutputActive;
            }
            set
            {
                // Same compare-then-notify rule as VideoInputActive.
                if (value != _videoOutputActive)
                {
                    _videoOutputActive = value;
                    OnPropertyChanged("VideoOutputActive");
                }
            }
        }

        /// <summary>
        /// Reports both flags but not ChannelName, e.g. "Video Input Active: [True], Video Output
        /// Active: [False]".
        /// </summary>
        public override string ToString()
        {
            return "Video Input Active: [" + VideoInputActive + "], " +
                   "Video Output Active: [" + VideoOutputActive + "]";
        }

        #region Property_Change_Notification

        /// <summary>
        /// Keeps the event's delegate field, and thus its subscribers, out of serialization.
        /// </summary>
        [field:NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying to a local means a subscriber removed between the null check and the call
            // cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion //Property_Change_Notification
    }
}
