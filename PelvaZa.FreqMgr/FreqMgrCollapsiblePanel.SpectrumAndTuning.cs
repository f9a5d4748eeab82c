/*
 * Handles the preferences dialog, shutdown of the parent, custom drawing on the SDR spectrum
 * analyzer, and lookups of the tuned frequency in the station table. ControlPropertyChanged
 * receives radio property changes. A Frequency change goes to ProcessFreqChange, which finds
 * matching station rows, applies their radio settings and raises FreqDataChanged. A
 * CenterFrequency change rebuilds _displayFrequencies, which the paint handler later draws under
 * _freqShowLocker. EditPreferences copies fields into a settings object, shows the dialog, writes
 * the edited values back and saves them through Config. It reloads data if the database connection
 * string changed, and it rebuilds the brushes and pen that the paint methods use.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using PelvaZa.Common;
using SDRSharp.PanView;
using SDRSharp.Radio;
using SD = PelvaZa.Common.Shared;

namespace PelvaZa.FreqMgr;

public sealed partial class FreqMgrCollapsiblePanel
{
    #region Event Handlers
    /// <summary>
    /// Round-trips every preference through the Preferences dialog. On OK it updates the fields,
    /// persists them, reconnects if the database changed, and refreshes the open child forms, the
    /// clipboard listener and the paint brushes. On cancel nothing changes.
    /// </summary>
    private void EditPreferences(object sender, EventArgs e)
    {
        // Captured before the dialog opens so its connection string can later be compared with the
        // one built from the newly chosen database.
        var oldConn = _conn;

        // Snapshot of the current field values that the dialog edits. The bar thickness is cast to
        // int for the dialog, and the two info colours are passed as ARGB integers taken from
        // their brushes.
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

        // The dialog lives in the _prefs field for the duration of the using block and is disposed
        // when the block ends. On cancel the field is cleared and the method returns before any
        // field or setting is touched.
        using (_prefs = new Preferences(settings))
        {
            SD.ChangeColors(_prefs.Controls);
            _prefs.MakeLineSamples();
            _prefs.Icon = _parentFormIcon;
            _prefs.StartPosition = FormStartPosition.CenterParent;

            // ReSharper disable once LocalizableElement
            if (_prefs.ShowDialog(this) != DialogResult.OK)
            {
                _prefs = null;
                return;
            }

            // The dialog's ConfigData carries the edited values, which are copied back field by
            // field in the lines below.
            settings = _prefs.ConfigData;
            _freqCurrentDatabase = settings.FreqCurrentDatabase;
            _freqFreqDescFontIsBold = settings.FreqFreqDescFontIsBold;
            // The bold flag is turned into the FontStyle that SpectrumAnalyzerFreqDesc uses when
            // it creates _boldFont on each paint.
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

            // The description colour string is kept in a local so the brush and pen rebuilt at the
            // end of the method use the newly chosen colour.
            var currentDesc = _freqFreqDescColor = settings.FreqFreqDescColor;

            // New brushes are built from the ARGB integers, so a colour survives the
            // ToArgb/FromArgb round trip unchanged.
            _spectrumFreqInfoLineBrush = new SolidBrush(Color.FromArgb(settings.FreqInfoLineColor));
            _spectrumFreqInfoTextBrush = new SolidBrush(Color.FromArgb(settings.FreqInfoTextColor));

            _spectrumFreqInfoVertPadding = settings.FreqInfoVertPadding;
            _freqShowSpectrumInfo = settings.FreqShowSpectrumInfo;
            // Runs after _freqShowSpectrumInfo is updated, so turning the info display on fills
            // the label list at once. With the option off the call returns immediately.
            BuildSpectrumFrequencyList();
            _freqAllowBulkEditDateChange = settings.FreqAllowBulkEditDateChange;

            // Each preference is persisted under a fixed key. The two info colours are stored as
            // the raw ARGB integers from the dialog, not as the brushes.
            Config.SaveSetting("CurrentDatabase", _freqCurrentDatabase);
            Config.SaveSetting("FlaggedFreqBackColor", _scanFlaggedFreqBackColor);
            Config.SaveSetting("FlaggedFreqForeColor", _scanFlaggedFreqForecolor);
            Config.SaveSetting("FreqDescColor", _freqFreqDescColor);
            Config.SaveSetting("FreqDescFontIsBold", _freqFreqDescFontIsBold);
            Config.SaveSetting("LockedFreqBackColor", _scanLockedFreqBackcolor);
            Config.SaveSetting("LockedFreqForeColor", _scanLockedFreqForecolor);
            Config.SaveSetting("MinSigStrBarPattern", _freqMinSigStrBarPattern);
            Config.SaveSetting("MinSigStrBarThickness", _freqMinSigStrBarThickness);
            Config.SaveSetting("MonitorClipboard", _freqMonitorClipboard);
            Config.SaveSetting("ScanEnableBenchmark", _scanEnableBenchmark);
            Config.SaveSetting("ScanEnableAudioMute", _scanEnableAudioMute);
            Config.SaveSetting("ScanEnableWatchdog", _scanEnableWatchdog);
            Config.SaveSetting("ScanEnableCutoff", _scanEnableCutoff);
            Config.SaveSetting("ScanHighResolution", _scanHiRes);
            Config.SaveSetting("ScanLogNewFreqs", _scanLogNewFreqs);
            Config.SaveSetting("ScanNormalizeFreqs", _scanNormalizeFreqs);
            Config.SaveSetting("ScanRadioSettleMs", _scanRadioSettleMs);
            Config.SaveSetting("ScanSlowdownMs", _scanSlowdownMs);
            Config.SaveSetting("ScanSnapToStepSize", _scanSnapToStepSize);
            Config.SaveSetting("ScanUpdateDateTime", _scanUpdateDateTime);
            Config.SaveSetting("ScanCutoffLockFreqs", _scanCutoffLockFreqs);
            Config.SaveSetting("ScanWatchdogSkipSeconds", _scanWatchdogSkipSeconds);
            Config.SaveSetting("ScanCutoffSkipSeconds", _scanCutoffSkipSeconds);
            Config.SaveSetting("ShowMinSigStrBar", _freqShowMinSigStrBar);
            Config.SaveSetting("ShowSignalDesc", _freqShowSignalDesc);
            Config.SaveSetting("UnidFoundMessage", _freqUnidFoundMessage);
            Config.SaveSetting("UnidText", _freqUnidText);
            Config.SaveSetting("UpdateRadioFromDb", _freqUpdateRadioFromDb);
            Config.SaveSetting("FreqSpectrumShowInfo", _freqShowSpectrumInfo);
            Config.SaveSetting("FreqSpectrumInfoTextColor", settings.FreqInfoTextColor);
            Config.SaveSetting("FreqSpectrumInfoLineColor", settings.FreqInfoLineColor);
            Config.SaveSetting("FreqSpectrumInfoVertPadding", _spectrumFreqInfoVertPadding);
            Config.SaveSetting("FreqAllowBulkEditDateChange", _freqAllowBulkEditDateChange);

            // The shared connection string is rebuilt before a connection is requested for the
            // chosen database, so the comparison below sees the new value.
            SD.BuildConnectionString();

            var newConn = SD.GetSqlConnection(_freqCurrentDatabase);
            // Only a changed connection string triggers the reload. Changing other preferences
            // leaves the loaded tables and open editor forms as they are.
            if (oldConn.ConnectionString != newConn.ConnectionString)
            {
                Cursor = Cursors.WaitCursor;
                // _conn is replaced first because the station table and scan group list are
                // reloaded from it right after.
                _conn = SD.GetSqlConnection(_freqCurrentDatabase);
                LoadStationTable();
                LoadScanGroupList();

                // The browse button is unchecked and checked again so its checked-state change
                // runs twice and the browse view is opened anew on the new data.
                if (browseButton.Checked)
                {
                    browseButton.Checked = false;
                    Thread.Sleep(1);
                    browseButton.Checked = true;
                }

                // Each open editor form is closed, its field is cleared, and the editor is
                // reopened through the same handler used for a user request, so it reads from the
                // new connection.
                if (_serviceForm != null)
                {
                    _serviceForm.CloseServices();
                    _serviceForm = null;

                    Thread.Sleep(1);
                    EditServices(new object(), new EventArgs());
                }

                if (_groupForm != null)
                {
                    _groupForm.CloseGroups();
                    _groupForm = null;

                    Thread.Sleep(1);
                    EditGroups(new object(), new EventArgs());
                }

                if (_protocolForm != null)
                {
                    _protocolForm.CloseProtocols();
                    _protocolForm = null;

                    Thread.Sleep(1);
                    EditProtocols(new object(), new EventArgs());
                }

                Cursor = Cursors.Default;
            }

            // The clipboard listener is only registered or removed when _isGoodOs is set. The
            // monitor preference decides which of the two happens.
            if (_isGoodOs)
            {
                if (_freqMonitorClipboard)
                    SD.AddClipboardListener(Handle);
                else
                    SD.RemoveClipboardListener(Handle);
            }

            // An open browse form is given the new flagged and locked row colours, since it keeps
            // its own copies.
            if (_browseForm != null)
            {
                _browseForm.SetFlaggedColors(_scanFlaggedFreqForecolor, _scanFlaggedFreqBackColor);
                _browseForm.SetLockedColors(_scanLockedFreqForecolor, _scanLockedFreqBackcolor);
            }

            _controlInterface.Perform();

            // The description brush and the minimum-signal bar pen are rebuilt from the saved
            // colour string. The pen width comes from the new bar thickness.
            _descriptionBrush = new SolidBrush(SD.GetColorFromString(currentDesc));
            _sigStrengthBarPen = new Pen(SD.GetColorFromString(currentDesc), _freqMinSigStrBarThickness);
        }
    }

    /// <summary>
    /// Tears everything down when the parent goes away. _formClosing is set first so
    /// ProcessFreqChange returns early during teardown. Scanning is then switched off, the timers
    /// are stopped and the child forms are closed before the application exits. Any exception is
    /// swallowed so a failure part way through does not surface during shutdown.
    /// </summary>
    private void ParentDisposed(object sender, EventArgs e)
    {
        try
        {
            _formClosing = true;
            scanButton.Checked = false;
            _scanCanScan = false;

            _scanWatchdog.Stop();
            _scanCutoff.Stop();

            _scanBenchmarkTimer.Stop();
            _queueTimer.Stop();

            _browseForm?.CloseBrowse();

            _groupForm?.CloseGroups();
            _serviceForm?.CloseServices();
            _protocolForm?.CloseProtocols();

            if (_freqMonitorClipboard)
                SD.RemoveClipboardListener(Handle);

            Application.Exit();
        }
        catch
        {
            // ignored
        }
    }

    /// <summary>
    /// Entry point for drawing over the spectrum. It stores the paint args and analyzer in fields
    /// that the three drawing helpers read through _spectrum, and each overlay is gated by its own
    /// preference. Exceptions are swallowed so an overlay failure never breaks the host's paint.
    /// </summary>
    private void SpectrumAnalyzerCustomPaint(object sender, CustomPaintEventArgs e)
    {
        try
        {
            _panPaint = e;
            _spectrum = (SpectrumAnalyzer)sender;

            var gridHeight = _spectrum.Height - 60; //30 for the x axis above 0 and 30 below (-db +db).

            if (_freqShowSignalDesc && _currDescription != null)
            {
                SpectrumAnalyzerFreqDesc(e);
            }

            // The minimum-signal bar is drawn only when FFTOffset is at or above the targetDb
            // control value. Writing the test as a negated less-than also lets a NaN offset pass.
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
    /// Lays out frequency labels in stacked rows so they do not overlap.
    /// _usedSpectrumFreqDataPoints holds the right edge of the last label placed in each row. It is
    /// seeded with 0 so row 0 always exists. Labels left of or at the centre frequency start at
    /// their frequency point, and labels to the right end there, so text always extends toward the
    /// centre.
    /// </summary>
    private void SpectrumAnalyzerFreqShow(CustomPaintEventArgs e)
    {
        _usedSpectrumFreqDataPoints.Clear();
        _usedSpectrumFreqDataPoints.Add(0);
        var charWidth = e.Graphics.MeasureString("X", _spectrumFreqDataFont, _spectrum.Width, _spectrumFreqDataTextFormat)
            .Width;
        int halfCharHeight = (int)e.Graphics.MeasureString("X", _spectrumFreqDataFont).Height / 2;
        // Row spacing multiplier. For example, a padding setting of 5 gives 1 + 0.5 = 1.5 times
        // the text height between rows.
        double vertPadding = 1 + _spectrumFreqInfoVertPadding * 0.1;

        lock (_freqShowLocker)
        {
            // Read under the same lock BuildSpectrumFrequencyList holds while rebuilding the list,
            // so painting never sees a half-filled list.
            foreach (var freq in _displayFrequencies)
            {
                var freqPoint = (int)_spectrum.FrequencyToPoint(freq.Frequency);
                var strSize = e.Graphics.MeasureString(freq.Data, _spectrumFreqDataFont, _spectrum.Width, _spectrumFreqDataTextFormat);
                var strStart = new Point
                {
                    X = freq.Frequency <= _spectrum.CenterFrequency ? freqPoint : (int)(freqPoint - strSize.Width)
                };

                //find available row to put this one
                foreach (var item in _usedSpectrumFreqDataPoints.Select((value, key) => new { value, key }))
                {
                    // A label goes in the first row whose last right edge plus one character width
                    // lies left of the label's start. For example, with height 12, row 2 and
                    // multiplier 1.5, Y = 30 + 12 × 2 × 1.5 = 66, clamped to Height - 30.
                    if (strStart.X > (item.value + charWidth))
                    {
                        strStart.Y = (int)Math.Min(30 + strSize.Height * item.key * vertPadding, _spectrum.Height - 30);
                        _usedSpectrumFreqDataPoints[item.key] = strStart.X + strSize.Width;
                        break;
                    }

                    // Rows other than the last are simply passed over. Only when the last row is
                    // also full does the code fall through to open a new row.
                    if (item.key != _usedSpectrumFreqDataPoints.Count - 1)
                    {
                        continue;
                    }

                    // A new row is appended below the existing ones and records this label's right
                    // edge as its occupancy.
                    strStart.Y =
                        (int)Math.Min(30 + strSize.Height * (item.key + 1) * vertPadding,
                            _spectrum.Height - 30);

                    _usedSpectrumFreqDataPoints.Add(strStart.X + strSize.Width);
                    break;
                }

                // Labels that start inside the 30-pixel left margin, or whose row lands at or
                // below Height - 60, are skipped. Any row clamped to Height - 30 therefore always
                // falls here and is not drawn.
                if (strStart.X < 30 || strStart.Y >= _spectrum.Height - 60)
                {
                    continue;
                }

                // The leader line runs from the middle of the label's text height straight down to
                // the x axis at Height - 30.
                var linePoint0 = new Point(freqPoint, strStart.Y + halfCharHeight);
                var linePoint1 = new Point(freqPoint, _spectrum.Height - 30);

                //draw a vertical line from sd# to x axis
                using var linePen = new Pen(_spectrumFreqInfoLineBrush);
                e.Graphics.DrawLine(linePen, linePoint0, linePoint1);

                // Labels on the left get a 4-pixel tick to the right with text offset +5. Labels
                // on the right get a 5-pixel tick to the left with text offset -5, so the tick
                // joins the line to the text.
                if (freq.Frequency <= _spectrum.CenterFrequency)
                {
                    e.Graphics.DrawLine(linePen, linePoint0,
                        new Point(linePoint0.X + 4, linePoint0.Y));
                    e.Graphics.DrawString(freq.Data, _spectrumFreqDataFont, _spectrumFreqInfoTextBrush,
                        new Point(strStart.X + 5, strStart.Y), _spectrumFreqDataTextFormat);
                }
                else
                {
                    e.Graphics.DrawLine(linePen, new Point(linePoint0.X - 5, linePoint0.Y),
                        linePoint0);
                    e.Graphics.DrawString(freq.Data, _spectrumFreqDataFont, _spectrumFreqInfoTextBrush,
                        new Point(strStart.X - 5, strStart.Y), _spectrumFreqDataTextFormat);
                }
            }
        }
    }

    /// <summary>
    /// Draws a horizontal line at the target level. Its Y position is 30 + (gridHeight /
    /// DisplayRange) × (_targetDb + FFTOffset) - 1. For example, gridHeight 300, DisplayRange 100,
    /// _targetDb 40 and offset 0 give 30 + 3 × 40 - 1 = 149.
    /// </summary>
    private void SpectrumAnalyzerMinStrBar(CustomPaintEventArgs e, int gridHeight)
    {
        //draw a line at the set level (useful in determining NFA settings)
        float targetdbPoint = ((30 + ((gridHeight / (float)_spectrum.DisplayRange) * (_targetDb + _controlInterface.FFTOffset))) - 1);

        //quick exit if line will be off the bottom.
        if (targetdbPoint > (30 + gridHeight))
        {
            return;
        }

        var width = _spectrum.Width - 30;

        // A pattern above 0 indexes _dashPatterns. An index outside the array throws, and the
        // exception is swallowed, so the pen keeps whatever dash pattern it had before.
        if (_freqMinSigStrBarPattern > 0)
        {
            try
            {
                _sigStrengthBarPen.DashPattern = _dashPatterns[_freqMinSigStrBarPattern];
            }
            catch
            {
                //ignore
            }
        }
        else
        {
            // Pattern 0 uses a single dash as long as the drawn width followed by a gap of 1,
            // which makes the line look solid.
            _sigStrengthBarPen.DashPattern = new[] { width, 1F };
        }

        // The line spans from x = 30 to Width - 30, leaving the same margin on both sides.
        e.Graphics.DrawLine(_sigStrengthBarPen, 30, targetdbPoint, width, targetdbPoint);
    }

    /// <summary>
    /// Draws the top status strip. The fonts are disposed and recreated on every paint. The cells
    /// are laid out right to left from 30 pixels before the right edge: C, W, T and M indicators,
    /// then a dB readout sized for "[-8888dBFS]". The description takes the remaining width
    /// starting at x = 0.
    /// </summary>
    private void SpectrumAnalyzerFreqDesc(CustomPaintEventArgs e)
    {
        _timerFont?.Dispose();
        _boldFont?.Dispose();
        _timerFont = new Font(_spectrum.Font.FontFamily, 6.0F);
        _boldFont = new Font(_spectrum.Font, _descriptionFontWeight);

        var cT = TextRenderer.MeasureText("C", _timerFont).Width;
        _cutoffRect = new Rectangle(_spectrum.Width - 30 - cT, 8, cT, _timerFont.Height);

        var wDT = TextRenderer.MeasureText("W", _timerFont).Width;
        _watchdogRect = new Rectangle(_cutoffRect.Left - wDT, 8, wDT, _timerFont.Height);

        var tT = TextRenderer.MeasureText("T", _timerFont).Width;
        _timerRect = new Rectangle(_watchdogRect.Left - tT, 8, tT, _timerFont.Height);

        var mT = TextRenderer.MeasureText("M", _timerFont).Width;
        _multiRect = new Rectangle(_timerRect.Left - mT, 8, mT, _timerFont.Height);

        var nT = TextRenderer.MeasureText("[-8888dBFS]", _spectrum.Font).Width;
        _dbRect = new Rectangle(_multiRect.Left - nT, 5, nT, _spectrum.Font.Height);
        _descRect = new Rectangle(0, 5, _dbRect.Left, _spectrum.Font.Height);
        // Every cell is filled with _transparentBrush before any text is drawn into it.
        e.Graphics.FillRectangle(_transparentBrush, _cutoffRect);
        e.Graphics.FillRectangle(_transparentBrush, _watchdogRect);
        e.Graphics.FillRectangle(_transparentBrush, _timerRect);
        e.Graphics.FillRectangle(_transparentBrush, _multiRect);
        e.Graphics.FillRectangle(_transparentBrush, _dbRect);
        e.Graphics.FillRectangle(_transparentBrush, _descRect);

        e.Graphics.DrawString(_currDescription ?? "", _boldFont, _descriptionBrush, _descRect, _format);

        // The indicators and dB readout appear only while the radio plays, the current level is
        // below 0 dBFS and scanning is on. Each letter is shown only while its flag is set or its
        // stopwatch is running.
        if (_controlInterface.IsPlaying && !(_scanCurrentdB >= 0) && IsScanning)
        {
            if (_scanMultipleRecordsExist)
            {
                e.Graphics.DrawString("M", _timerFont, _descriptionBrush, _multiRect, _format);
            }

            if (_scanNotBusyTimer.IsRunning)
            {
                e.Graphics.DrawString("T", _timerFont, _descriptionBrush, _timerRect, _format);
            }

            if (_scanWatchdog.IsRunning)
            {
                e.Graphics.DrawString("W", _timerFont, _descriptionBrush, _watchdogRect, _format);
            }

            if (_scanCutoff.IsRunning)
            {
                e.Graphics.DrawString("C", _timerFont, _descriptionBrush, _cutoffRect, _format);
            }

            e.Graphics.DrawString($@"[{_scanCurrentdB}dBFS]", _boldFont, _descriptionBrush, _dbRect, _format);
        }
    }

    /// <summary>
    /// Dispatches host radio property changes by name. Names that match no case still reach
    /// SetRbTabColors at the end.
    /// </summary>
    private void ControlPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            // A theme change recolours this panel and every open editor form through the shared
            // colour helper.
            case "ThemeIsDark":
                SD.ThemeIsDark = _controlInterface.ThemeIsDark;
                SD.ChangeColors(Controls);

                if (_groupForm != null)
                {
                    SD.ChangeColors(_groupForm.Controls);
                }

                if (_protocolForm != null)
                {
                    SD.ChangeColors(_protocolForm.Controls);
                }

                if (_serviceForm != null)
                {
                    SD.ChangeColors(_serviceForm.Controls);
                }

                break;
            case "CenterFrequency":
                BuildSpectrumFrequencyList();
                break;
            // The lookup runs under a lock on _stationTable, and only when the scanner is not busy
            // and the table has rows. CurrFreq is updated in every case.
            case "Frequency":
                lock (_stationTable)
                {
                    if (!_scanBusyScanning && _stationTable.Rows.Count > 0)
                    {
                        ProcessFreqChange();
                    }
                }

                CurrFreq = _controlInterface.Frequency;
                break;
            // Stopping the radio stops the queue timer and clears both the scan flag and the scan
            // button.
            case "StopRadio":
                _queueTimer.Stop();
                _scanCanScan = false;
                scanButton.Checked = false;
                break;
            case "TunableBandwidth":
                _tunableBandwidth = _controlInterface.TunableBandwidth;
                break;
        }

        SetRbTabColors();
    }

    /// <summary>
    /// Timer callback that clears the recursion guard, so a pending suppression does not outlive
    /// the timer interval.
    /// </summary>
    private void ResetPreventFreqChangeRecursionElapsed(object sender, ElapsedEventArgs e)
    {
        _preventFreqChangeRecursion = false;
    }

    /// <summary>
    /// Looks up the tuned frequency in the station table and publishes what it finds. It resets the
    /// current fields, selects the rows whose Frequency equals the tuned value, and uses only the
    /// first row to fill the fields and optionally retune the radio. It then positions the browse
    /// grid and raises FreqDataChanged. A null selection leaves the fields empty and raises
    /// nothing.
    /// </summary>
    private void ProcessFreqChange()
    {
        if (_formClosing)
        {
            return;
        }

        // The guard suppresses exactly one call. It is consumed here, so the next frequency change
        // is processed normally.
        if (_preventFreqChangeRecursion)
        {
            _preventFreqChangeRecursion = false;
            return;
        }

        try
        {
            _currDescription = string.Empty;
            _currCallsign = string.Empty;
            _currProtocol = string.Empty;
            _currService = string.Empty;
            _currNotes = string.Empty;
            var freq = _controlInterface.Frequency;
            var expr = $"Frequency = {freq}";

            // The second argument to StationTableSelect is true only when the scanner is busy and
            // not scanning a frequency range. Otherwise it is false.
            var drv = _scanBusyScanning ? StationTableSelect(expr, !_scanIsScanningFreqRange) : StationTableSelect(expr, false);

            _scanMultipleRecordsExist = false;

            var city = string.Empty;

            if (drv != null)
            {
                if (drv.Length > 0)
                {
                    _scanMultipleRecordsExist = drv.Length > 1;
                    var nextScanFreq = freq;
                    foreach (var dr in drv)
                    {
                        try
                        {
                            _currNotes = dr["Notes"].ToString();
                            _currDescription = dr["Description"].ToString();
                            _currCallsign = dr["CallSign"].ToString();
                            _currProtocol = dr["Protocol"].ToString();
                            _currService = dr["Service"].ToString();
                            // City and Country are joined with a space. For example, "Oslo" and
                            // "Norway" give "Oslo Norway".
                            city = dr["City"]?.ToString() + " " + dr["Country"];
                        }
                        catch (Exception ex)
                        {
                            LogError("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(), MethodBase.GetCurrentMethod()!.Name);
                        }

                        //take care of rename
                        switch (dr["FilterType"].ToString())
                        {
                            // Older filter names are rewritten in the row itself, so the stored
                            // value matches the names GetFilterType parses.
                            case "Blackman-Harris":
                                dr["FilterType"] = "Blackman";
                                break;
                            case "Blackman-Harris 4":
                                dr["FilterType"] = "BlackmanHarris4";
                                break;
                            case "Blackman-Harris 7":
                                dr["FilterType"] = "BlackmanHarris7";
                                break;
                        }

                        // The radio is reconfigured from the row only while scanning or when
                        // updating the radio from the database is enabled. Otherwise the row only
                        // supplies text.
                        if (_scanCanScan || _freqUpdateRadioFromDb)
                        {
                            SetCurrentMode(dr["Mode"].ToString());
                            _controlInterface.FilterBandwidth = Convert.ToInt32(dr["FilterBandwidth"]);
                            _controlInterface.FilterType = GetFilterType(dr["FilterType"].ToString());
                            _controlInterface.FrequencyShift = Convert.ToInt64(dr["Shift"]);
                            _controlInterface.FrequencyShiftEnabled = Convert.ToBoolean(dr["ShiftEnabled"]);
                            _controlInterface.FilterOrder = Convert.ToInt32(dr["FilterOrder"]);
                            _controlInterface.SquelchThreshold = Convert.ToInt32(dr["Squelch"]);
                            _controlInterface.SquelchEnabled = Convert.ToBoolean(dr["SquelchEnabled"]);
                            _controlInterface.CWShift = Convert.ToInt32(dr["CWShift"]);
                        }

                        nextScanFreq = Convert.ToInt64(dr["Frequency"]);

                        // Retuning is skipped when the row's frequency equals the value read at
                        // entry. It is also skipped when the radio is already there or the step is
                        // at most 6250, provided no range scan is running or a skip is pending.
                        if ((_controlInterface.Frequency == nextScanFreq || _stepSize <= 6250L) && (!_scanIsScanningFreqRange || _scanSkipFreq) || freq == nextScanFreq)
                        {
                            break;
                        }

                        try
                        {
                            ScanSetFreq(nextScanFreq);
                        }
                        catch
                        {
                            //we appear to be exiting, just ignore this
                        }

                        // The loop always ends after its first row. The multiple-record flag set
                        // above is the only trace left by the other rows.
                        break; //only take the first row
                    }

                    // When scanning a list, the grid is positioned using the description as well.
                    // In every other case only the frequency is used.
                    if (_browseForm != null)
                    {
                        if (IsScanning && !_scanIsScanningFreqRange)
                        {
                            _browseForm.PositionGrid(nextScanFreq, _currDescription);
                        }
                        else
                        {
                            _browseForm.PositionGridFromPfc(nextScanFreq);
                        }
                    }
                }
                else
                {
                    // An empty result means the frequency is not in the table, so the shared
                    // unidentified text becomes the description.
                    _currDescription = SD.UnidText;
                }

                var freqChangedEvtArgs = new FreqRecord()
                {
                    Description = _currDescription,
                    Callsign = _currCallsign,
                    Service = _currService,
                    Protocol = _currProtocol,
                    Notes = _currNotes,
                    City = city
                };

                try
                {
                    // Subscriber exceptions are swallowed, so a failing handler cannot stop the
                    // browse-grid cleanup below.
                    FreqDataChanged?.Invoke(this, freqChangedEvtArgs);
                }
                catch
                {
                    // ignored
                }
            }

            if (drv != null)
            {
                if (_browseForm != null)
                {
                    //Unused frequency, make sure highlighted row is cleared
                    if (drv.Length == 0)
                    {
                        // When no station matches, any highlighted browse row is cleared so it
                        // does not suggest a match.
                        _browseForm.DeselectCurrentRow();
                    }
                }
            }
        }
        catch (Exception ex)
        {
            LogError("An error occurred.  The error was: \n\r" + ex.Message + "\n\r" + ex.StackTrace.Trim(), MethodBase.GetCurrentMethod()!.Name);
        }
    }

    #endregion Event Handlers

    #region Supporting functions

    /// <summary>
    /// Fills _displayFrequencies with stations inside the visible span, centre ± RFDisplayBandwidth
    /// / 2. For example, a centre of 100,000,000 with a bandwidth of 2,000,000 covers 99,000,000 to
    /// 101,000,000. A null or empty result returns before the list is touched, and errors are
    /// swallowed.
    /// </summary>
    private void BuildSpectrumFrequencyList()
    {
        if (!_freqShowSpectrumInfo)
        {
            return;
        }

        var dualRadioVfoBandWidth = _controlInterface.RFDisplayBandwidth / 2;
        var start = _controlInterface.CenterFrequency - dualRadioVfoBandWidth;
        var end = _controlInterface.CenterFrequency + dualRadioVfoBandWidth;

        try
        {
            var expr = $"Frequency >= {start} and Frequency <= {end}";
            var rows = StationTableSelect(expr, false);

            if (rows == null || rows.Length == 0)
            {
                return;
            }

            lock (_freqShowLocker)
            {
                _displayFrequencies.Clear();
                long currFreq = 0;

                foreach (var row in rows)
                {
                    long newFreq = Convert.ToInt64(row["Frequency"]);
                    var desc = row["Description"].ToString();

                    // Only a row whose frequency equals the previous row's is dropped. The first
                    // description at each frequency is kept.
                    if (newFreq == currFreq)
                    {
                        continue;
                    }

                    var frequency = new SpectrumFrequency
                    {
                        Frequency = newFreq,
                        Data = desc
                    };

                    _displayFrequencies.Add(frequency);
                    currFreq = newFreq;
                }
            }
        }
        catch
        {
            // ignored
        }
    }

    /// <summary>
    /// Maps a stored filter name to the WindowType enum. Null or empty gives Hamming. Legacy spaced
    /// and hyphenated names, including Hann-Poisson, are rewritten first. Any other unknown name
    /// makes Enum.Parse throw ArgumentException, which ProcessFreqChange's outer handler logs.
    /// </summary>
    private static WindowType GetFilterType(string ft)
    {
        if (string.IsNullOrEmpty(ft))
        {
            return WindowType.Hamming;
        }

        switch (ft)
        {
            case "Blackman-Harris":
                ft = "Blackman";
                break;
            case "Blackman-Harris 4":
                ft = "BlackmanHarris4";
                break;
            case "Blackman-Harris 7":
                ft = "BlackmanHarris7";
                break;
            case "Hann-Poisson":
                ft = "HannPoisson";
                break;
        }

        return (WindowType)Enum.Parse(typeof(WindowType), ft);
    }
    #endregion
}
