using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// Base of the models decoded from raw register tables. Each table is a byte array under a
    /// name ("Main", "A0", "M0"...); the derived class's properties decode it on every read.
    /// </summary>
    [Serializable]
    public abstract class FormattedData : INotifyPropertyChanged
    {
        protected Dictionary<string, byte[]> _rawData;

        /// <summary>
        /// Allocates one zeroed table per name, of the length given for it.
        /// </summary>
        protected FormattedData(Dictionary<string, int> rawDataConfigs)
        {
            _rawData = new Dictionary<string, byte[]>(rawDataConfigs.Count);
            foreach (var config in rawDataConfigs)
            {
                _rawData.Add(config.Key, new byte[config.Value]);
            }
        }

        /// <summary>
        /// Gets the named table itself (not a copy), or replaces it; a replacement tells listeners
        /// that every property may have changed.
        /// </summary>
        public byte[] this[string name]
        {
            get { return _rawData[name]; }
            set
            {
                _rawData[name] = value;
                OnPropertyChanged(string.Empty);
            }
        }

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
