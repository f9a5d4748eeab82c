/*
 * A Windows Forms panel for a frequency manager and scanner plugin, holding the state shared by
 * the scanner, spectrum overlay, presets and database views. The constructor builds the designer
 * controls, subscribes to the radio control's property changes, sets up three one-shot timers and
 * registers the instance in the static Shared.FreqMgrPanel slot. It leaves range scanning selected
 * with both scan panels hidden. GetConfigValues then copies saved settings into fields and control
 * values, builds the description brush and signal bar pen, and resolves a full database path.
 * Because it writes control values, it must run after InitializeComponent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using PelvaZa.Common;
using SDRSharp.Common;
using SDRSharp.PanView;
using SDRSharp.Radio;
using Timer = System.Timers.Timer;

namespace PelvaZa.FreqMgr;

[DesignTimeVisible(true)]
[System.ComponentModel.Category("PelvaZa")]
[Description("FreqMgr Plugin")]
public sealed partial class FreqMgrPanel : UserControl
{
    private const string PluginDisplayName = "ᶠᵐˢ Frequency Manager + Scanner";
    internal Browse BrowseForm;
    internal Edit EditForm;
    private bool _inLoadEvent = true;
    private DataSet _dataSet;
    private FontStyle _descriptionFontWeight;
    private Form _parentForm;
    private Groups _groupForm;
    private string _currCallsign = string.Empty;
    private string _currDate = string.Empty;
    private string _currDescription = string.Empty;
    private string _currNotes = string.Empty;
    private string _currProtocol = string.Empty;
    private string _currService = string.Empty;

    private DataTable _stationTable = new();

    private Icon _parentFormIcon;
    /// <summary>
    /// Starts at -1, which is not the index of any row, so no frequency is selected yet.
    /// </summary>
    private int _scanFreqPtr = -1;
    private BackgroundWorker _queueMgr = new();
    private DataTable _scanFreqTable = new();
    private Pen _sigStrengthBarPen;
    private Protocols _protocolForm;
    private ScannerStateChangedEventArgs _scannerStateChangedEventArgs;
    private bool _freqShowSignalDesc = true;
    private bool _freqShowMinSigStrBar = true;
    private Services _serviceForm;
    private SolidBrush _descriptionBrush;
    /// <summary>
    /// An alpha of 0 makes this brush fully transparent, whatever its color.
    /// </summary>
    private SolidBrush _transparentBrush = new(Color.FromArgb(0, Color.Transparent));
    private SpectrumAnalyzer _spectrum;
    private CustomPaintEventArgs _spectrumGraphics;
    private Queue _logFreqs = new();
    private string _savedGroupName;
    private string _freqUnidFoundMessage;
    private string _freqUnidText;
    private string[] _filterTypes;
    private string _freqCurrentDatabase;
    private string _freqFreqDescColor;
    private bool _freqFreqDescFontIsBold;
    private bool _formClosing;
    private bool _freqMonitorClipboard;
    private bool _preventFreqChangeRecursion;
    private bool _scanLogNewFreqs;
    private bool _freqUpdateRadioFromDb;
    private bool _isGoodOs;
    private bool _rollover;
    private bool _shown;

    /// <summary>
    /// Decimal values of the Win32 message ids named by these constants.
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
    /// <summary>
    /// A jagged array with six rows whose entries start as null; _freqMinSigStrBarPattern is read
    /// as an index into it.
    /// </summary>
    private readonly float[][] _dashPatterns = new float[6][];
    private StringFormat _format;
    private readonly Timer _queueTimer = new();
    private readonly Timer _resetPreventFreqChangeRecursion;
    private readonly ToolTip _appInfo = new();
    private readonly ToolTip _copyResult = new();
    private readonly ToolTip _presetInfo = new();
    internal ISharpControl _controlInterface;

    private Font _timerFont;
    private Font _boldFont;
    private Rectangle _watchdogRect;
    private Rectangle _cutoffRect;
    private Rectangle _timerRect;
    private Rectangle _multiRect;
    private Rectangle _dbRect;
    private Rectangle _descRect;
    private bool _importedRecord;
    private SQLiteConnection _conn;
    private long _tunableBandwidth;
    /// <summary>
    /// Air band limits are in hertz: 118000000 is 118 MHz and 137000000 is 137 MHz.
    /// </summary>
    private const long WM_AIRBAND_LOW = 118000000L;
    private const long WM_AIRBAND_HIGH = 137000000L;
    private const long WM_AIRBAND_STEP_SIZE = 8400L; //25 KHz, 8.33 KHz, or 8.4 KHz (Europe)

    /// <summary>
    /// Ten preset slots; index i holds the setting named Preset(i + 1), and a slot stays null when
    /// its stored frequency field is "0".
    /// </summary>
    private readonly string[] _presetFreqs = new string[10];
    private readonly string[] _presetDescriptions = new string[10];
    private bool _freqShowSpectrumInfo;
    private bool _freqAllowBulkEditDateChange;
    private DataRow _scanCurrentGroupStation;
    internal long CurrFreq;
    private DataTable _icao;
    private bool _inAirBand;
    private string _airMode;
    private WindowType _airFilter;
    private int _airFilterBw;
    private int _airFilterOrder;
    private bool _airSnapToGrid;
    private bool _airSquelchEnabled;
    private bool _targetDbKeyPressed;
    private bool _useAeroChannelSpacing;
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
    private readonly Stopwatch _benchmarkStopwatch = new();

    private readonly Stopwatch _scanNotBusyTimer = new();
    private readonly Stopwatch _scanWatchdog = new();
    private readonly Stopwatch _scanCutoff = new();
    private readonly Timer _scanBenchmarkTimer = new();
    private bool _isScanning;
    private bool _isHolding;
    private float[] _scanSpectrumBins;
    private float _scanResolutionScale;
    private float _savedTuningLimit;
    private FrequencyActivityEventArgs _scanFrequencyActivityEventArgs;
    private int _scanSlowdownMs;
    private int _scanBenchmarkLoopCount;
    private int _scanBenchmarkOrigSquelch;
    private int _scanCurrentdB;
    private int _scanLastSigStrength;
    private int _scanRadioSettleMs;
    private int _scanWatchdogSkipSeconds;
    private int _scanCutoffSkipSeconds;
    private List<SpectrumFrequency> _displayFrequencies = new();
    private List<float> _usedSpectrumFreqDataPoints = new();
    private long _delayMs;
    /// <summary>
    /// GenericTypographic drops the extra padding of the default format, so the measured text width
    /// fits the drawn glyphs.
    /// </summary>
    private readonly StringFormat _spectrumFreqDataTextFormat = new(StringFormat.GenericTypographic) { Alignment = StringAlignment.Near };
    /// <summary>
    /// Alpha 100 of 255 makes these default overlay brushes partly see-through; GetConfigValues
    /// replaces them with colors from settings.
    /// </summary>
    private SolidBrush _spectrumFreqInfoLineBrush = new(Color.FromArgb(100, Color.GreenYellow));

    private SolidBrush _spectrumFreqInfoTextBrush = new(Color.FromArgb(100, Color.GreenYellow));
    private readonly Font _spectrumFreqDataFont = new(FontFamily.GenericSansSerif, 8);
    private int _spectrumFreqInfoVertPadding = 1;
    /// <summary>
    /// Lock objects for the spectrum drawing state and the station table; they are used only as
    /// monitors and never exposed.
    /// </summary>
    private readonly object _freqShowLocker = new();
    private readonly object _stationTableLocker = new();
    private string _scanFlaggedFreqBackColor;
    private string _scanFlaggedFreqForecolor;
    private string _scanLockedFreqBackcolor;
    private string _scanLockedFreqForecolor;
    private long _scanBenchmarkFreqsScannedPerSecond;
    private long _scanHalfSpectrumSize;
    private string _currThemeName = string.Empty;
    private ThemeData _themeData = new();
    /// <summary>
    /// Marked volatile so each read fetches the current value rather than one cached or reordered
    /// by the compiler or runtime; no lock is taken for these flags.
    /// </summary>
    private volatile bool _scanBusyScanning;
    private volatile bool _scanCanScan;
    private volatile bool _scanFreqIsBusy;
    private volatile bool _scanSkipFreq;
    private volatile float _scanTargetSigStrength;
    private TuningStyle _savedTuningStyle;
    private Size ctrlSize = new(70, 15);
    private IContainer components;
    private GroupBox scanFuncBox;
    private NumericUpDown secDelay;
    private NumericUpDown targetDb;
    private Label secDelayLabel;
    private Label targetDbLabel;
    private Button scanSkipButton;
    private Button scanButton;
    private GroupBox fmGroupBox;
    private Button scanLockOutButton;
    private Button scanFlagButton;
    private Button editButton;
    private Button toolsButton;
    private Button browseButton;
    private Button pasteFreq;
    private Button scanHoldButton;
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
    private Panel scanFreqPanel;
    private NumericUpDown scanUpperFreqNud;
    private Label upperFreqLabel;
    private NumericUpDown scanLowerFreqNud;
    private Label lowerFreqLabel;
    private Panel scanTargetPanel;
    private RadioButton scanFreqRB;
    private RadioButton scanGroupRB;
    private Label entryInstructionsLabel;
    private Panel scanGroupPanel;
    private Label scanGroupLabel;
    private ComboBox groupList;
    public event EventHandler<FrequencyActivityEventArgs> FrequencyActivity;
    public event EventHandler<GroupsUpdatedEventArgs> GroupsUpdated;
    public event EventHandler<ScannerStateChangedEventArgs> ScannerStateChanged;
    public event EventHandler<FreqRecord> FreqDataChanged;
    public event EventHandler<DecisionEventArgs> DecisionEvent;
    public event EventHandler<FreqChangeEventArgs> FreqChange;

    /// <summary>
    /// Every time Windows asks for the creation parameters, one more extended style bit is ORed
    /// into the base values, so the style applies to each handle the control creates.
    /// </summary>
    protected override CreateParams CreateParams
    {
        get
        {
            var cp = base.CreateParams;
            cp.ExStyle |= 0x02000000;
            return cp;
        }
    }

    /// <summary>
    /// The whole setup runs in one try block: if any step fails, the panel shows the error and
    /// disables both of its group boxes instead of passing the exception to the host.
    /// </summary>
    public FreqMgrPanel(ISharpControl control)
    {
        try
        {
            //
            //The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();
            // Anchoring left, right and top lets the panel stretch sideways with its container
            // while keeping a fixed height.
            Anchor = AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Top;
            _controlInterface = control;

            // From here on, every property change on the radio control reaches
            // ControlPropertyChanged, even before settings are loaded.
            _controlInterface.PropertyChanged += ControlPropertyChanged;

            // Clicks on the group boxes and labels, which cannot take focus themselves, go to
            // ForceFocus.
            scanFuncBox.Click += ForceFocus;
            scanGroupLabel.Click += ForceFocus;
            upperFreqLabel.Click += ForceFocus;
            lowerFreqLabel.Click += ForceFocus;
            secDelayLabel.Click += ForceFocus;
            targetDbLabel.Click += ForceFocus;
            fmGroupBox.Click += ForceFocus;

            // A 200 ms one-shot timer: AutoReset is false, so it fires once per Start. It has no
            // SynchronizingObject, so Elapsed runs on a thread-pool thread.
            _resetPreventFreqChangeRecursion = new Timer
            {
                Enabled = false,
                AutoReset = false,
                Interval = 200
            };

            _resetPreventFreqChangeRecursion.Elapsed += ResetPreventFreqChangeRecursionElapsed;

            // A 2 second one-shot timer for the queue; after it fires it stays stopped until
            // started again.
            _queueTimer.Interval = 2000;
            _queueTimer.AutoReset = false;
            _queueTimer.Elapsed += QueueTimerElapsed;

            // A 10 second one-shot window for the scan benchmark.
            _scanBenchmarkTimer.Interval = 10000;
            _scanBenchmarkTimer.AutoReset = false;
            // Elapsed changes the panel's controls, so it runs on the panel's thread.
            _scanBenchmarkTimer.SynchronizingObject = this;
            _scanBenchmarkTimer.Elapsed += ScanBenchmarkTimerElapsed;

            // A static reference that lets other classes reach this panel instance; a second panel
            // would overwrite it.
            Shared.FreqMgrPanel = this;

            scanGroupPanel.Visible = false;

            scanFreqPanel.Visible = false;
            // The range and group panels are placed at x = 9 and scanFreqRB is checked so that
            // range scanning is the default; both stay hidden here.
            scanFreqPanel.Left = 9;
            scanGroupPanel.Left = 9;
            // Checking the range radio button makes range scanning the selected mode at start.
            scanFreqRB.Checked = true;

            Refresh();
        }
        catch (Exception ex)
        {
            // The inner exception's message replaces the outer one when present, because wrappers
            // such as type-initializer or reflection exceptions hide the real cause inside.
            var detailMessage = ex.Message;

            if (ex.InnerException != null)
            {
                detailMessage = ex.InnerException.Message;
            }

            // Lines are split with "\n\r" pairs, so the message box shows blank lines between the
            // message and the trimmed stack trace.
            var clientMessage = $"An error occurred.  The error was: \n\r\n\r{detailMessage}\n\r\n\r{ex.StackTrace.Trim()}";

            // A failed load of the SQLite assembly gets a short message instead of the raw error,
            // since the panel cannot work without it.
            if (ex.Message.Contains("Could not load file or assembly 'System.Data.SQLite"))
            {
                clientMessage = "Required file System.Data.SQLite.dll could not be opened.  Your installation may be corrupted." +
                                "\n\r\n\rFrequency Manager + Scanner will be disabled.";
            }

            // The error is logged before the modal box is shown, so the log has it even if the box
            // is never dismissed.
            LogError(clientMessage, MethodBase.GetCurrentMethod().Name);

            MessageBox.Show(clientMessage, "ᶠᵐˢ Frequency Manager + Scanner Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

            fmGroupBox.Enabled = false;
            scanFuncBox.Enabled = false;
        }
    }

    /// <summary>
    /// Settings are read in a fixed order inside one try block, so an exception in any read stops
    /// the rest: later fields keep their initializers or earlier values, and the error is only
    /// logged.
    /// </summary>
    private void GetConfigValues()
    {
        // get saved config values and use them to override config contrl values

        try
        {
            _scanNormalizeFreqs = FmsConfig.GetBooleanSetting("ScanNormalizeFreqs");
            _scanEnableWatchdog = FmsConfig.GetBooleanSetting("ScanEnableWatchdog");
            _scanEnableCutoff = FmsConfig.GetBooleanSetting("ScanEnableCutoff");

            _scanEnableAudioMute = FmsConfig.GetBooleanSetting("ScanEnableAudioMute");

            _scanCutoffLockFreqs = FmsConfig.GetBooleanSetting("ScanCutoffLockFreqs");

            _scanHiRes = FmsConfig.GetBooleanSetting("ScanHighResolution");

            // Defaults are in seconds: the watchdog skips after 30 and the cutoff after 35 when no
            // setting is stored.
            _scanWatchdogSkipSeconds = FmsConfig.GetIntSetting("ScanWatchdogSkipSeconds", 30);
            _scanCutoffSkipSeconds = FmsConfig.GetIntSetting("ScanCutoffSkipSeconds", 35);

            // NumericUpDown throws ArgumentOutOfRangeException when a value falls outside its
            // Minimum and Maximum, so a stored delay or dB level out of range ends loading here
            // through the catch.
            secDelay.Value = Convert.ToDecimal(FmsConfig.GetLongSetting("ScanSecDelay", 10));
            targetDb.Value = Convert.ToDecimal(FmsConfig.GetLongSetting("ScanMinimumDb", -30));

            _freqUnidFoundMessage = FmsConfig.GetStringSetting("UnidFoundMessage", "Unidentified. Found during frequency scan.");

            _freqUnidText = FmsConfig.GetStringSetting("UnidText", "Unidentified");

            _scanEnableBenchmark = FmsConfig.GetBooleanSetting("ScanEnableBenchmark");

            // With no saved group, the name falls back to Shared.NoneText, the value used for no
            // group.
            _savedGroupName = FmsConfig.GetStringSetting("ScanSelectedGroup", Shared.NoneText);

            // A stored range of 0 to 0 means no range has been saved; these writes are checked
            // against the controls' limits like the ones above.
            var lowFreq = FmsConfig.GetLongSetting("ScanLowerFreq", 0);
            scanLowerFreqNud.Value = lowFreq;

            var highFreq = FmsConfig.GetLongSetting("ScanUpperFreq", 0);
            scanUpperFreqNud.Value = highFreq;

            _scanLogNewFreqs = FmsConfig.GetBooleanSetting("ScanLogNewFreqs");

            _scanSlowdownMs = FmsConfig.GetIntSetting("ScanSlowdownMs", 0);
            // Milliseconds: no extra slowdown per step, and 250 ms for the radio to settle unless
            // settings say otherwise.
            _scanRadioSettleMs = FmsConfig.GetIntSetting("ScanRadioSettleMs", 250);

            _scanSnapToStepSize = FmsConfig.GetBooleanSetting("ScanSnapToStepSize");
            _scanUpdateDateTime = FmsConfig.GetBooleanSetting("ScanUpdateDateTime");

            _useAeroChannelSpacing = FmsConfig.GetBooleanSetting("AirBandChannelSpacing");

            // Each preset is stored as three '|'-separated fields. For example
            // "145500000|X|Calling" gives _presetFreqs[i] = "145500000|X" and
            // _presetDescriptions[i] = "Calling". The default value splits into "0" and two quoted
            // empty strings, so the slot is skipped. A stored value with fewer than three fields
            // throws on temp[2] and ends loading.
            for (var i = 0; i < 10; i++)
            {
                var temp = FmsConfig.GetStringSetting($"Preset{i + 1}", "0|\"\"|\"\"").Split('|');

                if (temp[0] != "0") //may contain a pre-release frequency; ignore it
                {
                    _presetFreqs[i] = temp[0] + "|" + temp[1];
                    _presetDescriptions[i] = temp[2];
                }
            }

            // The raw setting is kept in _freqFreqDescColor, while the local copy gets the '#'
            // added. "FFFF00" becomes "#FFFF00", which ColorConverter reads as opaque yellow.
            var freqDescColorFromIni = _freqFreqDescColor = FmsConfig.GetStringSetting("FreqDescColor", "FFFF00");

            var converter = new ColorConverter();

            if (!freqDescColorFromIni.StartsWith("#"))
            {
                freqDescColorFromIni = $"#{freqDescColorFromIni}"; // TypeDescriptor requires '#' prefix
            }

            // Create solid brush for the frequency description text

            var convertedColor = converter.ConvertFromString(freqDescColorFromIni);

            if (convertedColor != null)
            {
                // Alpha is forced to 255, so a color string carrying its own transparency still
                // draws fully opaque.
                _descriptionBrush = new SolidBrush(Color.FromArgb(255, (Color)convertedColor));
            }

            // The thickness is stored as an integer setting but kept as a float because the Pen
            // constructor takes a float width.
            _freqMinSigStrBarThickness = FmsConfig.GetIntSetting("MinSigStrBarThickness", 1);

            // Create pen for minimum signal strength bar

            var barcolorFromConfig = converter.ConvertFromString(freqDescColorFromIni);

            if (barcolorFromConfig != null)
            {
                _sigStrengthBarPen = new Pen(Color.FromArgb(255, (Color)barcolorFromConfig), _freqMinSigStrBarThickness);
            }

            _freqShowSignalDesc = FmsConfig.GetBooleanSetting("ShowSignalDesc");
            _freqShowMinSigStrBar = FmsConfig.GetBooleanSetting("ShowMinSigStrBar");

            if (!FmsConfig.GetBooleanSetting("FreqDescFontIsBold"))
            {
                _descriptionFontWeight = FontStyle.Regular;
            }

            _freqMonitorClipboard = FmsConfig.GetBooleanSetting("MonitorClipboard");

            _freqMinSigStrBarPattern = FmsConfig.GetIntSetting("MinSigStrBarPattern", 0);

            // Negative values and values greater than the array length are reset to 0, the first
            // pattern.
            if (_freqMinSigStrBarPattern < 0 || _freqMinSigStrBarPattern > _dashPatterns.Length)
            {
                _freqMinSigStrBarPattern = 0;
            }

            // These four colors are kept as the strings from settings, with defaults made from the
            // current system colors by Shared.ColorToRgbString.
            _scanFlaggedFreqBackColor = FmsConfig.GetStringSetting("FlaggedFreqBackColor", Shared.ColorToRgbString(SystemColors.Info));
            _scanFlaggedFreqForecolor = FmsConfig.GetStringSetting("FlaggedFreqForeColor", Shared.ColorToRgbString(SystemColors.ControlText));
            _scanLockedFreqBackcolor = FmsConfig.GetStringSetting("LockedFreqBackColor", Shared.ColorToRgbString(SystemColors.ControlDark));
            _scanLockedFreqForecolor = FmsConfig.GetStringSetting("LockedFreqForeColor", Shared.ColorToRgbString(SystemColors.ButtonHighlight));

            // Must make sure we are looking at the correct database at start
            _freqCurrentDatabase = FmsConfig.GetStringSetting("CurrentDatabase", string.Empty);

            if (string.IsNullOrEmpty(_freqCurrentDatabase))
            {
                Shared.BuildConnectionString(); // no active database, use default freqmgr.db
                // After this branch _freqCurrentDatabase holds Shared.DbFileName as it is, while a
                // stored bare name gets Shared.DatabasePath prefixed. For example "my.db" becomes
                // Path.Combine(DatabasePath, "my.db").
                _freqCurrentDatabase = Shared.DbFileName; // note: DbFileName may contain subdir name, while _freqCurrentDatabase needs to include path
            }
            else if (string.IsNullOrEmpty(Path.GetDirectoryName(_freqCurrentDatabase)))
            {
                // we now require a fully qualified path name; previous versions may have used just a db name without the path
                _freqCurrentDatabase = Path.Combine(Shared.DatabasePath, _freqCurrentDatabase); // deduce full path
            }

            Shared.CheckDb(_freqCurrentDatabase, false); // make sure at least ONE database exists

            _freqFreqDescFontIsBold = FmsConfig.GetBooleanSetting("FreqDescFontIsBold");
            // This sets the font weight from the bold setting whichever way it is stored.
            _descriptionFontWeight = _freqFreqDescFontIsBold ? FontStyle.Bold : FontStyle.Regular;

            _freqUpdateRadioFromDb = FmsConfig.GetBooleanSetting("UpdateRadioFromDb");
            _freqShowSpectrumInfo = FmsConfig.GetBooleanSetting("FreqSpectrumShowInfo");
            // The stored padding replaces the field's initial value of 1; with no setting it
            // becomes 3.
            _spectrumFreqInfoVertPadding = FmsConfig.GetIntSetting("FreqSpectrumInfoVertPadding", 3);
            // Colors are stored as packed ARGB integers and Color.FromArgb(int) unpacks all four
            // bytes. The GreenYellow default is fully opaque, unlike the alpha-100 brushes set in
            // the field initializers.
            _spectrumFreqInfoTextBrush = new SolidBrush(Color.FromArgb(FmsConfig.GetIntSetting("FreqSpectrumInfoTextColor", Color.GreenYellow.ToArgb())));
            _spectrumFreqInfoLineBrush = new SolidBrush(Color.FromArgb(FmsConfig.GetIntSetting("FreqSpectrumInfoLineColor", Color.GreenYellow.ToArgb())));
            _freqAllowBulkEditDateChange = FmsConfig.GetBooleanSetting("FreqAllowBulkEditDateChange");
        }
        catch (Exception ex)
        {
            // Only the log records the failure; no message box is shown, and fields not yet read
            // keep their earlier values.
            LogError("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(), MethodBase.GetCurrentMethod().Name);
        }
    }
}
