/*
 * Builds the frequency manager and scanner panel that sits inside the SDR# host, using a SQLite
 * station database and the host's spectrum analyzer. The constructor subscribes to the host's
 * property changes, sets up the one-shot timers and registers the panel in the shared static
 * state. The Load handler needs the parent form, so it runs later: it reads settings through
 * GetConfigValues, then builds the scan table schema, opens the database, loads stations and only
 * then attaches to the spectrum analyzer's custom paint. Fields marked volatile are written from
 * background threads, while the rest are meant for the UI thread. A failure in either path is
 * logged, shown in a message box, and disables both group boxes.
 */
using PelvaZa.Common;
using SDRSharp.PanView;
using SDRSharp.Radio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Timers;
using System.Windows.Forms;
using ISharpControl = SDRSharp.Common.ISharpControl;
using Timer = System.Timers.Timer;

namespace PelvaZa.FreqMgr
{
    [DesignTimeVisible(true), Category("PelvaZa"), Description("FreqMgr Plugin")]
    public sealed partial class FreqMgrCollapsiblePanel : UserControl
    {
        #region ======= CLASS-LEVEL VARIABLES ============
        #region Thread-Safe variables
        // these declarations are marked 'volatile' because they can be updated by background threads

        private volatile bool _scanBusyScanning;
        private volatile bool _scanCanScan;
        private volatile bool _scanFreqIsBusy;
        private volatile bool _scanSkipFreq;
        /// <summary>
        /// Reads and writes of a float are atomic, which is why it may be volatile; volatile gives
        /// visibility across threads only, so a check of one flag followed by a set of another is
        /// not atomic as a pair.
        /// </summary>
        private volatile float _scanTargetSigStrength;
        #endregion

        #region Var s
        /// <summary>
        /// A non-generic Queue: items come back as object and need a cast, and the queue does no
        /// locking of its own.
        /// </summary>
        private readonly Queue _logFreqs = new Queue();

        /// <summary>
        /// Given cancellation support and its DoWork and RunWorkerCompleted handlers in the Load
        /// handler, not in the constructor.
        /// </summary>
        private readonly BackgroundWorker _queueMgr = new BackgroundWorker();
        /// <summary>
        /// A two-second one-shot timer set up in the constructor; it has no SynchronizingObject, so
        /// Elapsed fires on a thread-pool thread and must not touch controls directly.
        /// </summary>
        private readonly Timer _queueTimer = new Timer();
        /// <summary>
        /// Holds no columns until the Load handler adds its sixteen typed columns.
        /// </summary>
        private readonly DataTable _scanFreqTable = new DataTable();
        /// <summary>
        /// Alpha 0 makes anything drawn with this brush invisible.
        /// </summary>
        private readonly SolidBrush _transparentBrush = new SolidBrush(Color.FromArgb(0, Color.Transparent));
        private readonly ToolTip _appInfo = new ToolTip(); // tool tip object for help text
        private readonly ToolTip _copyResult = new ToolTip(); // tool tip object for Copy button result
        private readonly ToolTip _presetInfo = new ToolTip(); // tool tip object for presets
        /// <summary>
        /// Six slots filled with dash arrays in the Load handler; GetConfigValues checks the stored
        /// pattern index against this Length, which is already 6 before the slots are filled.
        /// </summary>
        private readonly float[][] _dashPatterns = new float[6][];
        /// <summary>
        /// Ten preset slots. A slot stays null when its stored setting has "0" as the frequency
        /// part.
        /// </summary>
        private readonly string[] _presetFreqs = new string[10];
        /// <summary>
        /// Parallel to _presetFreqs: index x holds the description of preset x + 1.
        /// </summary>
        private readonly string[] _presetDescriptions = new string[10];

        /// <summary>
        /// Used as a lock target only; it carries no data.
        /// </summary>
        private readonly object
            _freqShowLocker = new object();

        private List<SpectrumFrequency> _displayFrequencies = new List<SpectrumFrequency>();

        /// <summary>
        /// Replaced as a whole list, not only mutated, since it is not readonly.
        /// </summary>
        private List<float>
            _usedSpectrumFreqDataPoints = new List<float>(); // Used to track frequencies when plotting freq data on the Spectrum Display

