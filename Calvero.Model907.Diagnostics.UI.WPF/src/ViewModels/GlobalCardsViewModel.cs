/*
 * Backs a WPF diagnostics panel for a Model907 unit. Each time the model raises
 * AllDataRefreshComplete, MainRefresh sets RefreshTrigger so bindings re-read the card name, SFP
 * budget and logger. It then rebuilds the SFP pair from master cards 0 and 1, hands that pair to
 * the shared DataLogger and calls DataLog. DataLog checks that master card 0 carries an
 * FPGA_907E2. While logging is started and the chosen folder exists, it appends one CSV row that
 * Pre_DataLog_Fpga builds for both link sides. The start, stop and folder commands only change the
 * logger's state and the selected path; rows are written on later refreshes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Calvero.Model907.Diagnostics.Models;
using Calvero.Model907.Diagnostics.UI.WPF.Common.Properties;
using MvvmFoundation.Wpf;

namespace Calvero.Model907.Diagnostics.UI.WPF.Common.ViewModels
{
    public class GlobalCardsViewModel : ObservableObject
    {
        /// <summary>
        /// Its DiagMasterCards list is read by index throughout: index 0 serves as the console card
        /// and index 1 as the remote card, so the remote reads need at least two entries.
        /// </summary>
        private Model907 _diagnosticCard;

        public GlobalCardsViewModel(Model907 diagnosticCard)
        {
            _diagnosticCard = diagnosticCard;
            // Every completed data refresh of the model drives one MainRefresh; its boolean result
            // is ignored.
            _diagnosticCard.AllDataRefreshComplete += (o, s) =>
            {
                MainRefresh();
            };
        }

        private int counter = 0;

        /// <summary>
        /// Column-name prefixes that Pre_DataLog_Fpga picks, so console and remote headers in the
        /// same CSV line stay distinct, e.g. C_FPGA Link Ready and R_FPGA Link Ready.
        /// </summary>
        private const string PrefixCon = "C_";
        private const string PrefixRem = "R_";

        #region Properties

        private string _refreshTrigger;

        public string RefreshTrigger
        {
            get { return _refreshTrigger; }
            // Any assignment, even of the same value, raises change notices for the three computed
            // properties below, which have no notifying setters of their own.
            set
            {
                _refreshTrigger = value;
                RaisePropertyChanged("RefreshTrigger");
                RaisePropertyChanged("SfpOpticalBudgetMb");
                RaisePropertyChanged("DataLoggerMb");
                RaisePropertyChanged("CardNameMb");
            }
        }

        public string CardNameMb
        {
            get
            {
                // Reads the description live from master card 0; the empty setter turns writes
                // from a binding into a no-op.
                return _diagnosticCard.DiagMasterCards[0].DetectedCardDescription;
            }
            set { }
        }

        private SfpsMsa _sfpsMb;

        /// <summary>
        /// Returns the cached pair without creating it, so it reads null until SfpsMb is read or
        /// MainRefresh runs.
        /// </summary>
        public SfpsMsa SfpOpticalBudgetMb
        {
            get
            {
                return _sfpsMb;
            }
        }

        public Sfp Sfp_MbCon
        {
            get
            {
                return _diagnosticCard.DiagMasterCards[0].Sfp;
            }
        }

        public Sfp Sfp_MbRem
        {
            get
            {
                return _diagnosticCard.DiagMasterCards[1].Sfp;
            }
        }

        /// <summary>
        /// Builds the console/remote SFP pair on first read; MainRefresh replaces it on every
        /// refresh, and assignments are ignored.
        /// </summary>
        public SfpsMsa SfpsMb
        {
            get
            {
                if (_sfpsMb == null)
                {
                    _sfpsMb = new SfpsMsa(Sfp_MbCon, Sfp_MbRem);
                }
                return _sfpsMb;
            }
            set { }
        }

        /// <summary>
        /// Starts empty. Directory.Exists of an empty string is false, so DataLog writes no rows
        /// until a folder has been chosen.
        /// </summary>
        private string _logSelectedPath = "";

        public string LogSelectedPath
        {
            get
            {
                return _logSelectedPath;
            }
            set
            {
                _logSelectedPath = value;
                RaisePropertyChanged("LogSelectedPath");
            }
        }

        private DataLogger _dataLoggerMain;

        /// <summary>
        /// Exposes the same field as DataLoggerMain but never creates the logger, so it reads null
        /// until something else has built one.
        /// </summary>
        public DataLogger DataLoggerMb
        {
            get
            {
                return _dataLoggerMain;
            }
        }

        /// <summary>
        /// Creates a logger with empty strings on first read. Because MainRefresh reads this
        /// property before calling DataLog, the null check in DataLog finds the logger already
        /// built.
        /// </summary>
        public DataLogger DataLoggerMain
        {
            get
            {
                if (_dataLoggerMain == null)
                {
                    _dataLoggerMain = new DataLogger("", "", "");
                }
                return _dataLoggerMain;
            }
            set { }
        }

        private string _dataLogStatus = "";

        public string DataLogStatus
        {
            get { return _dataLogStatus; }
            set
            {
                _dataLogStatus = value;
                RaisePropertyChanged("DataLogStatus");
            }
        }

        private Boolean _initDataLoggerMainFlag = false;

        public Boolean InitDataLoggerMainFlag
        {
            get { return _initDataLoggerMainFlag; }
            set
            {
                _initDataLoggerMainFlag = value;
                RaisePropertyChanged("InitDataLoggerMainFlag");
            }
        }

        private Boolean _isStartDataLogButtonVisible = true;

        public Boolean IsStartDataLogButtonVisible
        {
            get { return _isStartDataLogButtonVisible; }
            set
            {
                _isStartDataLogButtonVisible = value;
                RaisePropertyChanged("IsStartDataLogButtonVisible");
            }
        }

        public string StartDataLogButtonText
        {
            get
            {
                return Resources.StartDataLogButtonText;
            }
        }

        #endregion Properties

        #region Commands

        #region StartDataLogButton

        private RelayCommand _startDataLogButtonCommand;

        public RelayCommand StartDataLogButtonCommand
        {
            get
            {
                // Built once on first read and reused. It hides the start button, sets
                // StartDataLog and calls the logger's own start; the CSV file is first written by
                // AppendDataLogRow on a later refresh.
                _startDataLogButtonCommand = _startDataLogButtonCommand ??
                    new RelayCommand(() =>
                        {
                            IsStartDataLogButtonVisible = false;
                            DataLoggerMain.StartDataLog = true;
                            DataLoggerMain.StartDataLogCommand();
                        });
                return _startDataLogButtonCommand;
            }

        }

        #endregion StartDataLogButton

        #region StopDataLogButton

        private RelayCommand _stopDataLogButtonCommand;

        public RelayCommand StopDataLogButtonCommand
        {
            get
            {
                // Mirrors the start command. If the logger's StartDataLogFlag then reads false,
                // the next DataLog clears DataLogFileNameLocation, so a later start writes a fresh
                // file.
                _stopDataLogButtonCommand = _stopDataLogButtonCommand ??
                    new RelayCommand(() =>
                        {
                            IsStartDataLogButtonVisible = true;
                            DataLoggerMain.StartDataLog = false;
                            DataLoggerMain.StopDataLogCommand();
                        });
                return _stopDataLogButtonCommand;
            }

        }

        #endregion StopDataLogButton

        #region SelectLogLocButton

        private RelayCommand _selectLogLocButtonCommand;

        public RelayCommand SelectLogLocButtonCommand
        {
            get
            {
                _selectLogLocButtonCommand = _selectLogLocButtonCommand ??
                    new RelayCommand(() =>
                        {
                            SelectLogLocation();
                        });
                return _selectLogLocButtonCommand;
            }

        }

        #endregion SelectLogLocButton

        #endregion Commands

        private void InitDataLoggerMain()
        {
            _dataLoggerMain = new DataLogger("FileName+Location", "FileHeader", "FileData");
        }

        /// <summary>
        /// Returns true whatever DataLog reports. The SFP pair is rebuilt and copied into the
        /// logger before DataLog runs, so any row it writes sees this refresh's SfpCon and SfpRem.
        /// </summary>
        public Boolean MainRefresh()
        {
            String inputData = "";
            // Assigning an empty string is enough to raise the dependent notices in the RefreshTrigger
            // setter.
            RefreshTrigger = inputData;
            _sfpsMb = new SfpsMsa(Sfp_MbCon, Sfp_MbRem);
            DataLoggerMain.SfpCon = _sfpsMb.SfpCon;
            DataLoggerMain.SfpRem = _sfpsMb.SfpRem;

            DataLog();
            return true;
        }

        public Boolean DataLog()
        {
            try
            {
                // The logger is built once, unless a start or stop already built it; the flag stops
                // later refreshes from replacing it and losing its state.
                if (!InitDataLoggerMainFlag){
                    if (_dataLoggerMain == null)
                        InitDataLoggerMain();
                    InitDataLoggerMainFlag = true;
                }

                // Copies the logger's status on every call, before the FPGA checks, so the status
                // still updates when no row is written.
                DataLogStatus = _dataLoggerMain.DataLogStatus;

                var masterCard = _diagnosticCard.DiagMasterCards[0];

                // Only an FPGA_907E2 on master card 0 is logged. Any other case returns false and
                // also skips the file-location reset at the end.
                if (!masterCard.FpgaDetected)
                    return false;

                if (masterCard.Fpga.Id != FpgaId.FPGA_907E2) 
                    return false;

                var fpga907E2 = (Fpga907E2)masterCard.Fpga;

                // Stores the 12 V reading as text in FileData and echoes it to the console
                // together with FileDataNum.
                _dataLoggerMain.FileData = fpga907E2.Voltage12V.Measured.ToString();
                System.Console.WriteLine(_dataLoggerMain.FileDataNum + "...." + _dataLoggerMain.FileData);

                if (Directory.Exists(LogSelectedPath))
                {
                    System.Console.WriteLine(LogSelectedPath);
                    // Console-side FPGAs are read by property name through reflection. A type
                    // without LinkReady or Id throws, and the catch below turns that into false
                    // before any row is written.
                    foreach (var card in DetectedConsoleFpgas)
                    {
                        var inputData = GetPropValue(card, "LinkReady");
                        var inputData1 = GetPropValue(card, "Id");

                        System.Console.WriteLine(inputData);
                        System.Console.WriteLine(inputData1);
                    }

                    if (_dataLoggerMain.StartDataLogFlag)
                        AppendDataLogRow();
                }
                else
                {
                    System.Console.WriteLine("No path selected");
                }

                // A stop ends the log file; the next start begins a new one.
                if (!_dataLoggerMain.StartDataLogFlag)
                    _dataLoggerMain.DataLogFileNameLocation = null;

            }
            catch (Exception)
            {
                // Any failure, including file I/O inside AppendDataLogRow, is swallowed and
                // reported only as false.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Appends one row, the console then the remote values of Pre_DataLog_Fpga, to the log file
        /// in the chosen folder; the first row of a file is preceded by the matching header.
        /// </summary>
        private void AppendDataLogRow()
        {
            // Both sides are built first so the header line and the value line each join console
            // then remote columns, giving 20 columns when both succeed.
            var console = Pre_DataLog_Fpga(LinkSide.Console);
            var remote = Pre_DataLog_Fpga(LinkSide.Remote);
            // A null location, as left by DataLog after a stop, marks the start of a run: one
            // timestamped path is made here and kept for the following rows.
            if (_dataLoggerMain.DataLogFileNameLocation == null)
            {
                _dataLoggerMain.DataLogFileNameLocation = CreateNewFolderAndFilePath(LogSelectedPath, CreateBaseLogFileName());
                File.AppendAllText(_dataLoggerMain.DataLogFileNameLocation, console[0] + "," + remote[0] + Environment.NewLine);
            }
            File.AppendAllText(_dataLoggerMain.DataLogFileNameLocation, console[1] + "," + remote[1] + Environment.NewLine);
        }

        public static object GetPropValue(object src, string propName)
        {
            // GetProperty finds only public properties; an unknown name gives null, and the
            // chained GetValue then throws NullReferenceException.
            return src.GetType().GetProperty(propName).GetValue(src, null);
        }

        private List<IFpga> _detectedConsoleFpgas;
        public List<IFpga> DetectedConsoleFpgas
        {
            get
            {
                // Filled on first read from console-side master cards that have a detected FPGA,
                // then kept; later refreshes reuse this list.
                if (_detectedConsoleFpgas == null)
                {
                    _detectedConsoleFpgas = new List<IFpga>();
                    var fpgas = new List<IFpga>();
                    _diagnosticCard.DiagMasterCards.Where(c => c.LinkSide == LinkSide.Console && c.FpgaDetected).ToList().ForEach(c =>
                    {
                        fpgas.Add(c.Fpga);
                    });
                    _detectedConsoleFpgas = fpgas;
                }
                return _detectedConsoleFpgas;
            }
        }
   
        public List<string> Pre_DataLog_Fpga(LinkSide linkSide)
        {
            // Two slots, header then values. If the cast fails both stay empty; a later failure,
            // such as a missing PhyStatus entry, leaves the header set but the values empty.
            List<string> outputList = new List<string>() {"",""};
            String separator = ",";
            string prefix = linkSide == LinkSide.Console ? PrefixCon : PrefixRem;
            var card = _diagnosticCard.DiagMasterCards[0];
            // Console, and any other side value, read card 0 and Remote reads card 1; the prefix
            // above follows the same split.
            switch (linkSide)
            {
                case LinkSide.Console:
                    card = _diagnosticCard.DiagMasterCards[0];
                    break;
                case LinkSide.Remote:
                    card = _diagnosticCard.DiagMasterCards[1];
                    break;
                default:
                    card = _diagnosticCard.DiagMasterCards[0];
                    break;
            }

            if (card != null)
            {
                try
                {
                    // The cast throws for any FPGA that is not an Fpga907E2, and the catch below
                    // only logs that to the console.
                    var fpga907E2 = (Fpga907E2)card.Fpga;
                    outputList[0] = prefix + "FPGA Link Ready" + separator + prefix + "FPGA Link Fault" + separator + prefix + "FPGA Link Loss Counter" + separator + prefix + "FPGA Voltage 3.3 (V)" + separator +
                    prefix + "FPGA Ethernet LinkUpCopper" + separator + prefix + "FPGA Ethernet LinkSpeed" + separator + prefix + "FPGA Video 1 (In)" + separator + prefix + "FPGA Video 1 (Out)" + separator
                    + prefix + "FPGA Video 2 (In)" + separator + prefix + "FPGA Video 2 (Out)";

                    // Values follow the same ten-column order as the header, so each value lines
                    // up with its column name.
                    outputList[1] = fpga907E2.LinkReady.ToString() + separator + fpga907E2.LinkFault.ToString() + separator + fpga907E2.LinkLossCounter.ToString() + separator +
                    fpga907E2.Voltage33.Measured.ToString() + separator + fpga907E2.PhyStatus[0].LinkUpCopper.ToString() + separator +
                    fpga907E2.PhyStatus[0].LinkSpeed.ToString() + separator + fpga907E2.VideoChannels[0].VideoInputActive.ToString() + separator +
                    fpga907E2.VideoChannels[0].VideoOutputActive.ToString() + separator + fpga907E2.VideoChannels[1].VideoInputActive.ToString() + separator +
                    fpga907E2.VideoChannels[1].VideoOutputActive.ToString();

                    return outputList;
                }
                catch (Exception exception)
                {
                    Console.WriteLine("An error occurred: \n" + Environment.NewLine + exception.ToString());
                }
            }

            return outputList;
        }

       
        #region Function: SelectLogLocation

        public void SelectLogLocation()
        {
            var folderBrowserDialog = new FolderBrowserDialog();
            // The dialog opens at the working directory. Only OK changes LogSelectedPath, so
            // cancelling keeps the previous folder.
            folderBrowserDialog.SelectedPath = Directory.GetCurrentDirectory();
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.LogSelectedPath = folderBrowserDialog.SelectedPath;
            }
        }

        #endregion Function: SelectLogLocation

        #region Function: CreateBaseLogFileName

        public string CreateBaseLogFileName()
        {
            // ToShortDateString and ToLongTimeString follow the current culture. Slashes,
            // backslashes, colons and spaces become underscores so the text is legal in a file
            // name, e.g. 10:05:07 becomes 10_05_07.
            var dateStr = DateTime.Now.ToShortDateString().Replace("/", "_").Replace("\\", "_") + "_" +
            DateTime.Now.ToLongTimeString().Replace(":", "_").Replace(" ", "_");

            // The unit's configured IP address goes first and a .csv extension goes last.
            return _diagnosticCard.DiagCardOnboardData.NetworkConfig.IP.ToString() + "_" + dateStr + ".csv";
        }

        #endregion Function: CreateBaseLogFileName

        #region Function: CreateNewFolderAndFilePath

        public string CreateNewFolderAndFilePath(string folderName, string fileName)
        {
            string startFolderName = Directory.GetCurrentDirectory();

            // Path.Combine returns folderName itself when it is rooted, as a path from the folder
            // dialog is, so the working directory only prefixes relative names. CreateDirectory
            // does nothing when the folder already exists.
            string pathString = System.IO.Path.Combine(startFolderName, folderName);
            System.IO.Directory.CreateDirectory(pathString);

            return Path.Combine(pathString, fileName);
        }

        #endregion Function: CreateNewFolderAndFilePath
    }
}
