/*
 * Tallies Modbus command outcomes for one run: counts of commands sent, succeeded and failed, a
 * list of exception codes capped at MaxExceptionCodesCount, and a stopwatch for elapsed run time.
 * ModbusController increments the counters, adds codes, starts and stops RunTimer, and calls Reset
 * when a refresh starts. GetStatSummary turns these into a tab-separated text report. Every change
 * raises PropertyChanged with an empty name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Text;
using System.ComponentModel;
using System.Reflection;
using System.Collections.ObjectModel;

namespace Calvero.Communications.Modbus
{
    public class ModbusStatKeeper : INotifyPropertyChanged
    {
        #region CONSTANTS

        private const int DefaultMaxExceptionCodesCount = 100000;

        #endregion

        #region FIELDS

        private ulong _numCommandsSent;
        private ulong _numCommandsSuccessful;
        private ulong _numCommandsFailed;
        private List<int> _exceptionCodes = new List<int>();
        private Dictionary<int, string> _exceptionCodeNames;
        private Stopwatch _runTimer = new Stopwatch();

        #endregion

        #region CONSTRUCTORS

        public ModbusStatKeeper() : this(DefaultMaxExceptionCodesCount) { }
        public ModbusStatKeeper(int maxExceptionCodesCount) { MaxExceptionCodesCount = maxExceptionCodesCount; }

        #endregion

        #region PROPERTIES

        public ulong NumCommandsSent
        {
            get { return _numCommandsSent; }
            set { if (_numCommandsSent != value) { _numCommandsSent = value; OnPropertyChanged("NumCommandsSent"); } }
        }

        public ulong NumCommandsSuccessful
        {
            get { return _numCommandsSuccessful; }
            set { if (_numCommandsSuccessful != value) { _numCommandsSuccessful = value; OnPropertyChanged("NumCommandsSuccessful"); } }
        }

        public ulong NumCommandsFailed
        {
            get { return _numCommandsFailed; }
            set { if (_numCommandsFailed != value) { _numCommandsFailed = value; OnPropertyChanged("NumCommandsFailed"); } }
        }

        public int MaxExceptionCodesCount { get; set; }

        /// <summary>
        /// Returns a read-only wrapper over the live list, so it reflects later additions and
        /// clears.
        /// </summary>
        public ReadOnlyCollection<int> ExceptionCodes { get { return _exceptionCodes.AsReadOnly(); } }

        /// <summary>
        /// Built once by reflection: each public field of ModbusTcpClient.ExceptionCodes gives an
        /// entry keyed by its static value cast to int and named by the field name.
        /// </summary>
        public Dictionary<int, string> ExceptionCodeNames
        {
            get
            {
                if (_exceptionCodeNames == null)
                {
                    var codeList = typeof(ModbusTcpClient.ExceptionCodes).GetFields();
                    _exceptionCodeNames = codeList.ToDictionary(f => (int)f.GetValue(null), f => f.Name);
                }
                return _exceptionCodeNames;
            }
        }

        public Stopwatch RunTimer { get { return _runTimer; } }

        public string StatSummary { get { return GetStatSummary(); } }

        #endregion

        #region METHODS

        /// <summary>
        /// The counters are zeroed through their setters and the code list and RunTimer are
        /// cleared. One more notification is then raised for listeners.
        /// </summary>
        public void Reset()
        {
            NumCommandsSent = 0;
            NumCommandsSuccessful = 0;
            NumCommandsFailed = 0;
            _exceptionCodes.Clear();
            RunTimer.Reset();

            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Once MaxExceptionCodesCount codes are held, further codes are dropped and false is
        /// returned, while the controller still counts them as failed commands.
        /// </summary>
        public bool AddExceptionCode(int code)
        {
            if (_exceptionCodes.Count < MaxExceptionCodesCount)
            {
                _exceptionCodes.Add(code);
                OnPropertyChanged("ExceptionCodes");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Success and failure percentages are taken of NumCommandsSent and rounded to two places:
        /// 8 sent with 6 succeeded gives 75. Exception codes are grouped, most frequent first, each
        /// shown as four hex digits (11 prints as 000B) with its count and its share of the
        /// recorded codes. Elapsed shows milliseconds divided by 10, so 340 ms prints as 34.
        /// </summary>
        public string GetStatSummary()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("Commands Sent:\t\t{0}\n", _numCommandsSent);
            sb.AppendFormat("Commands Succeeded:\t{0}\t[{1}%]\n", _numCommandsSuccessful, Math.Round((_numCommandsSuccessful / (double)_numCommandsSent) * 100, 2));
            sb.AppendFormat("Commands Failed:\t{0}\t[{1}%]\n", _numCommandsFailed, Math.Round((_numCommandsFailed / (double)_numCommandsSent) * 100, 2));
            sb.AppendLine();
            if (_exceptionCodes.Count > 0)
            {
                sb.AppendLine("Exception Codes:");
                sb.AppendLine();
                sb.AppendLine("Code\tCount\tFraction\tDescription");
                sb.AppendLine("----\t-----\t--------\t-----------");
                _exceptionCodes.GroupBy(code => code).OrderByDescending(group => group.Count()).ToList().ForEach(group => sb.AppendFormat(group.Key.ToString("X4") + "\t{0}\t{1}%\t\t{2}\n",
                    _exceptionCodes.Where(code => code == group.Key).Count(),
                    Math.Round(((_exceptionCodes.Where(code => code == group.Key).Count()) / (double)_exceptionCodes.Count) * 100, 2),
                    ExceptionCodeNames.ContainsKey(group.Key) ? ExceptionCodeNames[group.Key] : "Unknown\n"));
                sb.AppendLine();
            }
            sb.AppendLine();
            TimeSpan ts = _runTimer.Elapsed;
            sb.AppendFormat("Elapsed: {0:00}:{1:00}:{2:00}:{3:00}.{4:00} (days:hrs:min:sec.ms)", ts.Days, ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds / 10);

            return sb.ToString();
        }

        #endregion

        #region PROPERTYCHANGEDEVENTHANDLERS

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Ignores propertyName and always raises with an empty name, which under
        /// INotifyPropertyChanged tells listeners that all properties may have changed.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
            }
        }

        #endregion
    }
}