        /// <summary>
        /// GenericTypographic leaves out the extra padding of the default format, so measured text
        /// fits tightly.
        /// </summary>
        private readonly StringFormat _spectrumFreqDataTextFormat =
            new StringFormat(StringFormat.GenericTypographic) { Alignment = StringAlignment.Near };

        /// <summary>
        /// Starts at alpha 100 but is replaced in GetConfigValues by a brush from the stored ARGB
        /// setting, whose default is fully opaque.
        /// </summary>
        private SolidBrush _spectrumFreqInfoLineBrush = new SolidBrush(Color.FromArgb(100, Color.GreenYellow));
        private SolidBrush _spectrumFreqInfoTextBrush = new SolidBrush(Color.FromArgb(100, Color.GreenYellow));
        private readonly Font _spectrumFreqDataFont = new Font(FontFamily.GenericSansSerif, 8.0F);
        /// <summary>
        /// Overwritten in GetConfigValues, where the setting's default is 3, not 1.
        /// </summary>
        private int _spectrumFreqInfoVertPadding = 1;

        private readonly Stopwatch _benchmarkStopwatch = new Stopwatch(); // for timing comparisons
        private readonly Stopwatch _scanNotBusyTimer = new Stopwatch(); // for watchdog safety-measure system
        private readonly Stopwatch _scanWatchdog = new Stopwatch(); // for watchdog safety-measure system
        private readonly Stopwatch _scanCutoff = new Stopwatch(); // for cutoff squelch system
        /// <summary>
        /// A fixed 70 by 15 box used when measuring strings drawn on the spectrum analyzer.
        /// </summary>
        private Size ctrlSize = new Size(70, 15); //used to pass to measure string size on the spectrum analyzer
        /// <summary>
        /// A ten-second one-shot timer whose Elapsed handler runs on the panel's thread.
        /// </summary>
        private readonly Timer _scanBenchmarkTimer = new Timer();
        #endregion

        private DataTable _stationTable = new DataTable(); // used to hold station data
        private string _currCallsign = string.Empty;

        private string
            _currDate = string.Empty;

        private string _currDescription = string.Empty;
        private string _currNotes = string.Empty;

        private string
            _currProtocol =
                string.Empty;

        private string _currService = string.Empty;
        /// <summary>
        /// True from construction until the end of a successful Load handler; if Load throws, it
        /// stays true.
        /// </summary>
        private bool _inLoadEvent = true;
        private bool _freqShowSignalDesc = true;
        private bool _freqShowMinSigStrBar = true;
        private int _scanFreqPtr = -1;
        #endregion ======= CLASS-LEVEL VARIABLES ============

        #region ======= CLASS-LEVEL DECLARATIONS ============

        #region System form variables

        private Browse _browseForm;
        internal Edit _editForm;
        private Preferences _prefs;
        private DataSet _dataSet;
        private FontStyle _descriptionFontWeight;
        private Form _parentForm;
        private Groups _groupForm;
        private Icon _parentFormIcon;
        private Pen _sigStrengthBarPen;
        private Protocols _protocolForm;
        private ScannerStateChangedEventArgs _scannerStateChangedEventArgs;
        private Services _serviceForm;

        private SolidBrush _descriptionBrush;

        #endregion

