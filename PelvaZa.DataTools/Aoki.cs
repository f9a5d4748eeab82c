/*
 * Downloads a zip archive from a URL into a temporary folder, extracts it, and turns the
 * fixed-width lines of the first extracted file matching n*.txt into FreqRecord objects. GetData
 * streams the download while raising DownloadProgress, then calls ProcessData, which checks the
 * archive, parses each line through StringToStruct, fills mode-dependent settings and, once
 * parsing is done, removes the temporary folders. Results leave only through events:
 * DownloadComplete carries the record list, and failures are reported as Error events rather than
 * thrown, so handlers must be attached before GetData runs. The folder and file paths are fields
 * that each GetData call sets and ProcessData then reads.
 */
using PelvaZa.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PelvaZa.DataTools
{
    /// <summary>
    /// Each GetData call overwrites the three path fields, so overlapping calls on one instance
    /// would share them; the parent DataTools object receives status text while parsing.
    /// </summary>
    internal class Aoki : IDisposable
    {
        internal event EventHandler<ProgressEventArgs> DownloadProgress;
        internal event EventHandler<CompleteEventArgs> DownloadComplete;
        internal event EventHandler<ErrorEventArgs> Error;

        /// <summary>
        /// When true, ProcessData first fills each record from Common.GetUserDefaults; the later
        /// fill-ins then touch Protocol, Service, Mode and the filter settings only where the
        /// defaults left them empty or zero, while columns from the file overwrite description,
        /// notes, location and schedule fields whenever they hold text.
        /// </summary>
        internal bool UseDefaults { get; set; }

        private const string PluginDisplayName = "ᶠᵐˢ Data Import Wizard";
        /// <summary>
        /// Released in Dispose(bool); GetData creates and disposes its own client for each
        /// download.
        /// </summary>
        private readonly HttpClient _httpClient = new HttpClient();
        /// <summary>
        /// Set by GetData: two separate temporary directories, one receiving the archive and one
        /// its extracted contents, plus the archive's full path. ProcessData depends on all three.
        /// </summary>
        private string _zipUnzipFolder;
        private string _zipFileFolder;
        private string _zipFile;
        private readonly DataTools _parent;

        internal Aoki(DataTools parent)
        {
            _parent = parent;
        }

        #region Web Get

        /// <summary>
        /// Never throws to the caller: any exception from the download or from ProcessData, which
        /// runs inside the same try, becomes an Error event with the exception message appended.
        /// </summary>
        internal async Task GetData(string url)
        {
            try
            {
                _zipFileFolder = Common.GetTemporaryDirectory();
                _zipUnzipFolder = Common.GetTemporaryDirectory();
                // The first progress report is a fixed 5%, sent before any network activity.
                ProgressEventArgs temp = new ProgressEventArgs {ProgressPercentage = 5};
                ProgressChanged(new object(), temp);

                // The file name is everything after the last '/', so a URL ending in
                // /files/list.zip gives list.zip; a URL with no '/' gives pos -1 and keeps the
                // whole URL as the name.
                int pos = url.LastIndexOf('/');
                string fileName = url.Substring(pos + 1, url.Length - pos - 1);
                _zipFile = _zipFileFolder + "\\" + fileName;

                ProgressEventArgs prog = new ProgressEventArgs();

                using (HttpClient client = new HttpClient())
                {
                    // ResponseHeadersRead returns once the headers arrive, so the body is read
                    // incrementally below instead of being buffered whole; EnsureSuccessStatusCode
                    // throws on a non-success status, which reaches the catch in this method.
                    using (HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
                    {
                        response.EnsureSuccessStatusCode();
                        // A response with no Content-Length header, such as a chunked one, has no
                        // length and reports no progress while it is read.
                        decimal? fileLength = response.Content.Headers.ContentLength;
                        // Only an explicit zero length is rejected here; a null length compares
                        // false and the download goes ahead.
                        if (fileLength == 0M)
                        {
                            throw new Exception("The downloaded file is empty.  Check the URL for correctness or try again later.");
                        }

                        Stream contentStream = await response.Content.ReadAsStreamAsync();
                        // FileMode.Create replaces any file of the same name, and the output
                        // stream is opened for asynchronous writes with an 8 KB buffer matching
                        // the read buffer.
                        using (contentStream)
                            using (Stream fileStream = new FileStream(_zipFile, FileMode.Create, FileAccess.Write, FileShare.None, 8192, true))
                            {
                                decimal totalRead = 0;
                                long totalReads = 0;
                                byte[] buffer = new byte[8192];
                                bool isMoreToRead = true;

                                do
                                {
                                    // ReadAsync may return fewer than 8192 bytes; only the count
                                    // actually read is written, and a return of 0 marks the end of
                                    // the body.
                                    int read = await contentStream.ReadAsync(buffer, 0, buffer.Length);
                                    if (read == 0)
                                    {
                                        isMoreToRead = false;
                                    }
                                    else
                                    {
                                        await fileStream.WriteAsync(buffer, 0, read);

                                        totalRead += read;
                                        totalReads++;

                                        // Progress is reported on every 20th read, and only when
                                        // the length is known and positive. Example: with a
                                        // 1,638,400-byte body and full 8192-byte reads, the 20th
                                        // read brings totalRead to 163,840, giving (163840 /
                                        // 1638400) * 100 = 10%.
                                        if (totalReads % 20 == 0 && fileLength > 0)
                                        {
                                            // Decimal division keeps the fraction until the final
                                            // int cast, which truncates, so 9.99% is reported as
                                            // 9.
                                            prog.ProgressPercentage = (int)((totalRead / fileLength.Value) * 100);
                                            ProgressChanged(this, prog);
                                        }
                                    }
                                } while (isMoreToRead);
                            }
                    }
                }

                // Runs after both streams are disposed, so the archive file is complete and closed
                // before it is checked and extracted.
                ProcessData();
            }
            catch (Exception ex)
            {
                var error = new ErrorEventArgs { Message = "An error occurred while attempting to download the data.  The error is:\n\r" + ex.Message };
                ErrorOccurred(this, error);
            }
        }

        /// <summary>
        /// The missing-file, empty-file and wrong-content cases are reported through Error and end
        /// with a return; exceptions raised outside this method's own try blocks, such as from
        /// extraction, reach the catch in GetData.
        /// </summary>
        private void ProcessData()
        {
            if (!File.Exists(_zipFile))
            {
                var error = new ErrorEventArgs { Message = "An error occurred:  No file was downloaded." };
                ErrorOccurred(this, error);
                return;
            }

            FileInfo zipInfo = new FileInfo(_zipFile);
            if (zipInfo.Length == 0)
            {
                File.Delete(_zipFile);
                var error = new ErrorEventArgs { Message = "An error occurred:  The downloaded file was empty.  Check the URL for correctness or try again later." };
                ErrorOccurred(this, error);
                return;
            }

            // Extracts the archive into the second temporary directory; the arguments go in as a
            // two-element array holding the archive path and then the target folder.
            ReadZip.Unzip(new[] { _zipFile, _zipUnzipFolder });

            // GetFiles counts only files directly inside the folder, not files in subfolders.
            if (Directory.GetFiles(_zipUnzipFolder).Length == 0)
            {
                Directory.Delete(_zipUnzipFolder);
                var error = new ErrorEventArgs { Message = "An error occurred:  The downloaded file was empty.  Check the URL for correctness or try again later." };
                ErrorOccurred(this, error);
                return;
            }

            // The pattern matches names starting with n and ending in .txt; only files[0] is
            // parsed, and Directory.GetFiles gives no guaranteed order when several match.
            const string fileSearchPattern = "n*.txt";
            string[] files = Directory.GetFiles(_zipUnzipFolder, fileSearchPattern);

            if (files.Length == 0)
            {
                try
                {
                    Directory.Delete(_zipUnzipFolder, true);
                }
                catch
                {
                }
                var error = new ErrorEventArgs { Message = "An error occurred:  The Aoki zip file did not contain the desired file: " + fileSearchPattern + "." };
                ErrorOccurred(this, error);
                return;
            }

            // Status text goes to the parent before parsing starts.
            _parent.SlowLoadText("Processing Data");

            List<FreqRecord> theDatList = new List<FreqRecord>();
            try
            {
                using (StreamReader sr = new StreamReader(files[0]))
                {
                    while (!sr.EndOfStream)
                    {
                        // Each line is padded with 300 spaces so every fixed-column Substring in
                        // StringToStruct, the furthest ending at index 156, stays in range even
                        // for short or blank lines.
                        string buff = sr.ReadLine() + new string(' ', 300);
                        AokiStructureFromZip str = StringToStruct(buff);

                        // Lines whose frequency column is blank or not a number, such as headers,
                        // are skipped without error.
                        if (!string.IsNullOrEmpty(str.Freq.Trim()))
                        {
                            bool result = decimal.TryParse(str.Freq, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out decimal tempDec);
                            if (result)
                            {
                                FreqRecord rec = new FreqRecord();
                                if (UseDefaults)
                                {
                                    Common.GetUserDefaults(ref rec);
                                }
                                // The cast to long happens before the multiplication, so any
                                // fraction is dropped first: a frequency column of 6070.5 yields
                                // 6070 * 1000 = 6070000, stored as both Frequency and Center.
                                long tempFreq = (long)tempDec * 1000;
                                rec.Frequency = tempFreq;
                                rec.Center = tempFreq;
                                if (!string.IsNullOrEmpty(str.Station.Trim()))
                                {
                                    rec.Description = str.Station.Trim();
                                }

                                // Protocol, Service and Mode receive fixed values only when still
                                // empty, so values from user defaults are kept.
                                if (string.IsNullOrEmpty(rec.Protocol))
                                {
                                    rec.Protocol = "Voice";
                                }

                                if (string.IsNullOrEmpty(rec.Service))
                                {
                                    rec.Service = "Broadcast";
                                }

                                if (string.IsNullOrEmpty(rec.Mode))
                                {
                                    rec.Mode = "AM";
                                }
                                // Looks up the settings row for the final mode; each filter
                                // setting below is copied from it only when still zero or null,
                                // again leaving defaults in place.
                                DataRow dr = Common.GetRadioModeSettings(rec.Mode);

                                if (rec.FilterBandwidth == 0)
                                {
                                    rec.FilterBandwidth = Convert.ToInt32(dr["Bandwidth"]);
                                }

                                if (rec.FilterOrder == 0)
                                {
                                    rec.FilterOrder = Convert.ToInt32(dr["Order"]);
                                }

                                if (rec.StepSize == 0)
                                {
                                    rec.StepSize = Convert.ToInt32(dr["StepSize"]);
                                }

                                if (rec.CwShift == 0)
                                {
                                    rec.CwShift = Convert.ToInt32(dr["CwShift"]);
                                }

                                if (rec.FilterType == null)
                                {
                                    rec.FilterType = dr["FilterType"].ToString();
                                }

                                if (str.Remarks.Trim().Length > 0)
                                {
                                    rec.Notes = str.Remarks.Trim();
                                }

                                // Date is always set to today in the common save format, whatever
                                // the defaults held.
                                rec.Date = DateTime.Today.ToString(Common.DateSaveFormat, System.Globalization.CultureInfo.InvariantCulture);
                                if (str.Location.Trim().Length > 0)
                                {
                                    rec.City = str.Location.Trim();
                                }

                                if (str.Admin.Trim().Length > 0)
                                {
                                    rec.Country = str.Admin.Trim();
                                }

                                // The comparison is against the raw four-character column, so a
                                // padded value such as "   0" still reaches int.TryParse, which
                                // accepts surrounding spaces and yields 0; an unparsable value
                                // also sets Power to 0.
                                if (str.Power != "0")
                                {
                                    result = int.TryParse(str.Power, out int tempInt);
                                    rec.Power = result ? tempInt : 0;
                                }

                                if (str.StartTime.Trim().Length > 0)
                                {
                                    rec.StartTime = str.StartTime.Trim();
                                }

                                if (str.StopTime.Trim().Length > 0)
                                {
                                    rec.StopTime = str.StopTime.Trim();
                                }

                                if (str.Days.Trim().Length > 0)
                                {
                                    rec.Days = str.Days.Trim();
                                }

                                if (str.Language.Trim().Length > 0)
                                {
                                    rec.Language = str.Language.Trim();
                                }

                                if (str.Azimuth.Trim().Length > 0)
                                {
                                    rec.Azimuth = str.Azimuth.Trim();
                                }

                                if (str.LatLong.Trim().Length > 0)
                                {
                                    string latLong = str.LatLong.Trim();
                                    if (!string.IsNullOrEmpty(latLong))
                                    {
                                        // Splits at the hemisphere letter: "35N139E" gives Lat
                                        // "35N" and Long "139E". North is tested first, so a value
                                        // containing both N and S takes this branch; with neither
                                        // letter both fields are set empty.
                                        if (latLong.Contains("N")) //North Latitudes
                                        {
                                            string[] items = latLong.Split(new[] { "N" }, StringSplitOptions.None);
                                            rec.Lat = items[0] + "N";
                                            rec.Long = items[1];
                                        }
                                        else if (latLong.Contains("S")) //South Latitudes
                                        {
                                            string[] items = latLong.Split(new[] { "S" }, StringSplitOptions.None);
                                            rec.Lat = items[0] + "S";
                                            rec.Long = items[1];
                                        }
                                        else
                                        {
                                            rec.Lat = string.Empty;
                                            rec.Long = string.Empty;
                                        }
                                    }
                                }

                                rec.Source = "AOKI";
                                theDatList.Add(rec);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A parse failure shows a message box with the stack trace and also raises Error;
                // records added before the failure stay in the list and are still delivered below.
                ErrorEventArgs err = new ErrorEventArgs { Message = "An error occurred while parsing the AOKI files: " + ex.Message + "." };
                MessageBox.Show(ex.Message + "  " + ex.StackTrace, PluginDisplayName + @" Error");
                ErrorOccurred(this, err);
            }

            try
            {
                // The extracted folder and the archive's folder are removed whatever the parse
                // outcome. A failed delete is ignored.
                Directory.Delete(_zipUnzipFolder, true);
                Directory.Delete(_zipFileFolder, true);
            }
            catch (Exception)
            {
            }

            // If parsing failed before any record was added, this raises a second Error after the
            // one from the catch above.
            if (theDatList.Count == 0)
            {
                var error = new ErrorEventArgs { Message = "No data was downloaded.  Check the URL for correctness or try again later." };
                ErrorOccurred(this, error);
            }
            else
            {
                var complete = new CompleteEventArgs { Data = theDatList };
                DownloadComplete?.Invoke(this, complete);
            }
        }

        /// <summary>
        /// Cuts one padded line into fields by fixed character positions; the characters between
        /// ranges, for example indexes 5, 42 and 47, are skipped. The input must be at least 156
        /// characters long, which the padding in ProcessData guarantees.
        /// </summary>
        private static AokiStructureFromZip StringToStruct(string data)
        {
            AokiStructureFromZip rec = new AokiStructureFromZip();
            rec.Freq = data.Substring(0, 5);
            rec.Station = data.Substring(6, 32);
            rec.StartTime = data.Substring(38, 4);
            rec.StopTime = data.Substring(43, 4);
            rec.Days = data.Substring(48, 7);
            rec.Language = data.Substring(56, 20);
            rec.Power = data.Substring(76, 4);
            rec.Azimuth = data.Substring(82, 3);
            rec.Location = data.Substring(85, 23);
            rec.Admin = data.Substring(109, 3);
            rec.LatLong = data.Substring(112, 16);
            rec.Remarks = data.Substring(129, 27);

            return rec;
        }

        /// <summary>
        /// Forwards a progress value only when it is above 5, repackaged as ProgressEventArgs.
        /// </summary>
        private void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage <= 5)
            {
                return;
            }

            ProgressEventArgs temp = new ProgressEventArgs { ProgressPercentage = e.ProgressPercentage };
            DownloadProgress?.Invoke(this, temp);
        }

        /// <summary>
        /// Passes the event args through unchanged; GetData uses it for both the initial 5% and the
        /// periodic download reports.
        /// </summary>
        private void ProgressChanged(object sender, ProgressEventArgs e)
        {
            DownloadProgress?.Invoke(this, e);
        }

        /// <summary>
        /// Re-raises the error with this instance as sender, whatever sender was passed in.
        /// </summary>
        private void ErrorOccurred(object sender, ErrorEventArgs e)
        {
            Error?.Invoke(this, e);
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Only the client field is released; Dispose() calls this with true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _httpClient.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        public static string Copyright { get; } = "Copyright © Alex Sample 2022";
    }
}
