/*
 * Sets up the frequency manager panel when it loads, edits and stores its preferences, shuts it
 * down with the host window, and paints overlays on the spectrum analyzer. Loading hooks the host
 * window's Closing and KeyDown events, reads settings, opens the database connection, builds the
 * scan table columns and registers the custom paint handler. Preferences are copied into a
 * settings object, edited in a dialog, copied back and saved; a changed connection string reloads
 * the data and reopens any open editor windows. Each paint can draw the current description, a
 * dashed target-level line and packed frequency labels with lines down to the axis. Paint and
 * shutdown swallow their exceptions.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PelvaZa.Common;
using SDRSharp.PanView;

namespace PelvaZa.FreqMgr
{
    public sealed partial class FreqMgrPanel
    {
        private void FreqMgrPanelLoad(object sender, EventArgs e) //should be called from UI thread
        {
            try
            {
                // The host form is stored so shutdown and the filter list lookup below can reach
                // it.
                _parentForm = ParentForm;
                _parentForm.Closing += ParentDisposed;
                _parentForm.KeyDown += ParentFormKeyDown;
                _parentFormIcon = _parentForm.Icon;

                GetConfigValues();
                LoadScanGroupList();

                Modes = Shared.GetModesList();

                // The scan action buttons start disabled.
                scanFlagButton.Enabled = false;
                scanLockOutButton.Enabled = false;
                scanSkipButton.Enabled = false;
                scanHoldButton.Enabled = false;

                _queueMgr.WorkerSupportsCancellation = true;
                // Handlers are attached here so the queue worker only runs with the panel loaded.
                _queueMgr.DoWork += QueueMgrDoWork;
                _queueMgr.RunWorkerCompleted += QueueMgrRunWorkerCompleted;

                scanLowerFreqNud.Enter += NudSelectAll;
                scanUpperFreqNud.Enter += NudSelectAll;
                targetDb.Enter += NudSelectAll;
                targetDb.Click += NudSelectAll;
                secDelay.Enter += NudSelectAll;

                scanTargetPanel.Refresh();

                _currDescription = Shared.UnidText;

                GetStepSize();
                SetGroupListSelection(_savedGroupName);

                // Indexed by the minimum-strength bar pattern setting; entry 0 is not used, since
                // pattern 0 is drawn as a full-width line in SpectrumAnalyzerMinStrBar.
                _dashPatterns[0] = new float[] { 96, 1 };
                _dashPatterns[1] = new float[] { 1, 1 };
                _dashPatterns[2] = new float[] { 2, 2 };
                _dashPatterns[3] = new float[] { 2, 5 };
                _dashPatterns[4] = new float[] { 6, 4, 2, 4 };
                _dashPatterns[5] = new float[] { 5, 10 };

                try
                {
                    // attempt to get the filter list from the main SDR# window
                    var tmpList = ((ComboBox)_parentForm.Controls.Find("filterTypeComboBox", true)[0]).Items;
                    // Find returns an empty array when the control is absent, so [0] throws and
                    // the catch below supplies the default list.
                    _filterTypes = tmpList.Cast<object>().Select(i => i.ToString()).ToArray();
                }
                catch (Exception)
                {
                    // if the filter list doesn't load normally, use the default list in PelvaZa.Common
                    _filterTypes = (string[])Shared.FilterTypeArray.Clone();
                }

                _format = new StringFormat
                {
                    Alignment = StringAlignment.Center,
                    Trimming = StringTrimming.EllipsisCharacter,
                    FormatFlags = StringFormatFlags.NoWrap
                };
                // The target level is stored as a positive magnitude, which the level bar adds to
                // the FFT offset.
                _targetDb = (float)Math.Abs(targetDb.Value);

                _isGoodOs = Shared.IsGoodWindowsVersion();
                // Opened before LoadStationTable, which follows and reads from this connection.
                _conn = Shared.GetSqlConnection(_freqCurrentDatabase);
                Shared.BuildStepSizeTable();

                foreach (var column in new[] { "Frequency", "Center", "Mode", "FilterType", "Shift", "ShiftEnabled", "FilterBandwidth", "FilterOrder",
                             "Squelch", "SquelchEnabled", "CWShift", "Id", "Description", "Notes", "Service", "Protocol" })
                {
                    // Text columns are strings; Frequency, Center and Shift are long, since
                    // frequencies in hertz can exceed the int range; the rest are int.
                    var type = column is "Mode" or "FilterType" or "Description" or "Notes" or "Service" or "Protocol" ? typeof(string)
                        : column is "Frequency" or "Center" or "Shift" ? typeof(long) : typeof(int);
                    _scanFreqTable.Columns.Add(new DataColumn(column, type));
                }

                LoadStationTable();
                ProcessFreqChange();

                BuildSpectrumFrequencyList();

                // Registered last, so painting can only start once the fields it reads are set.
                _controlInterface.SpectrumAnalyzerCustomPaint += SpectrumAnalyzerCustomPaint;
                _controlInterface.Perform();

                // Reached only when loading succeeds; after an error the flag keeps its value.
                _inLoadEvent = false;
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred, since it usually names the real
                // cause.
                var message = ex.InnerException?.Message ?? ex.Message;
                var error = "An error occurred.  The error was: \n\r\n\r" + message + "\n\r\n\r" + ex.StackTrace.Trim();

                // A missing SQLite library gets its own plain message instead of the stack trace.
                if (ex.Message.Contains("Could not load file or assembly 'System.Data.SQLite"))
                {
                    error = "Required file System.Data.SQLite.dll could not be opened.  Your installation may be corrupted.\n\r\n\rFrequency Manager + Scanner will be disabled.";
                }

                LogError(error, MethodBase.GetCurrentMethod().Name);
                MessageBox.Show(error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                // Disabling both boxes keeps the panel from running without a working setup.
                fmGroupBox.Enabled = false;
                scanFuncBox.Enabled = false;
            }
        }

        private void EditPreferences(object sender, EventArgs e)
        {
            // Kept so the connection string after the dialog can be compared with it.
            var oldConn = _conn;

            var settings = new PreferencesSettings
            {
                ScanSlowdownMs = _scanSlowdownMs,
                ScanHighResolution = _scanHiRes,
                ScanEnableBenchmark = _scanEnableBenchmark,
                ScanEnableWatchdog = _scanEnableWatchdog,
                ScanEnableCutoff = _scanEnableCutoff,
                FreqCurrentDatabase = _freqCurrentDatabase,
                FreqFreqDescFontIsBold = _freqFreqDescFontIsBold,
                FreqFreqDescColor = _freqFreqDescColor,
                FreqMinSigStrBarPattern = _freqMinSigStrBarPattern,
                FreqMinSigStrBarThickness = (int)_freqMinSigStrBarThickness,
                FreqMonitorClipboard = _freqMonitorClipboard,
                FreqShowMinSigStrBar = _freqShowMinSigStrBar,
                FreqShowSignalDesc = _freqShowSignalDesc,
                FreqUpdateRadioFromDb = _freqUpdateRadioFromDb,
                ScanEnableAudioMute = _scanEnableAudioMute,
                ScanRadioSettleMs = _scanRadioSettleMs,
                ScanFlaggedFreqBackcolor = _scanFlaggedFreqBackColor,
                ScanFlaggedFreqForecolor = _scanFlaggedFreqForecolor,
                ScanLockedFreqBackcolor = _scanLockedFreqBackcolor,
                ScanLockedFreqForecolor = _scanLockedFreqForecolor,
                ScanLogNewFreqs = _scanLogNewFreqs,
                ScanNormalizeFreqs = _scanNormalizeFreqs,
                FreqUnidFoundMessage = _freqUnidFoundMessage,
                FreqUnidText = _freqUnidText,
                ScanSnapToStepSize = _scanSnapToStepSize,
                ScanUpdateDateTime = _scanUpdateDateTime,
                ScanCutoffLockFreqs = _scanCutoffLockFreqs,
                ScanWatchdogSkipSeconds = _scanWatchdogSkipSeconds,
                ScanCutoffSkipSeconds = _scanCutoffSkipSeconds,
                IsScanning = _scanCanScan,
                FreqShowSpectrumInfo = _freqShowSpectrumInfo,
                FreqInfoLineColor = _spectrumFreqInfoLineBrush.Color.ToArgb(),
                FreqInfoTextColor = _spectrumFreqInfoTextBrush.Color.ToArgb(),
                FreqInfoVertPadding = _spectrumFreqInfoVertPadding,
                FreqAllowBulkEditDateChange = _freqAllowBulkEditDateChange
            };

            using (var prefs = new Preferences(settings))
            {
                Shared.ChangeFormColors(prefs, _currThemeName);
                Shared.ChangeControlColors(prefs, prefs.Controls);
                prefs.Icon = _parentFormIcon;
                prefs.StartPosition = FormStartPosition.CenterParent;

                // Cancel leaves every field and saved setting unchanged.
                if (prefs.ShowDialog(this) != DialogResult.OK) return;

                settings = prefs.ConfigData;
                _freqCurrentDatabase = settings.FreqCurrentDatabase;
                _freqFreqDescFontIsBold = settings.FreqFreqDescFontIsBold;
                // The bold flag is turned into the font style the description text uses.
                _descriptionFontWeight = _freqFreqDescFontIsBold ? FontStyle.Bold : FontStyle.Regular;
                _freqMinSigStrBarPattern = settings.FreqMinSigStrBarPattern;
                _freqMinSigStrBarThickness = settings.FreqMinSigStrBarThickness;
                _freqMonitorClipboard = settings.FreqMonitorClipboard;
                _freqShowMinSigStrBar = settings.FreqShowMinSigStrBar;
                _freqShowSignalDesc = settings.FreqShowSignalDesc;
                _freqUnidFoundMessage = settings.FreqUnidFoundMessage;
                _freqUnidText = settings.FreqUnidText;
                _freqUpdateRadioFromDb = settings.FreqUpdateRadioFromDb;
                _scanEnableAudioMute = settings.ScanEnableAudioMute;
                _scanEnableBenchmark = settings.ScanEnableBenchmark;
                _scanEnableWatchdog = settings.ScanEnableWatchdog;
                _scanEnableCutoff = settings.ScanEnableCutoff;
                _scanFlaggedFreqBackColor = settings.ScanFlaggedFreqBackcolor;
                _scanFlaggedFreqForecolor = settings.ScanFlaggedFreqForecolor;
                _scanHiRes = settings.ScanHighResolution;
                _scanLockedFreqBackcolor = settings.ScanLockedFreqBackcolor;
                _scanLockedFreqForecolor = settings.ScanLockedFreqForecolor;
                _scanLogNewFreqs = settings.ScanLogNewFreqs;
                _scanNormalizeFreqs = settings.ScanNormalizeFreqs;
                _scanRadioSettleMs = settings.ScanRadioSettleMs;
                _scanSlowdownMs = settings.ScanSlowdownMs;
                _scanSnapToStepSize = settings.ScanSnapToStepSize;
                _scanUpdateDateTime = settings.ScanUpdateDateTime;
                _scanCutoffLockFreqs = settings.ScanCutoffLockFreqs;
                _scanWatchdogSkipSeconds = settings.ScanWatchdogSkipSeconds;
                _scanCutoffSkipSeconds = settings.ScanCutoffSkipSeconds;

                // The colour string is kept in a local for building the description brush and bar
                // pen after the database switch.
                var currentDesc = _freqFreqDescColor = settings.FreqFreqDescColor;

                // New brushes replace the old ones, so later paints use the new colours.
                _spectrumFreqInfoLineBrush = new SolidBrush(Color.FromArgb(settings.FreqInfoLineColor));
                _spectrumFreqInfoTextBrush = new SolidBrush(Color.FromArgb(settings.FreqInfoTextColor));

                _spectrumFreqInfoVertPadding = settings.FreqInfoVertPadding;
                _freqShowSpectrumInfo = settings.FreqShowSpectrumInfo;
                // Rebuilt here so that switching spectrum info on fills the label list immediately.
                BuildSpectrumFrequencyList();
                // Read by the Edit form's bulk mode when it decides whether Date can be changed.
                _freqAllowBulkEditDateChange = settings.FreqAllowBulkEditDateChange;

                // Every preference is written to the config store so it survives a restart; the
                // two info colours are stored as ARGB integers.
                FmsConfig.SaveSetting("CurrentDatabase", _freqCurrentDatabase);
                FmsConfig.SaveSetting("FlaggedFreqBackColor", _scanFlaggedFreqBackColor);
                FmsConfig.SaveSetting("FlaggedFreqForeColor", _scanFlaggedFreqForecolor);
                FmsConfig.SaveSetting("FreqDescColor", _freqFreqDescColor);
                FmsConfig.SaveSetting("FreqDescFontIsBold", _freqFreqDescFontIsBold);
                FmsConfig.SaveSetting("LockedFreqBackColor", _scanLockedFreqBackcolor);
                FmsConfig.SaveSetting("LockedFreqForeColor", _scanLockedFreqForecolor);
                FmsConfig.SaveSetting("MinSigStrBarPattern", _freqMinSigStrBarPattern);
                FmsConfig.SaveSetting("MinSigStrBarThickness", _freqMinSigStrBarThickness);
                FmsConfig.SaveSetting("MonitorClipboard", _freqMonitorClipboard);
                FmsConfig.SaveSetting("ScanEnableBenchmark", _scanEnableBenchmark);
                FmsConfig.SaveSetting("ScanEnableAudioMute", _scanEnableAudioMute);
                FmsConfig.SaveSetting("ScanEnableWatchdog", _scanEnableWatchdog);
                FmsConfig.SaveSetting("ScanEnableCutoff", _scanEnableCutoff);
                FmsConfig.SaveSetting("ScanHighResolution", _scanHiRes);
                FmsConfig.SaveSetting("ScanLogNewFreqs", _scanLogNewFreqs);
                FmsConfig.SaveSetting("ScanNormalizeFreqs", _scanNormalizeFreqs);
                FmsConfig.SaveSetting("ScanRadioSettleMs", _scanRadioSettleMs);
                FmsConfig.SaveSetting("ScanSlowdownMs", _scanSlowdownMs);
                FmsConfig.SaveSetting("ScanSnapToStepSize", _scanSnapToStepSize);
                FmsConfig.SaveSetting("ScanUpdateDateTime", _scanUpdateDateTime);
                FmsConfig.SaveSetting("ScanCutoffLockFreqs", _scanCutoffLockFreqs);
                FmsConfig.SaveSetting("ScanWatchdogSkipSeconds", _scanWatchdogSkipSeconds);
                FmsConfig.SaveSetting("ScanCutoffSkipSeconds", _scanCutoffSkipSeconds);
                FmsConfig.SaveSetting("ShowMinSigStrBar", _freqShowMinSigStrBar);
                FmsConfig.SaveSetting("ShowSignalDesc", _freqShowSignalDesc);
                FmsConfig.SaveSetting("UnidFoundMessage", _freqUnidFoundMessage);
                FmsConfig.SaveSetting("UnidText", _freqUnidText);
                FmsConfig.SaveSetting("UpdateRadioFromDb", _freqUpdateRadioFromDb);
                FmsConfig.SaveSetting("FreqSpectrumShowInfo", _freqShowSpectrumInfo);
                FmsConfig.SaveSetting("FreqSpectrumInfoTextColor", settings.FreqInfoTextColor);
                FmsConfig.SaveSetting("FreqSpectrumInfoLineColor", settings.FreqInfoLineColor);
                FmsConfig.SaveSetting("FreqSpectrumInfoVertPadding", _spectrumFreqInfoVertPadding);
                FmsConfig.SaveSetting("FreqAllowBulkEditDateChange", _freqAllowBulkEditDateChange);

                // Rebuilt after CurrentDatabase is saved, so the new string reflects the chosen
                // database.
                Shared.BuildConnectionString();

                var newConn = Shared.GetSqlConnection(_freqCurrentDatabase);
                // The connection strings are compared, not the database names, because
                // BuildConnectionString above may have changed other parts of the string.
                if (oldConn.ConnectionString != newConn.ConnectionString)
                {
                    // Reloading the station table, groups and current frequency from the new
                    // connection can take a while.
                    Cursor = Cursors.WaitCursor;
                    _conn = newConn;
                    LoadStationTable();
                    LoadScanGroupList();
                    ProcessFreqChange();

                    // The open browse window and editors are closed and reopened, so they read
                    // from the new database instead of keeping rows from the old one.
                    if (BrowseForm != null)
                    {
                        // The first call closes the open browse window and the second opens it
                        // again on the new data.
                        BrowseButtonClick(this, EventArgs.Empty);
                        Thread.Sleep(1);
                        BrowseButtonClick(this, EventArgs.Empty);
                    }

                    if (_serviceForm != null)
                    {
                        // Each editor is closed, its field cleared, and a new one opened through
                        // its usual handler.
                        _serviceForm.CloseServices();
                        _serviceForm = null;
                        EditServices(this, EventArgs.Empty);
                    }

                    if (_groupForm != null)
                    {
                        _groupForm.CloseGroups();
                        _groupForm = null;
                        EditGroups(this, EventArgs.Empty);
                    }

                    if (_protocolForm != null)
                    {
                        _protocolForm.CloseProtocols();
                        _protocolForm = null;
                        EditProtocols(this, EventArgs.Empty);
                    }

                    Cursor = Cursors.Default;
                }

                // The clipboard listener is only used on OS versions that passed the earlier
                // check.
                if (_isGoodOs)
                {
                    // Added or removed here so a change to the clipboard setting takes effect at
                    // once.
                    if (_freqMonitorClipboard)
                        Shared.AddClipboardListener(Handle);
                    else
                        Shared.RemoveClipboardListener(Handle);
                }

                if (BrowseForm != null)
                {
                    // The open browse window picks up the new flagged and locked colours without
                    // reopening.
                    BrowseForm.SetFlaggedColors(_scanFlaggedFreqForecolor, _scanFlaggedFreqBackColor);
                    BrowseForm.SetLockedColors(_scanLockedFreqForecolor, _scanLockedFreqBackcolor);
                }

                // Rebuilt from the saved colour string and the new bar thickness.
                _descriptionBrush = new SolidBrush(Shared.GetColorFromString(currentDesc));
                _sigStrengthBarPen = new Pen(Shared.GetColorFromString(currentDesc), _freqMinSigStrBarThickness);
                // Text rectangles are measured again because the font weight may have changed.
                CalcSpectrumAnalyzerTextRectangles();

                _controlInterface.Perform();
            }
        }

        /// <summary>
        /// Runs on the host form's Closing event.
        /// </summary>
        private void ParentDisposed(object sender, EventArgs e)
        {
            try
            {
                // Flags are cleared before the timers stop, so scanning code that checks them
                // stops starting new work.
                _formClosing = true;
                _isScanning = false;
                _scanCanScan = false;

                _scanWatchdog.Stop();
                _scanCutoff.Stop();

                _scanBenchmarkTimer.Stop();
                _queueTimer.Stop();

                // Open child windows are closed with the host.
                BrowseForm?.CloseBrowseWindow();

                _groupForm?.CloseGroups();
                _serviceForm?.CloseServices();
                _protocolForm?.CloseProtocols();

                // Removed only when it was added, on a supported OS with clipboard monitoring on.
                if (_isGoodOs && _freqMonitorClipboard)
                    Shared.RemoveClipboardListener(Handle);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Called on each spectrum repaint; each overlay is drawn only when its setting is on.
        /// </summary>
        private void SpectrumAnalyzerCustomPaint(object sender, CustomPaintEventArgs e)
        {
            try
            {
                // The latest paint arguments are kept in a field.
                _spectrumGraphics = e;
                // The text rectangles are measured from the spectrum, so the first paint that
                // brings it measures them.
                var first = _spectrum == null;
                _spectrum = (SpectrumAnalyzer)sender;
                if (first) CalcSpectrumAnalyzerTextRectangles();

                // The grid leaves 30 px at the top and 30 px at the bottom, which gives the 60.
                var gridHeight = _spectrum.Height - 60;

                if (_freqShowSignalDesc && _currDescription != null)
                {
                    SpectrumAnalyzerFreqDesc(e);
                }

                // The bar is drawn only when the FFT offset is at least the target value.
                if (_freqShowMinSigStrBar && !(_controlInterface.FFTOffset < (double)targetDb.Value))
                {
                    SpectrumAnalyzerMinStrBar(e, gridHeight);
                }

                if (_freqShowSpectrumInfo)
                {
                    SpectrumAnalyzerFreqShow(e);
                }
            }
            catch
            {
                // ignore
            }
        }

        /// <summary>
        /// Packs frequency labels into rows so they do not overlap, then draws each label with a
        /// line down to the axis.
        /// </summary>
        private void SpectrumAnalyzerFreqShow(CustomPaintEventArgs e)
        {
            // Each entry holds the right edge, in pixels, of the last label placed in that row;
            // row 0 starts empty at x 0.
            _usedSpectrumFreqDataPoints.Clear();
            _usedSpectrumFreqDataPoints.Add(0);
            var charWidth = e.Graphics.MeasureString("X", _spectrumFreqDataFont, _spectrum.Width, _spectrumFreqDataTextFormat).Width;
            int halfCharHeight = (int)e.Graphics.MeasureString("X", _spectrumFreqDataFont).Height / 2;
            // A padding setting of 5 gives 1.5, so rows sit one and a half label heights apart.
            double vertPadding = 1 + _spectrumFreqInfoVertPadding * 0.1;

            // The list is walked while holding the lock, so code that takes the same lock cannot
            // change it during painting.
            lock (_freqShowLocker)
            {
                foreach (var freq in _displayFrequencies)
                {
                    var freqPoint = (int)_spectrum.FrequencyToPoint(freq.Frequency);
                    var strSize = e.Graphics.MeasureString(freq.Data, _spectrumFreqDataFont, _spectrum.Width, _spectrumFreqDataTextFormat);
                    // A label at or left of the centre starts at its frequency and extends right;
                    // one right of the centre ends at its frequency, which keeps labels toward the
                    // middle.
                    var strStart = new Point
                    {
                        X = freq.Frequency <= _spectrum.CenterFrequency ? freqPoint : (int)(freqPoint - strSize.Width)
                    };

                    //find available row to put this one
                    foreach (var item in _usedSpectrumFreqDataPoints.Select((value, key) => new { value, key }))
                    {
                        // A label goes into the first row whose last label ends more than one
                        // character width to its left.
                        if (strStart.X > (item.value + charWidth))
                        {
                            // With a label height of 12 and a padding of 1.5, row 2 lands at 30 +
                            // 12 × 2 × 1.5 = 66 px.
                            strStart.Y = (int)Math.Min(30 + strSize.Height * item.key * vertPadding, _spectrum.Height - 30);
                            _usedSpectrumFreqDataPoints[item.key] = strStart.X + strSize.Width;
                            break;
                        }

                        if (item.key != _usedSpectrumFreqDataPoints.Count - 1)
                        {
                            continue;
                        }

                        // No existing row has room, so the label opens a new row below the last
                        // one.
                        strStart.Y = (int)Math.Min(30 + strSize.Height * (item.key + 1) * vertPadding, _spectrum.Height - 30);
                        _usedSpectrumFreqDataPoints.Add(strStart.X + strSize.Width);
                        break;
                    }

                    // Labels that would start inside the 30 px left margin, or fall into the
                    // bottom 60 px, are skipped. They still claim their row slot in the packing.
                    if (strStart.X < 30 || strStart.Y >= _spectrum.Height - 60)
                    {
                        continue;
                    }

                    // The line starts at half the label height, level with the text's middle.
                    var linePoint0 = new Point(freqPoint, strStart.Y + halfCharHeight);
                    var linePoint1 = new Point(freqPoint, _spectrum.Height - 30);

                    //draw a vertical line from sd# to x axis
                    using var linePen = new Pen(_spectrumFreqInfoLineBrush);
                    e.Graphics.DrawLine(linePen, linePoint0, linePoint1);

                    if (freq.Frequency <= _spectrum.CenterFrequency)
                    {
                        // A short tick points toward the text, which is drawn 5 px from the line.
                        e.Graphics.DrawLine(linePen, linePoint0, new Point(linePoint0.X + 4, linePoint0.Y));
                        e.Graphics.DrawString(freq.Data, _spectrumFreqDataFont, _spectrumFreqInfoTextBrush,
                            new Point(strStart.X + 5, strStart.Y), _spectrumFreqDataTextFormat);
                    }
                    else
                    {
                        e.Graphics.DrawLine(linePen, new Point(linePoint0.X - 5, linePoint0.Y), linePoint0);
                        e.Graphics.DrawString(freq.Data, _spectrumFreqDataFont, _spectrumFreqInfoTextBrush,
                            new Point(strStart.X - 5, strStart.Y), _spectrumFreqDataTextFormat);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a horizontal line at the target level, scaled from decibels to pixels across the
        /// grid height.
        /// </summary>
        private void SpectrumAnalyzerMinStrBar(CustomPaintEventArgs e, int gridHeight)
        {
            //draw a line at the set level (useful in determining NFA settings)
            float targetdbPoint = 30 + gridHeight / (float)_spectrum.DisplayRange * (_targetDb + _controlInterface.FFTOffset) - 1;

            //quick exit if line will be off the bottom.
            if (targetdbPoint > 30 + gridHeight)
            {
                return;
            }

            // The line runs from the left margin at x 30 to 30 px short of the right edge.
            var width = _spectrum.Width - 30;

            if (_freqMinSigStrBarPattern > 0)
            {
                try
                {
                    // A pattern number outside the table throws; the catch keeps the pen's
                    // previous dash pattern.
                    _sigStrengthBarPen.DashPattern = _dashPatterns[_freqMinSigStrBarPattern];
                }
                catch
                {
                    //ignore
                }
            }
            else
            {
                // A dash as long as the line with a 1 px gap looks like a solid line.
                _sigStrengthBarPen.DashPattern = new[] { width, 1F };
            }

            e.Graphics.DrawLine(_sigStrengthBarPen, 30, targetdbPoint, width, targetdbPoint);
        }
    }
}
