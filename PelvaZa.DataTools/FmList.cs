/*
 * Downloads a zipped station list with '|'-separated fields into one temporary folder and extracts
 * it into a second one. It then turns the first extracted file into FreqRecord entries. GetData
 * sets browser-like default headers on the shared client, streams the archive to disk in 8192-byte
 * chunks with progress events, and calls ProcessData. ProcessData checks the archive, unzips it,
 * parses each line whose first field is a number, deletes both folders and raises
 * DownloadComplete. Failures, from the HTTP request to a malformed line, are raised through the
 * Error event instead of being thrown. Once processing starts, _completed stops any further
 * progress events.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using PelvaZa.Common;

namespace PelvaZa.DataTools
{
    internal class FmList: IDisposable
    {
        /// <summary>
        /// Raised with 5 at the start and after every twentieth chunk when the length is known.
        /// ProcessData's catch also raises it with 0.
        /// </summary>
        internal event EventHandler<ProgressEventArgs> DownloadProgress;
        internal event EventHandler<CompleteEventArgs> DownloadComplete;
        /// <summary>
        /// Raised for download failures, for an archive that is missing, too small or empty, for no
        /// parsed records, and for any exception during parsing.
        /// </summary>
        internal event EventHandler<ErrorEventArgs> Error;
        internal event EventHandler<TimeoutEventArgs> Timeout;

        // ReSharper disable once InconsistentNaming
        // The request asks for gzip or deflate, so the handler unpacks what the server compresses.
        private readonly HttpClient _httpClient = new HttpClient(new HttpClientHandler { AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate });

        private const string FmFile = "sl.zip";
        /// <summary>
        /// _zipFileFolder receives the downloaded archive and _zipUnzipFolder its extracted files.
        /// Both are fresh temp directories on each call, and DeleteTempFolders removes them.
        /// </summary>
        private string _zipUnzipFolder;
        private string _zipFileFolder;
        private static string _url;
        /// <summary>
        /// Set as soon as ProcessData begins. From then on, neither ProgressChanged overload raises
        /// anything.
        /// </summary>
        private bool _completed;
        private readonly DataTools _parent;
        public static string Copyright { get; } = "Copyright © Example Author 2022";

        internal bool UseDefaults { get; set; }

        

        internal FmList(DataTools parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// Downloads the zipped station list with browser-like request headers and processes it.
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        internal async Task GetData(string url)
        {
            try
            {
                _zipFileFolder = Common.GetTemporaryDirectory();
                _zipUnzipFolder = Common.GetTemporaryDirectory();
                var result = new ProgressEventArgs { ProgressPercentage = 5 };
                ProgressChanged(new object(), result);
                _url = url;

                // These are added to the client's default headers, so every request this client
                // sends carries them.
                _httpClient.DefaultRequestHeaders.Add("user-agent", "Mozilla/5.0 (Windows NT 6.3; WOW64; rv:33.0) Gecko/20100101 Firefox/33.0");
                _httpClient.DefaultRequestHeaders.Add("Accept-Language", "en-US,en;q=0.5");
                _httpClient.DefaultRequestHeaders.Add("Accept-Encoding", "gzip, deflate");
                _httpClient.DefaultRequestHeaders.Add("Accept", "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8");
                _httpClient.DefaultRequestHeaders.Add("DNT", "1");
                _httpClient.DefaultRequestHeaders.Add("Cookie", "fmlistrdq = YOUR_FMLIST_COOKIE_VALUE");
                _httpClient.DefaultRequestHeaders.Add("KeepAlive", "true");
                
                // The archive is saved under a fixed name. ProcessData then takes the first file
                // found in this folder.
                var target = _zipFileFolder + "\\sl.zip";
                var progress = new ProgressEventArgs();
                using (_httpClient)
                {
                    using (var response = await _httpClient
                        .GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
                    {
                        response.EnsureSuccessStatusCode();
                        // A response with no Content-Length, such as a chunked or compressed
                        // one, has no length and reports no progress while it is read.
                        var totalBytes = response.Content.Headers.ContentLength;
                        // Only an explicit zero length throws here. With no length, for example a
                        // compressed or chunked body, the download continues without percentage
                        // updates.
                        if (totalBytes == 0)
                        {
                            throw new Exception("The downloaded file is empty.  Check the URL for correctness or try again later.");
                        }

                        var contentStream = await response.Content.ReadAsStreamAsync();
                        using (contentStream)
                        {
                            Stream fileStream = new FileStream(target,
                                FileMode.Create, FileAccess.Write, FileShare.None, 8192, true);

                            using (fileStream)
                            {
                                (decimal totalRead, long totalReads) = (0, 0);

                                var buffer = new byte[8192];
                                var isMoreToRead = true;

                                do
                                {
                                    var read = await contentStream.ReadAsync(buffer, 0, buffer.Length);
                                    if (read == 0)
                                        isMoreToRead = false;
                                    else
                                    {
                                        await fileStream.WriteAsync(buffer, 0, read);

                                        totalRead += read;
                                        totalReads += 1;

                                        // Reports after every 20 reads. Example: a 327680-byte
                                        // body read in full 8192-byte chunks reports 163840 /
                                        // 327680 * 100 = 50. The decimal keeps the fraction until
                                        // the int cast truncates it.
                                        if (totalReads % 20 == 0 && totalBytes > 0)
                                        {
                                            progress.ProgressPercentage = (int)(totalRead/totalBytes.Value*100);
                                            ProgressChanged(this, progress);
                                        }
                                    }

                                } while (isMoreToRead);
                            }
                        }
                        // Completed!
                    }
                }
                // Runs after the file stream is closed, so the archive is complete when it is
                // checked and unzipped.
                ProcessData();
            }
            catch (Exception ex)
            {
                // The error is raised as an event instead of being thrown, so a task awaiting
                // GetData completes normally even when the download fails.
                var error = new ErrorEventArgs { Message = "An error occurred while attempting to download the data.  The error is:\n\r" + ex.Message };
                ErrorOccurred(this, error);
                
            }
        }

        private void ProcessData()
        {
            try
            {
                _completed = true;
                // files[0] is used below on the basis that this folder holds only the archive
                // written by GetData.
                var files = Directory.GetFiles(_zipFileFolder);
                if (files.Length == 0)
                {
                    DeleteTempFolders();
                    var error = new ErrorEventArgs { Message = "An error occurred:  No file was downloaded." };
                    ErrorOccurred(this, error);
                    return;
                }
                // An archive smaller than 5000 bytes is treated as empty, and nothing is extracted
                // from it.
                if (new FileInfo(files[0]).Length < 5000)
                {
                    DeleteTempFolders();
                    var error = new ErrorEventArgs { Message = "An error occurred:  The downloaded file was empty." };
                    ErrorOccurred(this, error);
                    return;
                }
                // Extract
                ReadZip.Unzip(new[] { files[0], _zipUnzipFolder });
                var di = new DirectoryInfo(_zipUnzipFolder);
                var dataFiles = di.GetFiles();
                if (dataFiles.Length == 0)
                {
                    DeleteTempFolders();
                    var error = new ErrorEventArgs { Message = "An error occurred:  The downloaded file was empty." };
                    ErrorOccurred(this, error);
                    return;
                }
                // The wait cursor is restored after parsing, both on success and in the catch
                // below.
                Cursor.Current = Cursors.WaitCursor;
                _parent.SlowLoadText("Extracting Data");
                var data = new List<FreqRecord>();
                // Extract data
                using (var sr = new StreamReader($"{dataFiles[0]}", Encoding.Default))
                {
                    while (!sr.EndOfStream)
                    {
                        var line = sr.ReadLine();
                        // Blank lines are skipped before splitting. Other lines whose first field
                        // does not parse are skipped by TryParse.
                        if (string.IsNullOrEmpty(line))
                            continue;

                        var cols = line.Split('|');
                        // Parsed with a decimal point whatever the culture. The value is scaled
                        // by 1,000,000, so 98.5 gives 98500000.
                        if (decimal.TryParse(cols[0], NumberStyles.Number, CultureInfo.InvariantCulture, out var freq))
                        {
                            var r = new FreqRecord();
                            if (UseDefaults)
                            {
                                // Defaults are applied first. Columns below overwrite them only
                                // where a column is non-empty.
                                Common.GetUserDefaults(ref r);
                            }

                            var f = freq * 1000000;
                            r.Frequency = (long)f;
                            r.Center = r.Frequency;
                            // Description is set only from a non-empty field. Otherwise it keeps
                            // any value from the defaults.
                            if (!string.IsNullOrEmpty(cols[2].Trim()))
                                r.Description = cols[2].Trim();
                            if (string.IsNullOrEmpty(r.Protocol))
                                r.Protocol = "Voice";
                            if (string.IsNullOrEmpty(r.Service))
                                r.Service = "Broadcast";
                            // WFM is the fallback mode here. Its settings row supplies the filter
                            // values that are still 0 or null.
                            if (string.IsNullOrEmpty(r.Mode))
                                r.Mode = "WFM";
                            var modeRow = Common.GetRadioModeSettings(r.Mode);
                            if (r.FilterBandwidth == 0)
                                r.FilterBandwidth = Convert.ToInt32(modeRow["Bandwidth"]);
                            if (r.FilterOrder == 0)
                                r.FilterOrder = Convert.ToInt32(modeRow["Order"]);
                            if (r.StepSize == 0)
                                r.StepSize = Convert.ToInt32(modeRow["StepSize"]);
                            if (r.CwShift == 0)
                                r.CwShift = Convert.ToInt32(modeRow["CwShift"]);
                            if (r.FilterType == null)
                                r.FilterType = modeRow["FilterType"].ToString();
                            // PI is kept only when it is non-empty, contains no 'E+' and is at
                            // most 9 characters before trimming. For example, PI D3C3 with PS
                            // RADIO gives Notes 'PI= D3C3.  PS= RADIO.  '.
                            if (!string.IsNullOrEmpty(cols[7].Trim()) && !cols[7].Contains("E+") && cols[7].Length <= 9)
                            {
                                r.Notes = "PI= " + cols[7].Trim() + ".  ";
                            }
                            if (!string.IsNullOrEmpty(cols[8].Trim()))
                            {
                                // Appended to whatever Notes already holds: a default, the PI
                                // text, or null. Null concatenates as empty, so PS alone gives
                                // 'PS= RADIO.  '.
                                r.Notes = r.Notes + "PS= " + cols[8].Trim() + ".  ";
                            }
                            r.Date = DateTime.Today.ToString(Common.DateSaveFormat, CultureInfo.InvariantCulture);
                            if (!string.IsNullOrEmpty(cols[3].Trim()))
                            {
                                // City joins fields 3 and 4 with two spaces, and is set only when
                                // field 3 is non-empty.
                                r.City = cols[3].Trim() + "  " + cols[4].Trim();
                            }
                            if (!string.IsNullOrEmpty(cols[1].Trim()))
                            {
                                r.Country = cols[1].Trim();
                            }
                            // Power starts at 0, then becomes field 5 times 1000, truncated. For
                            // example, 0.5 gives 500 and 2.25 gives 2250. A non-numeric value
                            // throws, and the catch below then ends the whole parse.
                            r.Power = 0;
                            if (!string.IsNullOrEmpty(cols[5]))
                            {
                                r.Power = (int)(1000 * Convert.ToDecimal(cols[5], CultureInfo.InvariantCulture));
                            }
                            // Lat and Long are set only when both fields are present, so a record
                            // never gets just one of them from this line.
                            if (!string.IsNullOrEmpty(cols[10]) && !string.IsNullOrEmpty(cols[11]))
                            {
                                r.Lat = cols[10].Trim();
                                r.Long = cols[11].Trim();
                            }
                            r.Source = "FMLIST";
                            // BadChar is stripped wherever it appears, and then trailing
                            // whitespace is trimmed.
                            if (r.Description.Contains(Common.BadChar))
                            {
                                r.Description = r.Description.Replace(Common.BadChar, string.Empty).TrimEnd() ;
                            }

                            if (r.City.Contains(Common.BadChar))
                            {
                                r.City = r.City.Replace(Common.BadChar, string.Empty).TrimEnd();
                            }
                            data.Add(r);
                        }

                    }
                }

                // Both temp folders are removed before either result event is raised.
                DeleteTempFolders();
                Cursor.Current = Cursors.Default;
                if (data.Count == 0)
                {
                    var error = new ErrorEventArgs { Message = "No data was downloaded.  Check the URL for correctness or try again later." };
                    ErrorOccurred(this, error);
                }
                else
                {
                    var complete = new CompleteEventArgs { Data = data };
                    DownloadComplete?.Invoke(this, complete);
                }
            }
            catch (Exception ex)
            {
                // Resets listeners' progress to 0 and prefers the inner exception's message. This
                // also covers a numeric line with fewer than twelve fields, whose missing index
                // throws, and no records from that file are delivered.
                DownloadProgress?.Invoke(this,new ProgressEventArgs {ProgressPercentage = 0});
                var message = ex.Message;
                if (ex.InnerException != null)
                {
                    message = ex.InnerException.Message;
                }
                Cursor.Current = Cursors.Default;
                Error(this, new ErrorEventArgs { Message = message });
            }
        }

        /// <summary>
        /// Deletes both temp folders recursively, each only if it exists. A failed delete is
        /// ignored, so cleanup does not stop the result from being reported.
        /// </summary>
        private void DeleteTempFolders()
        {
            if (Directory.Exists(_zipFileFolder))
            {
                try
                {
                    Directory.Delete(_zipFileFolder, true);
                }
                catch (Exception)
                {
                    // ignored
                }
                
            }
            if (!Directory.Exists(_zipUnzipFolder))
                return;
            try
            {
                Directory.Delete(_zipUnzipFolder, true);
            }
            catch (Exception)
            {
                // ignored
            }
        }
        private void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (_completed)
                return;
            if (e.ProgressPercentage <= 5)
                return;
            var result = new ProgressEventArgs { ProgressPercentage = e.ProgressPercentage };
            DownloadProgress?.Invoke(this, result);
        }

        /// <summary>
        /// GetData calls this overload. It forwards the arguments unchanged until _completed is
        /// set.
        /// </summary>
        private void ProgressChanged(object sender, ProgressEventArgs e)
        {
            if (_completed)
                return;
            DownloadProgress?.Invoke(this, e);
        }

        private void ErrorOccurred(object sender, ErrorEventArgs e)
        {
            Error?.Invoke(this, e);
        }

        private void TimeoutOccurred(object sender, TimeoutEventArgs e)
        {
            Timeout?.Invoke(this, e);
        }
        /// <inheritdoc />
        protected virtual void Dispose(bool disposing)
        {

        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
