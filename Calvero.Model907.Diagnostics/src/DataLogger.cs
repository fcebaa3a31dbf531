/*
 * Holds data-logging state for a pair of SFP modules and exposes it for binding: all setters
 * except SfpCon, SfpRem and the two empty ones raise PropertyChanged so bound views refresh. There
 * are two separate on/off flags. The relay commands toggle StartDataLog, while StartDataLogCommand
 * and StopDataLogCommand toggle StartDataLogFlag, which is the only flag DataLog checks. The two
 * loss properties compute optical loss from the console and remote SFP readings on every read, so
 * SfpCon and SfpRem must be assigned before either is read.
 */
using System;
using System.ComponentModel;
using MvvmFoundation.Wpf;

namespace Calvero.Model907.Diagnostics.Models
{
    [Serializable()]
    [DefaultProperty("UplinkLossPwr")]
    public class DataLogger : INotifyPropertyChanged 
    {
        private Sfp _sfpCon;
        private Sfp _sfpRem;

        private string _fileNameAndLocation;
        private string _fileHeader;
        private string _fileData;

        private int _fileDataNum;

        private bool _startDataLogFlag;
        private bool _startDataLog;
        private string _dataLogStatus = "";

        private string _dataLogFileNameLocation;

        private RelayCommand _startDataLogButtonCommand;
        private RelayCommand _stopDataLogButtonCommand;

        /// <summary>
        /// Stores the three strings as given; DataLogFileNameLocation and both SFP references stay
        /// null until set through their properties.
        /// </summary>
        public DataLogger(string fileNameAndLocation, string fileHeader, string fileData)
        {
            _fileNameAndLocation = fileNameAndLocation;
            _fileHeader = fileHeader;
            _fileData = fileData;
        }


        #region "Properties"

        public string FileData
        {
            get { return _fileData; }
            set
            {
                _fileData = value;
                OnPropertyChanged("FileData");
            }
        }

        public int FileDataNum
        {
            get { return _fileDataNum; }
            // Also rewrites FileData with the number's text, so setting 42 makes FileData "42" and
            // raises FileData's notification before FileDataNum's.
            set
            {
                _fileDataNum = value;
                FileData = _fileDataNum.ToString();
                OnPropertyChanged("FileDataNum");
            }
        }

        public bool StartDataLogFlag
        {
            get
            {
                return _startDataLogFlag;
            }
            set
            {
                _startDataLogFlag = value;
                OnPropertyChanged("StartDataLogFlag");
            }
        }

        public bool StartDataLog
        {
            get
            {
                return _startDataLog;
            }
            set
            {
                _startDataLog = value;
                OnPropertyChanged("StartDataLog");
            }
        }

        public string DataLogStatus
        {
            get
            {
                return _dataLogStatus;
            }
            set
            {
                _dataLogStatus = value;
                OnPropertyChanged("DataLogStatus");
            }
        }

        public string DataLogFileNameLocation
        {
            get { return _dataLogFileNameLocation; }
            set
            {
                _dataLogFileNameLocation = value;
                OnPropertyChanged("DataLogFileNameLocation");
            }
        }

        /// <summary>
        /// Unlike most setters here, this one raises no PropertyChanged; both loss getters
        /// dereference it, so reading them while it is null throws NullReferenceException.
        /// </summary>
        public Sfp SfpCon
        {
            get { return _sfpCon; }
            set { _sfpCon = value; }
        }

        public Sfp SfpRem
        {
            get { return _sfpRem; }
            set { _sfpRem = value; }
        }

        [Category("A/D Values")]
        [Description("Downlink Optical Power Loss between Console Tx and Remote Rx (dB)")]
        [DisplayName("Downlink Loss (dB)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag DownlinkLossPwr
        {
            get
            {
                // A new tag is built on every read from the current SFP values, so nothing is
                // cached. For example, console TxPwr measured -2 and remote RxPwr measured -7 give
                // Measured = -2 - (-7) = 5 dB.
                return new AnalogTag("Downlink C-R Loss", "dB")
                {
                    HighAlarm = SfpCon.TxPwr.HighAlarm - SfpRem.RxPwr.LowAlarm,
                    HighWarning = SfpCon.TxPwr.HighWarning - SfpRem.RxPwr.LowWarning,
                    Measured = SfpCon.TxPwr.Measured - SfpRem.RxPwr.Measured,
                    LowWarning = SfpCon.TxPwr.HighAlarm - SfpRem.RxPwr.HighWarning,
                    LowAlarm = SfpCon.TxPwr.HighAlarm - SfpRem.RxPwr.HighAlarm
                };
            }
            // The empty private setter discards any value; the tag is only ever computed by the
            // getter.
            private set { }
        }

        [Category("A/D Values")]
        [Description("Uplink Optical Power Loss between Console Tx and Remote Rx (dB)")]
        [DisplayName("Uplink Loss (dB)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag UplinkLossPwr
        {
            get
            {
                // Mirrors DownlinkLossPwr with the roles swapped: remote transmit power minus
                // console receive power.
                return new AnalogTag("Uplink R-C Loss", "dB")
                {
                    HighAlarm = SfpRem.TxPwr.HighAlarm - SfpCon.RxPwr.LowAlarm,
                    HighWarning = SfpRem.TxPwr.HighWarning - SfpCon.RxPwr.LowWarning,
                    Measured = SfpRem.TxPwr.Measured - SfpCon.RxPwr.Measured,
                    LowWarning = SfpRem.TxPwr.HighAlarm - SfpCon.RxPwr.HighWarning,
                    LowAlarm = SfpRem.TxPwr.HighAlarm - SfpCon.RxPwr.HighAlarm
                };
            }
            private set { }
        }

        public RelayCommand StartDataLogButtonCommand
        {
            get
            {
                // Created once on first access and then reused, so every binding shares one
                // command instance.
                if (_startDataLogButtonCommand == null)
                {
                    _startDataLogButtonCommand = new RelayCommand(() =>
                    {
                        // Sets StartDataLog only; StartDataLogFlag, which DataLog checks, is left
                        // as it was.
                        StartDataLog = true;
                    });
                }
                return _startDataLogButtonCommand;
            }
        }

        public RelayCommand StopDataLogButtonCommand
        {
            get
            {
                if (_stopDataLogButtonCommand == null)
                {
                    _stopDataLogButtonCommand = new RelayCommand(() =>
                    {
                        StartDataLog = false;
                    });
                }
                return _stopDataLogButtonCommand;
            }
        }

        #endregion "Properties"

        #region "commands"

        public void StartDataLogCommand()
        {
            StartDataLogFlag = true;
            // The status becomes the flag's text, "True" here and "False" in StopDataLogCommand.
            DataLogStatus = StartDataLogFlag.ToString();
        }

        public void StopDataLogCommand()
        {
            StartDataLogFlag = false;
            DataLogStatus = StartDataLogFlag.ToString();
        }

        /// <summary>
        /// Writes a console line only while StartDataLogFlag is set, and returns true in both
        /// cases.
        /// </summary>
        public bool DataLog()
        {
            if (StartDataLogFlag)
            {
                Console.WriteLine("DataLog");
            }

            return true;
        }

        #endregion "commands"

        #region "implement INotifyPropertyChanged Interface"

        /// <summary>
        /// Excludes the event's backing field from serialization of this [Serializable] class, so
        /// subscribers are not serialized with the data.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The setters pass the property's name as a string, which must match the property exactly
        /// for bindings to update.
        /// </summary>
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