        private SpectrumAnalyzer _spectrum;
        private CustomPaintEventArgs _panPaint;
        private string _savedGroupName;
        private string _freqUnidFoundMessage;
        private string _freqUnidText;
        private string[] _filterTypes; // from the filterTypeComboBox in the main radio window.
        private string _freqCurrentDatabase; // the name of the frequency database.
        private string _freqFreqDescColor;
        private bool _freqFreqDescFontIsBold;
        private bool _formClosing;
        private bool _freqMonitorClipboard;
        private bool _preventFreqChangeRecursion;
        private bool _scanLogNewFreqs;
        private bool _freqUpdateRadioFromDb;
        private bool _isGoodOs;
        /// <summary>
        /// Decimal forms of the Win32 message ids WM_CLIPBOARDUPDATE, WM_KEYDOWN and WM_SYSKEYDOWN.
        /// </summary>
        private const int WmClipboardupdate = 797;
        private const int WmKeydown = 256;
        private const int WmSyskeydown = 260;
        private float _targetDb;
        private float _freqMinSigStrBarThickness;
        private int _freqMinSigStrBarPattern;
        private long _hiFreq;
        private long _lowFreq;
        private long _stepSize;
        private StringFormat _format;
        /// <summary>
        /// Readonly, so it can be assigned only in the constructor, where it becomes a 200 ms
        /// one-shot timer.
        /// </summary>
        private readonly Timer _resetPreventFreqChangeRecursion;
        internal ISharpControl _controlInterface;
        private Font _timerFont;
        private Font _boldFont;
        private Rectangle _watchdogRect;
        private Rectangle _cutoffRect;
        private Rectangle _timerRect;
        private Rectangle _multiRect;
        private Rectangle _dbRect;
        private Rectangle _descRect;
        private SQLiteConnection _conn;
        private long _tunableBandwidth;
        private bool _freqShowSpectrumInfo;
        private bool _freqAllowBulkEditDateChange;
        /// <summary>
        /// Internal, so other classes in the assembly can read and set the current frequency
        /// directly.
        /// </summary>
        internal long CurrFreq;
        private bool _targetDbKeyPressed;
        private bool _scanEnableBenchmark;
        private bool _scanEnableWatchdog;
        private bool _scanEnableCutoff;
        private bool _scanNormalizeFreqs;
        private bool _scanIsScanningFreqRange;
        private bool _scanMultipleRecordsExist;
        private bool _scanEnableAudioMute;
        private bool _scanSnapToStepSize;
        private bool _scanUpdateDateTime;
        private bool _scanCutoffLockFreqs;
        private bool _scanHiRes;
        private byte[] _scanSpectrumHiResBins;
        private float[] _scanSpectrumBins;
        private DataRow _scanCurrentGroupStation;
        private float _scanResolutionScale;
        private float _saveTuningLimit;
        private FrequencyActivityEventArgs _scanFrequencyActivityEventArgs;
        private int _scanSlowdownMs;
        private int _scanBenchmarkFreqCount;
        private int _scanBenchmarkLoopCount;
        private int _scanBenchmarkOrigSquelch;
        private int _scanCurrentdB;
        private int _scanLastSigStrength;
        private int _scanRadioSettleMs;
        private int _scanWatchdogSkipSeconds;
        private int _scanCutoffSkipSeconds;
        private long _delayMs;
        private long _scanBenchmarkTotalFreqsScanned;
        private long _scanHalfSpectrumSize;
        private string _scanFlaggedFreqBackColor;
        private string _scanFlaggedFreqForecolor;
        private string _scanLockedFreqBackcolor;
        private string _scanLockedFreqForecolor;
        private TuningStyle _saveTuningStyle;
        private bool _tuningSaved;

        #region Controls

        private IContainer components;
        private GroupBox scanFuncBox;
        private NumericUpDown secDelay;
        private NumericUpDown targetDb;
        private Label secDelayLabel;
        private Label targetDbLabel;
        private Button scanSkipButton;
        private CheckBox scanButton;
        private GroupBox fmGroupBox;
        private Button scanLockOutButton;
        private Button scanFlagButton;
        private Button editButton;
        private Button toolsButton;
        private CheckBox browseButton;
        private Button pasteFreq;
        private CheckBox scanHoldButton;
        private Label preset1;
        private Label preset10;
        private Label preset9;
        private Label preset8;
        private Label preset7;
        private Label preset6;
        private Label preset5;
        private Label preset4;
        private Label preset3;
        private Label preset2;
        private ToolStripMenuItem menuGroups;
        private ToolStripMenuItem menuProtocols;
        private ToolStripMenuItem menuServices;
        private ContextMenuStrip toolsMenu;
        private ContextMenuStrip presetMenu;
        private ToolStripMenuItem menuClear;
        private ToolStripMenuItem menuSet;
        private ToolStripMenuItem menuPreferences;
        private Button copyFreq;
        private Panel scanGroupPanel;
        private Panel scanFreqPanel;
        private Label scanGroupLabel;
        private NumericUpDown scanUpperFreqNud;
        private Label label2;
        private NumericUpDown scanLowerFreqNud;
        private Label label1;
        private BorderedComboBox groupList;
        private Panel scanTargetPanel;
        private RadioButton scanFreqRB;
        private RadioButton scanGroupRB;

