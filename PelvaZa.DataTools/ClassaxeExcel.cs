/*
 * Downloads an HTML page, reads the rows of its first table and converts each row whose first cell
 * is a number into a FreqRecord. GetData fetches the page, checks that it mentions KHz, extracts
 * trimmed cell text with HtmlAgilityPack and passes the rows to ProcessData, which builds the
 * records, raises DownloadProgress in one-percent steps and finally DownloadComplete with the
 * list. Exceptions, including those ProcessData rethrows, end in GetData's catch and are reported
 * as Error events. Progress lives in the _progressPct field, which starts at 5 and is shared by
 * both methods.
 */
using PelvaZa.Common;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PelvaZa.DataTools
{
    internal class ClassaxeExcel : IDisposable
    {
        internal event EventHandler<ProgressEventArgs> DownloadProgress;
        internal event EventHandler<CompleteEventArgs> DownloadComplete;
        internal event EventHandler<ErrorEventArgs> Error;

        internal bool UseDefaults { get; set; }
        #region Web Get

        /// <summary>
        /// The first report uses _progressPct, which is not reset per call, so a second call on the
        /// same instance starts from where the previous one stopped.
        /// </summary>
        internal async Task GetData(string url)
        {
            try
            {
                ProgressChanged(new object(), new ProgressEventArgs {ProgressPercentage = _progressPct});

                using (HttpClient client = new HttpClient())
                {
                    // GetStringAsync throws on a non-success status, which lands in the catch
                    // below.
                    string response = await client.GetStringAsync(url);

                    // A case-sensitive substring test on the raw page text, so it passes if KHz
                    // appears anywhere on the page, not only in the table.
                    if (!response.Contains("KHz"))
                    {
                        throw new Exception("The file does not contain frequency data.  Check the URL for correctness or try again later.");
                    }

                    HtmlAgilityPack.HtmlDocument htmlSnippet = new HtmlAgilityPack.HtmlDocument();
                    // SelectSingleNode returns null when the page has no table, and the resulting
                    // exception becomes an Error event. The first tr is skipped as a header, rows
                    // with fewer than two td cells are dropped, and Descendants also picks up rows
                    // of any table nested inside the first.
                    htmlSnippet.LoadHtml(response);

                    //rows with columns
                    List<List<string>> tableData = htmlSnippet.DocumentNode.SelectSingleNode("//table").Descendants("tr")
                                                   .Skip(1)
                                                   .Where(tr => tr.Elements("td").Count() > 1)
                                                   .Select(tr => tr.Elements("td").Select(td => td.InnerText.Trim()).ToList())
                                                   .ToList();

                    // Runs inside the using and the try, so exceptions it rethrows are reported by
                    // the catch below.
                    ProcessData(tableData);
                }
            }
            catch (Exception ex)
            {
                var error = new ErrorEventArgs { Message = "An error occurred while attempting to download the data.  The error is:\n\r" + ex.Message };
                ErrorOccurred(this, error);
            }
        }

        /// <summary>
        /// Rows need at least 13 cells (indexes 0 to 12); the table filter only guarantees two, so
        /// a shorter row whose first cell parses as a number throws out of range and stops the
        /// whole import with no records delivered.
        /// </summary>
        private void ProcessData(List<List<string>> table)
        {
            try
            {
                List<FreqRecord> theDatList = new List<FreqRecord>();
                int chunks;
                // chunks is how many parsed rows make one percent step. Example: 950 rows give 950
                // / 95 = 10, so every 10th parsed row adds 1%, and 95 steps take the 5% start to
                // 100%. With 95 rows or fewer chunks is 0, which count never equals after its
                // increment, so no further progress is reported.
                if (table.Count > 0)
                {
                    if (table.Count > 95)
                    {
                        chunks = table.Count / 95;
                    }
                    else
                    {
                        chunks = 0;
                    }
                }
                else
                {
                    // An empty row list is thrown here and reported as Error by GetData.
                    throw new Exception("The downloaded file was empty or could not be converted into data.");
                }

                int count = 0;
                // The wait cursor set here is restored at the normal end and in each catch block.
                Cursor.Current = Cursors.WaitCursor;
                foreach (List<string> row in table)
                {
                    FreqRecord freqRecord = new FreqRecord();
                    // Defaults are applied first; Protocol, Callsign, Source, Date and the filter
                    // settings below always replace them, while Mode, Service and Notes keep or
                    // build on a default unless the row supplies its own value.
                    if (UseDefaults)
                    {
                        Common.GetUserDefaults(ref freqRecord);
                    }
                    bool result = decimal.TryParse(row[0], NumberStyles.Number, CultureInfo.InvariantCulture, out decimal frequency);
                    if (result)
                    {
                        // Multiplying before the cast keeps up to three decimal places: 7039.5
                        // becomes 7039500, and any further digits are dropped by the cast.
                        decimal freqDec = frequency * 1000;
                        freqRecord.Frequency = (long)freqDec;
                        freqRecord.Center = freqRecord.Frequency;
                        freqRecord.Callsign = row[1].Trim();

                        if (!string.IsNullOrEmpty(row[1].Trim()))
                        {
                            freqRecord.Description = row[1].Trim();
                        }
                        freqRecord.Protocol = "Voice";
                        string offsetData = string.Empty;
                        string lsb = row[3].Trim();

                        // A cell holding only the literal "&nbsp;" is treated as empty.
                        if (lsb == "&nbsp;")
                        {
                            lsb = string.Empty;
                        }

                        // A non-empty, non-zero LSB cell sets Mode to LSB even over a default; the
                        // offset note is written only when the cell is a whole number, and it uses
                        // the untrimmed cell text.
                        if (!string.IsNullOrEmpty(lsb) && lsb != "0")
                        {
                            freqRecord.Mode = "LSB";
                            if (int.TryParse(lsb, out _))
                            {
                                offsetData = "LSB Offset= " + row[3] + ".  ";
                            }
                        }

                        string usb = row[4].Trim();
                        if (usb == "&nbsp;")
                        {
                            usb = string.Empty;
                        }

                        // USB is checked after LSB, so when both cells are set the row ends up as
                        // USB and its offset text replaces the LSB one.
                        if (!string.IsNullOrEmpty(usb) && usb != "0")
                        {
                            freqRecord.Mode = "USB";
                            if (int.TryParse(usb, out _))
                            {
                                offsetData = "USB Offset= " + row[4] + ".  ";
                            }
                        }

                        // With both cells empty and no mode from defaults the row is AM; a cell of
                        // "0" is not empty, so that case reaches the AM fallback just below
                        // instead.
                        if (string.IsNullOrEmpty(lsb) && string.IsNullOrEmpty(usb) && freqRecord.Mode == null)
                        {
                            freqRecord.Mode = "AM";
                        }

                        if (!string.IsNullOrEmpty(offsetData))
                        {
                            // Assigning here replaces any Notes from user defaults; without an
                            // offset those defaults stay and the lines below append to them.
                            freqRecord.Notes = offsetData + " ";
                        }

                        if (string.IsNullOrEmpty(freqRecord.Mode))
                        {
                            freqRecord.Mode = "AM";
                        }

                        // Cells 5 and 6 are appended as labelled parts of Notes unless they hold
                        // the literal &nbsp;.
                        if (row[5].Trim() != "&nbsp;")
                        {
                            freqRecord.Notes += "Sec= " + row[5].Trim() + ".  ";
                        }

                        if (row[6].Trim() != "&nbsp;")
                        {
                            freqRecord.Notes += "Fmt= " + row[6].Trim() + ".  ";
                        }
                        if (string.IsNullOrEmpty(freqRecord.Service))
                        {
                            freqRecord.Service = "Unidentified";
                        }

                        // The filter settings come from the mode's settings row whether or not
                        // defaults supplied them, and a fixed set of values is used when no row
                        // exists for the mode.
                        System.Data.DataRow dr = Common.GetRadioModeSettings(freqRecord.Mode);
                        if (dr is null)
                        {
                            freqRecord.FilterBandwidth = 2400;
                            freqRecord.FilterOrder = 500;
                            freqRecord.StepSize = 10000;
                            freqRecord.CwShift = 0;
                            freqRecord.FilterType = "Blackman-Harris 4";
                        }
                        else
                        {
                            freqRecord.FilterBandwidth = Convert.ToInt32(dr["Bandwidth"]);
                            freqRecord.FilterOrder = Convert.ToInt32(dr["Order"]);
                            freqRecord.StepSize = Convert.ToInt32(dr["StepSize"]);
                            freqRecord.CwShift = Convert.ToInt32(dr["CwShift"]);
                            freqRecord.FilterType = dr["FilterType"].ToString();
                        }
                        freqRecord.Date = DateTime.Today.ToString(Common.DateSaveFormat, System.Globalization.CultureInfo.InvariantCulture);

                        if (row[7].Trim() != "&nbsp;")
                        {
                            freqRecord.City = row[7].Trim();
                        }

                        // Cell 8 is appended with a leading space and two trailing spaces; if cell
                        // 7 was &nbsp;, City keeps what it held before, and a null City
                        // concatenates as empty.
                        if (row[8].Trim() != "&nbsp;")
                        {
                            freqRecord.City += " " + row[8].Trim() + "  ";
                        }

                        // The country cell is compared and stored without trimming.
                        if (row[9] != string.Empty && row[9] != "&nbsp;")
                        {
                            freqRecord.Country = row[9];
                        }
                        // Convert.ToInt32 rounds the decimal to the nearest integer with halves
                        // going to the even neighbour, so 2.5 gives 2 and 3.5 gives 4; an
                        // unparsable cell leaves Power as it was.
                        result = decimal.TryParse(row[11], NumberStyles.Number, CultureInfo.InvariantCulture, out decimal tempDec);
                        if (result)
                        {
                            freqRecord.Power = Convert.ToInt32(tempDec);
                        }
                        // A grid locator, when present, is stored in Lat with a GSQ= prefix rather
                        // than as a latitude.
                        string locator = row[10].Trim() == "&nbsp;" ? string.Empty : row[10].Trim();
                        if (!string.IsNullOrEmpty(locator.Trim()))
                        {
                            freqRecord.Lat = "GSQ= " + locator;
                        }
                        freqRecord.Source = "CLASSAXE";

                        // The &nbsp; test here is on the untrimmed cell; the combined Notes is
                        // trimmed once at the end, so leading and trailing padding disappears.
                        string notes = row[12] == "&nbsp;" ? "  " : row[12].Trim();

                        freqRecord.Notes = freqRecord.Notes + notes + " ";
                        freqRecord.Notes = freqRecord.Notes.Trim();
                        theDatList.Add(freqRecord);

                        count++;
                        // Only rows that produced a record count toward a step, and the percentage
                        // is capped at 100.
                        if (count == chunks)
                        {
                            _progressPct += 1;
                            if (_progressPct > 100)
                            {
                                _progressPct = 100;
                            }

                            ProgressChanged(this, new ProgressEventArgs { ProgressPercentage = _progressPct });
                            count = 0;
                        }
                    }
                }

                Cursor.Current = Cursors.Default;
                var complete = new CompleteEventArgs { Data = theDatList };
                DownloadComplete?.Invoke(this, complete);
            }
            // Each failure goes on to GetData, which raises it as Error.
            catch (FileFormatException)
            {
                Cursor.Current = Cursors.Default;
                throw;
            }
            catch (FormatException)
            {
                Cursor.Current = Cursors.Default;
                throw;
            }
            catch (Exception)
            {
                Cursor.Current = Cursors.Default;
                throw;
            }
        }

        private void ErrorOccurred(object sender, ErrorEventArgs e)
        {
            Error?.Invoke(this, e);
        }

        private void ProgressChanged(object sender, ProgressEventArgs e)
        {
            DownloadProgress?.Invoke(this, e);
        }

        /// <summary>
        /// Current progress percentage shared by GetData and ProcessData; it only grows, and
        /// ProcessData caps it at 100.
        /// </summary>
        private int _progressPct = 5;

        #endregion

        #region Dispose

        /// <summary>
        /// There is nothing to release; Dispose() still calls this and suppresses finalization.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        public static string Copyright { get; } = "Copyright © Alex Sample 2022";

        internal const decimal ProgressPct = 5M;
    }
}
