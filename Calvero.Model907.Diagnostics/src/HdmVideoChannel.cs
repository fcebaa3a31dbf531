/*
 * Holds the live state of one named video channel: whether video is active and which format it
 * carries. Both setters store a new value and raise PropertyChanged only when the value actually
 * differs, so bound views refresh only on real changes. ToString gives a one-line summary of that
 * state, with the format shown through Description().
 */
using System;
using System.ComponentModel;
using Calvero.Model907.Diagnostics;
using Calvero.Utilities;

namespace Calvero.Model907.Diagnostics.Models
{
    public class HdmVideoChannel : INotifyPropertyChanged
    {
        #region Enums
        /// <summary>
        /// The Description strings are display text for each format. Members take values in
        /// declaration order from zero, so i576_50 is 0 and Unknown is last.
        /// </summary>
        public enum HdmVideoFormat
        {
            [System.ComponentModel.Description("576i50")]
            i576_50,

            [System.ComponentModel.Description("486i60")]
            i486_60,

            [System.ComponentModel.Description("720p50")]
            P720_50,

            [System.ComponentModel.Description("720p60")]
            P720_60,

            [System.ComponentModel.Description("1080s24")]
            s1080_24,

            [System.ComponentModel.Description("1080i50")]
            i1080_50,

            [System.ComponentModel.Description("1080i60")]
            i1080_60,

            [System.ComponentModel.Description("1080p24")]
            P1080_24,

            [System.ComponentModel.Description("1080p25")]
            P1080_25,

            [System.ComponentModel.Description("1080p30")]
            P1080_30,

            [System.ComponentModel.Description("1080p50")]
            P1080_50,

            [System.ComponentModel.Description("1080p60")]
            P1080_60,

            [System.ComponentModel.Description("720p24")]
            P720_24,

            [System.ComponentModel.Description("720p25")]
            P720_25,

            [System.ComponentModel.Description("720p30")]
            P720_30,

            [System.ComponentModel.Description("Unknown")]
            Unknown
        }
        #endregion

        #region Fields
        private bool    _videoActive;
        /// <summary>
        /// This field is never initialised, so a new channel reports i576_50 (value 0), not
        /// Unknown. Setting i576_50 first therefore raises no event.
        /// </summary>
        private HdmVideoFormat _videoFormat;

        #endregion

        #region Constructor/s
        /// <summary>
        /// The channel name is stored unchecked, and the private setter means it can be set only
        /// here.
        /// </summary>
        public HdmVideoChannel(string channelName)
        {
            ChannelName = channelName;
        }
        #endregion

        #region Properties

        [DisplayName("Channel Name")]
        public string ChannelName { get; private set; }
        
        [DisplayName("Video Active")]
        public bool VideoActive
        {
            get { return _videoActive; }
            set
            {
                // Assigning the current value again is a silent no-op, so listeners never see
                // duplicate notifications.
                if (value != _videoActive)
                {
                    _videoActive = value;
                    OnPropertyChanged("VideoActive");
                }
            }
        }
        
        [DisplayName("Video Format")]
        public HdmVideoFormat VideoFormat
        {
            get { return _videoFormat; }
            set
            {
                if (value != _videoFormat)
                {
                    _videoFormat = value;
                    OnPropertyChanged("VideoFormat");
                }
            }
        }
        #endregion
        
        #region Overrides

        public override string ToString()
        {
            // ChannelName is left out. With VideoActive true, the text begins "Video Active:
            // [True], Video Format: [".
            return "Video Active: [" + VideoActive + "], Video Format: [" + VideoFormat.Description() + "]";
        }
        #endregion
        
        #region INotifyPropertyChanged Members

        /// <summary>
        /// The field target puts NonSerialized on the event's backing delegate, so subscribers are
        /// not serialized along with the channel.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, and nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