        #endregion
        #endregion ======= CLASS-LEVEL DECLARATIONS ============

        /////////////////////////  EVENTS  /////////////////////////

        #region ======= EVENTS ============

        #region FrequencyActivity
        public event EventHandler<FrequencyActivityEventArgs> FrequencyActivity;
        #endregion

        #region GroupsUpdated

        public event EventHandler<GroupsUpdatedEventArgs> GroupsUpdated;
        #endregion

        #region ScannerStateChanged

        public event EventHandler<ScannerStateChangedEventArgs> ScannerStateChanged;
        #endregion

        #region FreqDataChanged

        public event EventHandler<FreqRecord> FreqDataChanged;
        #endregion

        public event EventHandler<DecisionEventArgs> DecisionEvent;

        #region FreqMgr Constructor
        /// <summary>
        /// Takes the host's control interface and keeps it in _controlInterface before anything
        /// else uses it; all other setup that needs settings or the parent form waits for the Load
        /// handler.
        /// </summary>
        public FreqMgrCollapsiblePanel(ISharpControl control)
        {
            try
            {
                // Must come first: the control fields wired up below are created here and are null
                // before it.
                InitializeComponent();
                _controlInterface = control;
                // Subscribed before the Load handler runs, so ControlPropertyChanged can fire
                // while settings are still unread and _inLoadEvent is still true.
                _controlInterface.PropertyChanged += ControlPropertyChanged;

                // Clicks on these labels and group boxes, which take no focus themselves, go to
                // ForceFocus.
                scanFuncBox.Click += ForceFocus;
                scanGroupLabel.Click += ForceFocus;
                label2.Click += ForceFocus;
                label1.Click += ForceFocus;
                secDelayLabel.Click += ForceFocus;
                targetDbLabel.Click += ForceFocus;
                fmGroupBox.Click += ForceFocus;

                // Created disabled and one-shot, so it fires at most once, 200 ms after each time
                // it is started.
                _resetPreventFreqChangeRecursion = new Timer
                {
                    Enabled = false,
                    AutoReset = false,
                    Interval = 200
                };
                _resetPreventFreqChangeRecursion.Elapsed += ResetPreventFreqChangeRecursionElapsed;

                // One-shot: after a single Elapsed it stays stopped until started again.
                _queueTimer.Interval = 2000;
                _queueTimer.AutoReset = false;
                _queueTimer.Elapsed += QueueTimerElapsed;

                _scanBenchmarkTimer.Interval = 10000; //give 10 seconds to run a benchmark
                _scanBenchmarkTimer.AutoReset = false;
                // Elapsed changes the panel's controls, so it runs on the panel's thread.
                _scanBenchmarkTimer.SynchronizingObject = this;
                _scanBenchmarkTimer.Elapsed += ScanBenchmarkTimerElapsed;
                // Puts this instance in shared static state, where code outside this class can
                // reach the panel.
                Shared.FreqMgrPanel = this;

                // Both target panels start hidden and the range panel is moved to x = 9 before the
                // default target is chosen.
                scanGroupPanel.Visible = false;
                scanFreqPanel.Visible = false;
                scanFreqPanel.Left = 9;

                // Scanning a frequency range is the default target.
                scanFreqRB.Checked = true;
            }
            catch (Exception e)
            {
                // The inner exception's message, when there is one, replaces the outer one, since
                // it is usually the more specific.
                var message = e.Message;
                if (e.InnerException != null)
                {
                    message = e.InnerException.Message;
                }

                var error = "An error occurred.  The error was: \n\r\n\r" + message + "\n\r\n\r" +
                            e.StackTrace.Trim();

                // This reads the outer exception's message, not the inner message chosen above,
                // and swaps the whole text for a notice about the missing SQLite library.
                if (e.Message.Contains("Could not load file or assembly 'System.Data.SQLite"))
                {
                    error =
                        "Required file System.Data.SQLite.dll could not be opened.  Your installation may be corrupted.\n\r\n\rFrequency Manager + Scanner will be disabled.";
                }

                LogError(error, MethodBase.GetCurrentMethod().Name);

                MessageBox.Show(error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                // Disabling both group boxes leaves the panel visible but unusable after a failed
                // construction.
                fmGroupBox.Enabled = false;
                scanFuncBox.Enabled = false;
            }
        } // eof FreqMgrCollapsiblePanel constructor
        #endregion
        #endregion ======= EVENTS ============

        #region ======= PRIVATE METHODS ============

        #region GetConfigValues
        /// <summary>
        /// Copies every stored setting into fields and controls, giving a default for each missing
        /// one. It must run before anything that reads those fields; the Load handler calls it
        /// first, ahead of LoadScanGroupList and SetGroupListSelection.
        /// </summary>
        private void GetConfigValues()
        {
            try
            {
                _scanNormalizeFreqs = Config.GetBooleanSetting("ScanNormalizeFreqs");
                _scanEnableWatchdog = Config.GetBooleanSetting("ScanEnableWatchdog");
                _scanEnableCutoff = Config.GetBooleanSetting("ScanEnableCutoff");
                _scanEnableAudioMute = Config.GetBooleanSetting("ScanEnableAudioMute");
                _scanCutoffLockFreqs = Config.GetBooleanSetting("ScanCutoffLockFreqs");
                _scanHiRes = Config.GetBooleanSetting("ScanHighResolution");

                // Defaults are 30 seconds for the watchdog skip and 35 seconds for the cutoff
                // skip.
                _scanWatchdogSkipSeconds = Config.GetIntSetting("ScanWatchdogSkipSeconds", 30);
                _scanCutoffSkipSeconds = Config.GetIntSetting("ScanCutoffSkipSeconds", 35);

                // Assigning a NumericUpDown Value outside its Minimum and Maximum throws
                // ArgumentOutOfRangeException; the catch below then skips every setting read after
                // this point.
                secDelay.Value = Convert.ToDecimal(Config.GetLongSetting("ScanSecDelay", 10));
                targetDb.Value = Convert.ToDecimal(Config.GetLongSetting("ScanMinimumDb", -30));

                _freqUnidFoundMessage = Config.GetStringSetting("UnidFoundMessage", "Unidentified. Found during frequency scan.");
                _freqUnidText = Config.GetStringSetting("UnidText", "Unidentified");
                _scanEnableBenchmark = Config.GetBooleanSetting("ScanEnableBenchmark");
                _savedGroupName = Config.GetStringSetting("ScanSelectedGroup", Shared.NoneText);
                scanLowerFreqNud.Value = Config.GetLongSetting("ScanLowerFreq", 0);
                scanUpperFreqNud.Value = Config.GetLongSetting("ScanUpperFreq", 0);
                _scanLogNewFreqs = Config.GetBooleanSetting("ScanLogNewFreqs");

                _scanSlowdownMs = Config.GetIntSetting("ScanSlowdownMs", 0);
                _scanRadioSettleMs = Config.GetIntSetting("ScanRadioSettleMs", 250);
                _scanSnapToStepSize = Config.GetBooleanSetting("ScanSnapToStepSize");
                _scanUpdateDateTime = Config.GetBooleanSetting("ScanUpdateDateTime");

                // Each preset is stored as three parts split on '|', defaulting to "0" and two
                // quoted empty strings. For "1000|A|B", _presetFreqs[x] becomes "1000|A" and
                // _presetDescriptions[x] becomes "B"; a stored value with fewer than three parts
                // throws IndexOutOfRangeException.
                for (var x = 0; x < 10; x++)
                {
                    var p = Config.GetStringSetting($"Preset{x + 1}", "0|\"\"|\"\"").Split('|');
                    if (p[0] != "0") // zero freq means no preset
                    {
                        _presetFreqs[x] = p[0] + "|" + p[1];
                        _presetDescriptions[x] = p[2];
                    }
                }

                // get FreqDescColor
                var freqDescColor = _freqFreqDescColor = Config.GetStringSetting("FreqDescColor", "FFFF00");

                // The field keeps the colour text without the '#', while the local copy gets the
                // prefix. "FFFF00" becomes "#FFFF00", which ColorConverter reads as hex RGB.
                var converter = new ColorConverter();
                if (!freqDescColor.StartsWith("#"))
                {
                    freqDescColor = "#" + freqDescColor;
                }

                var o = converter.ConvertFromString(freqDescColor);
                if (o != null)
                {
                    // FromArgb(255, …) forces full opacity whatever alpha the stored colour had.
                    _descriptionBrush = new SolidBrush(Color.FromArgb(255, (Color)o));
                }

                _freqMinSigStrBarThickness = Config.GetIntSetting("MinSigStrBarThickness", 1);
                var p2 = converter.ConvertFromString(freqDescColor);
                if (p2 != null)
                {
                    // The bar pen uses the same colour as the description text, with the stored
                    // thickness, default 1.
                    _sigStrengthBarPen = new Pen(
                        Color.FromArgb(255, (Color)p2), _freqMinSigStrBarThickness);
                }

                _freqShowSignalDesc = Config.GetBooleanSetting("ShowSignalDesc");
                _freqShowMinSigStrBar = Config.GetBooleanSetting("ShowMinSigStrBar");

                if (!Config.GetBooleanSetting("FreqDescFontIsBold"))
                {
                    _descriptionFontWeight = FontStyle.Regular;
                }

                _freqMonitorClipboard = Config.GetBooleanSetting("MonitorClipboard");
                _freqMinSigStrBarPattern = Config.GetIntSetting("MinSigStrBarPattern", 0);

                // Any index outside 0 to 5 falls back to 0, so a later lookup in _dashPatterns
                // stays in range.
                if (_freqMinSigStrBarPattern < 0 || _freqMinSigStrBarPattern >= _dashPatterns.Length)
                {
                    _freqMinSigStrBarPattern = 0;
                }

                // Flagged and locked row colours stay as strings, with system colours converted by
                // Shared.ColorToRgbString as defaults.
                _scanFlaggedFreqBackColor = Config.GetStringSetting("FlaggedFreqBackColor", Shared.ColorToRgbString(SystemColors.Info));
                _scanFlaggedFreqForecolor = Config.GetStringSetting("FlaggedFreqForeColor", Shared.ColorToRgbString(SystemColors.ControlText));
                _scanLockedFreqBackcolor = Config.GetStringSetting("LockedFreqBackColor", Shared.ColorToRgbString(SystemColors.ControlDark));
                _scanLockedFreqForecolor = Config.GetStringSetting("LockedFreqForeColor", Shared.ColorToRgbString(SystemColors.ButtonHighlight));

                // Resolves the database path: an empty setting asks Shared to build its default
                // connection and uses Shared.DbFileName; a bare name such as "stations.db", which
                // has no directory part, is put under Shared.DatabasePath; a value with a
                // directory is used as is.
                _freqCurrentDatabase = Config.GetStringSetting("CurrentDatabase", string.Empty);
                if (string.IsNullOrEmpty(_freqCurrentDatabase))
                {
                    Shared.BuildConnectionString();
                    _freqCurrentDatabase = Shared.DbFileName;
                }
                else if (string.IsNullOrEmpty(Path.GetDirectoryName(_freqCurrentDatabase)))
                {
                    _freqCurrentDatabase = Path.Combine(Shared.DatabasePath, _freqCurrentDatabase);
                }

                _freqFreqDescFontIsBold = Config.GetBooleanSetting("FreqDescFontIsBold");
                // Decides the final description font style from the setting, whatever the earlier
                // check set.
                _descriptionFontWeight = _freqFreqDescFontIsBold ? FontStyle.Bold : FontStyle.Regular;
                _freqUpdateRadioFromDb = Config.GetBooleanSetting("UpdateRadioFromDb");
                _freqShowSpectrumInfo = Config.GetBooleanSetting("FreqSpectrumShowInfo");
                _spectrumFreqInfoVertPadding = Config.GetIntSetting("FreqSpectrumInfoVertPadding", 3);
                // Colours are stored as ARGB integers; the default GreenYellow.ToArgb() is fully
                // opaque.
                _spectrumFreqInfoTextBrush = new SolidBrush(Color.FromArgb(Config.GetIntSetting("FreqSpectrumInfoTextColor", Color.GreenYellow.ToArgb())));
                _spectrumFreqInfoLineBrush = new SolidBrush(Color.FromArgb(Config.GetIntSetting("FreqSpectrumInfoLineColor", Color.GreenYellow.ToArgb())));
                _freqAllowBulkEditDateChange = Config.GetBooleanSetting("FreqAllowBulkEditDateChange");
            }
            catch (Exception e)
            {
                // Errors are only logged, so fields after the failing line keep their earlier
                // values and the Load handler carries on.
                LogError("An error occurred.  The error was: \n\r" + e.Message + "\n\r" + e.StackTrace.Trim(), MethodBase.GetCurrentMethod().Name);
            }

        } // eof GetConfigValues
        #endregion
        #region FreqMgrPanelLoad

        private void FreqMgrPanelLoad(object sender, EventArgs e) //should be called from UI thread
        {
            try
            {
                // ParentForm is null if the panel has no parent form yet; the resulting
                // NullReferenceException lands in the catch, which disables the panel.
                _parentForm = ParentForm;
                _parentForm.Closing += ParentDisposed;

                _parentForm.KeyDown += ParentFormKeyDown;
                _parentFormIcon = _parentForm.Icon;

                // Order matters: GetConfigValues fills _savedGroupName and the database path used
                // below, and LoadScanGroupList fills the list before SetGroupListSelection picks
                // from it.
                GetConfigValues();
                LoadScanGroupList();

                Modes = Shared.GetModesList();

                // The per-frequency scan buttons start disabled and are enabled elsewhere once a
                // scan has something to act on.
                scanFlagButton.Enabled = false;
                scanLockOutButton.Enabled = false;
                scanSkipButton.Enabled = false;
                scanHoldButton.Enabled = false;

                #region Configure the queuing system
                _queueMgr.WorkerSupportsCancellation = true;
                _queueMgr.DoWork += QueueMgrDoWork;
                _queueMgr.RunWorkerCompleted += QueueMgrRunWorkerCompleted;
                #endregion

                // The numeric boxes run NudSelectAll on Enter, and targetDb on Click too.
                scanLowerFreqNud.Enter += NudSelectAll;
                scanUpperFreqNud.Enter += NudSelectAll;
                targetDb.Enter += NudSelectAll;
                targetDb.Click += NudSelectAll;
                secDelay.Enter += NudSelectAll;

                scanTargetPanel.Refresh(); //need to refresh since config changes may have left a resize artifact

                _currDescription = Shared.UnidText;

                GetStepSize();
                SetGroupListSelection(_savedGroupName);

                #region config dash patterns

                // GDI+ reads dash arrays as multiples of the pen width: { 96, 1 } is almost solid,
                // while { 6, 4, 2, 4 } gives a dash-dot line.
                _dashPatterns[0] = new float[] { 96, 1 };
                _dashPatterns[1] = new float[] { 1, 1 };
                _dashPatterns[2] = new float[] { 2, 2 };
                _dashPatterns[3] = new float[] { 2, 5 };
                _dashPatterns[4] = new float[] { 6, 4, 2, 4 };
                _dashPatterns[5] = new float[] { 5, 10 };

                #endregion

                try
                {
                    // attempt to get the filter list from the main SDR# window
                    var tmpList = ((ComboBox)_parentForm.Controls.Find("filterTypeComboBox", true)[0]).Items;
                    _filterTypes = new string[tmpList.Count];

                    for (var i = 0; i < tmpList.Count; i++)
                    {
                        _filterTypes[i] = tmpList[i].ToString();
                    }
                }
                catch (Exception)
                {
                    // if the filter list doesn't load normally, use the default list in PelvaZa.Common

                    var len = Shared.FilterTypeArray.Length;
                    _filterTypes = new string[len];

                    for (var i = 0; i < len; i++)
                    {
                        _filterTypes[i] = Shared.FilterTypeArray[i];
                    }
                }

                // Centred text, cut with an ellipsis and never wrapped onto a second line.
                _format = new StringFormat
                {
                    Alignment = StringAlignment.Center,
                    Trimming = StringTrimming.EllipsisCharacter,
                    FormatFlags = StringFormatFlags.NoWrap
                };
                // Keeps the threshold as a positive number: a targetDb of -30 gives 30.
                _targetDb = (float)Math.Abs(targetDb.Value);

                _isGoodOs = Shared.IsGoodWindowsVersion();
                // The connection is opened from the path worked out in GetConfigValues.
                _conn = Shared.GetSqlConnection(_freqCurrentDatabase);
                Shared.BuildStepSizeTable();

                #region scanFreqTable
                // Sixteen typed columns are added without checking for existing ones, so a second
                // run on the same table would throw DuplicateNameException and end in the catch.
                var col = new DataColumn("Frequency", typeof(long));
                _scanFreqTable.Columns.Add(col);
                col = new DataColumn("Center", typeof(long));
                _scanFreqTable.Columns.Add(col);
                col = new DataColumn("Mode", typeof(string));
                _scanFreqTable.Columns.Add(col);
                col = new DataColumn("FilterType", typeof(string));
                _scanFreqTable.Columns.Add(col);
                col = new DataColumn("Shift", typeof(long));
                _scanFreqTable.Columns.Add(col);
                col = new DataColumn("ShiftEnabled", typeof(int));
                _scanFreqTable.Columns.Add(col);
                col = new DataColumn("FilterBandwidth", typeof(int));
                _scanFreqTable.Columns.Add(col);
                col = new DataColumn("FilterOrder", typeof(int));
                _scanFreqTable.Columns.Add(col);
                col = new DataColumn("Squelch", typeof(int));
                _scanFreqTable.Columns.Add(col);
                col = new DataColumn("SquelchEnabled", typeof(int));
                _scanFreqTable.Columns.Add(col);
                col = new DataColumn("CWShift", typeof(int));
                _scanFreqTable.Columns.Add(col);
                col = new DataColumn("Id", typeof(int));
                _scanFreqTable.Columns.Add(col);
                col = new DataColumn("Description", typeof(string));
                _scanFreqTable.Columns.Add(col);
                col = new DataColumn("Notes", typeof(string));
                _scanFreqTable.Columns.Add(col);
                col = new DataColumn("Service", typeof(string));
                _scanFreqTable.Columns.Add(col);
                col = new DataColumn("Protocol", typeof(string));
                _scanFreqTable.Columns.Add(col);
                #endregion

                _conn = Shared.GetSqlConnection(null);
                // Stations are loaded before ProcessFreqChange handles the radio's current
                // frequency.
                LoadStationTable();
                ProcessFreqChange();

                BuildSpectrumFrequencyList();

                // Attached only after the station data and frequency list exist, so the first
                // custom paint finds them ready.
                _controlInterface.SpectrumAnalyzerCustomPaint += SpectrumAnalyzerCustomPaint;
                _controlInterface.Perform();

                // Cleared at the end, so handlers can tell that loading has finished.
                _inLoadEvent = false;
                // The final height is set only after a successful load.
                Height = 340;
            }
            catch (Exception ex)
            {
                // Same error handling as the constructor: prefer the inner message, give a
                // friendly notice when SQLite fails to load, log it, show it, and disable both
                // group boxes.
                var message = ex.Message;
                if (ex.InnerException != null)
                {
                    message = ex.InnerException.Message;
                }

                var error = "An error occurred.  The error was: \n\r\n\r" + message + "\n\r\n\r" +
                            ex.StackTrace.Trim();

                if (ex.Message.Contains("Could not load file or assembly 'System.Data.SQLite"))
                {
                    error =
                        "Required file System.Data.SQLite.dll could not be opened.  Your installation may be corrupted.\n\r\n\rFrequency Manager + Scanner will be disabled.";
                }

                LogError(error, MethodBase.GetCurrentMethod().Name);

                MessageBox.Show(error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                fmGroupBox.Enabled = false;
                scanFuncBox.Enabled = false;
            }
        }
        #endregion

        #endregion ======= PRIVATE METHODS ============
    }
}
