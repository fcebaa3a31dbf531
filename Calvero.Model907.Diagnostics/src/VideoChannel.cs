/*
 * Holds the state of one analog video channel and raises PropertyChanged, with the property's
 * name, whenever one of its four settable properties takes a new value. ChannelName is fixed at
 * construction. Each setter compares, stores, then notifies, so writing an unchanged value raises
 * nothing. ToString joins the two flags and adds the video mode only while VideoModeVisible is
 * true.
 */
using System;
using System.ComponentModel;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// The state of one analog video channel: whether video is present, whether it is out of range,
    /// and which signal the channel carries (shown only where the card knows it).
    /// </summary>
    public class VideoChannel : INotifyPropertyChanged
    {
        #region Fields

        private bool _videoActive;
        private bool _outOfRange;
        private bool _videoModeVisible;
        private AnalogVideoMode _videoMode;

        #endregion

        public VideoChannel(string channelName)
        {
            ChannelName = channelName;
        }

        #region Public Properties

        [DisplayName("Channel Name")]
        public string ChannelName { get; private set; }

        [DisplayName("Video Active")]
        public bool VideoActive
        {
            get { return _videoActive; }
            set
            {
                // Equal values return here without an event, so writing the same state again
                // causes no view refresh.
                if (value != _videoActive)
                {
                    _videoActive = value;
                    // The string has to match the property name exactly, because listeners use it
                    // to find which property to read again.
                    OnPropertyChanged("VideoActive");
                }
            }
        }

        [DisplayName("Out Of Range")]
        public bool OutOfRange
        {
            get { return _outOfRange; }
            set
            {
                if (value != _outOfRange)
                {
                    _outOfRange = value;
                    OnPropertyChanged("OutOfRange");
                }
            }
        }

        /// <summary>
        /// Whether VideoMode means anything for this card, so views show it only then.
        /// </summary>
        public bool VideoModeVisible
        {
            get { return _videoModeVisible; }
            set
            {
                if (value != _videoModeVisible)
                {
                    _videoModeVisible = value;
                    OnPropertyChanged("VideoModeVisible");
                }
            }
        }

        [DisplayName("Video Mode")]
        public AnalogVideoMode VideoMode
        {
            get { return _videoMode; }
            set
            {
                if (value != _videoMode)
                {
                    _videoMode = value;
                    OnPropertyChanged("VideoMode");
                }
            }
        }

        #endregion

        public override string ToString()
        {
            // With VideoActive true, OutOfRange false and the mode hidden, this gives "Video
            // Active: [True], Out Of Range: [False]".
            return "Video Active: [" + VideoActive + "], Out Of Range: [" + OutOfRange + "]" +
                   (VideoModeVisible ? ", Video Mode: [" + VideoMode + "]" : string.Empty);
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// The field: target puts NonSerialized on the event's delegate field, so serializing a
        /// channel leaves its subscribers out.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The event is read into a local once, so an unsubscribe on another thread between the
            // check and the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
