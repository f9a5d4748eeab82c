/*
 * Downloads a semicolon-separated frequency list to a temporary file and turns it into FreqRecord
 * entries. GetData streams the response body to that file in 8192-byte chunks and raises
 * DownloadProgress as it goes, then calls ProcessData. ProcessData reads the same file through the
 * shared _filePath, builds one record for each line whose first field parses as a number, deletes
 * the file and raises DownloadComplete with the list. An empty file or an empty result is reported
 * through the Error event. Exceptions from either step are caught in GetData, which removes the
 * temp file and throws a new exception to the awaiting caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using PelvaZa.Common;

namespace PelvaZa.DataTools
{
    internal class Eibi : IDisposable
    {
        /// <summary>
        /// Raised with a percentage. It is 5 at the start, then a new value after every twentieth
        /// chunk, but only when the response length is known.
        /// </summary>
        internal event EventHandler<ProgressEventArgs> DownloadProgress;
        /// <summary>
        /// Raised once with the parsed records, and only when at least one line produced a record.
        /// </summary>
        internal event EventHandler<CompleteEventArgs> DownloadComplete;
        /// <summary>
        /// Raised by ProcessData for an empty file or when no records result. Exceptions in GetData
        /// are thrown instead of being raised here.
        /// </summary>
        internal event EventHandler<ErrorEventArgs> Error;

        // ReSharper disable once InconsistentNaming
        private readonly HttpClient _httpClient = new HttpClient();
        /// <summary>
        /// Temp file that GetData writes and ProcessData reads and deletes. It is assigned anew on
        /// each GetData call.
        /// </summary>
        private string _filePath;
        private readonly DataTools _parent;
        public static string Copyright { get; } = "Copyright © Example Author 2022";

        /// <summary>
        /// When true, each record is first passed to Common.GetUserDefaults. The fallbacks in
        /// ProcessData then fill only the fields that are still empty, zero or null.
        /// </summary>
        internal bool UseDefaults { get; set; }
        internal Eibi(DataTools parent)
        {
            _parent = parent;
        }

        internal async Task GetData(string url)
        {
            try
            {
                // Creates an empty temp file with a unique name. FileMode.Create below overwrites
                // it.
                _filePath = Path.GetTempFileName();
                var result = new ProgressEventArgs { ProgressPercentage = 5 };
                ProgressChanged(new object(), result);
                var progress = new ProgressEventArgs();
                using (var client = new HttpClient())
                {
                    // Waits for the headers only, so the body can be streamed in chunks below.
                    using (var response = await client
                        .GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
                    {
                        response.EnsureSuccessStatusCode();
                        // A response with no Content-Length, such as a chunked one, has no
                        // length and reports no progress while it is read.
                        var totalBytes = response.Content.Headers.ContentLength;
                        // Only an explicit zero length throws here. A missing length is null, so
                        // it passes, and ProcessData then catches an empty body by file size.
                        if (totalBytes == 0)
                        {
                            throw new Exception("The downloaded file is empty.  Check the URL for correctness or try again later.");
                        }

                        var contentStream = await response.Content.ReadAsStreamAsync();
                        using (contentStream)
                        {
                            // Opened for asynchronous writes, with a buffer the same size as the
                            // read buffer.
                            Stream fileStream = new FileStream(_filePath,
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
                                        // body read in full 8192-byte chunks reaches 20 reads at
                                        // 163840 bytes, and 163840 / 327680 * 100 gives 50.
                                        // totalRead is decimal, so the division keeps its fraction
                                        // until the int cast truncates it.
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
                // Runs after the streams are closed, so the file is complete and unlocked when
                // ProcessData opens and deletes it. Exceptions from ProcessData also land in the
                // catch below.
                ProcessData();
            }
            catch (Exception ex)
            {
                // Only the inner message text is kept, so HTTP status, write and parse failures
                // all arrive as this one message. The temp file is not needed any more.
                if (File.Exists(_filePath)) File.Delete(_filePath);
                throw new Exception("An error occurred while attempting to download the data.  The error is:\n\r" + ex.Message);

            }
        }
        private void ProcessData()
        {
            // Covers a response that had no Content-Length and sent no bytes.
            if (new FileInfo(_filePath).Length == 0)
            {
                File.Delete(_filePath);
                var error = new ErrorEventArgs { Message = "An error occurred:  The downloaded file was empty." };
                ErrorOccurred(this, error);
                return;
            }
            var data = new List<FreqRecord>();
            // Extract data
            using (var sr = new StreamReader(_filePath, Encoding.Default))
            {
                while (!sr.EndOfStream)
                {
                    var line = sr.ReadLine() + new string(' ', 60);
                    var cols = line.Split(';');
                    // Only digits and a decimal point are accepted, whatever the machine's
                    // culture. Header lines, and lines with leading spaces or a sign, are skipped.
                    if (decimal.TryParse(cols[0],
                            NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var fd))
                    {
                        var r = new FreqRecord();
                        if (UseDefaults)
                        {
                            // Defaults are applied before any column is read, so column values
                            // below overwrite them where present.
                            Common.GetUserDefaults(ref r);
                        }
                        // Multiplies by 1000 and truncates. For example, 6070 gives 6070000, and
                        // 9420.5 gives 9420500.
                        var f = (decimal)fd * 1000;
                        r.Frequency = (long)f;
                        r.Center = r.Frequency;
                        r.Description = cols[4].Trim();
                        // Protocol, Service and Mode fall back only when still empty. The Mode
                        // settled here picks the settings row that is read next.
                        if (string.IsNullOrEmpty(r.Protocol))
                            r.Protocol = "Voice";
                        if (string.IsNullOrEmpty(r.Service))
                            r.Service = "Broadcast";
                        if (string.IsNullOrEmpty(r.Mode))
                            r.Mode = "AM";
                        // Each filter value is taken from this row only when it is still 0 or null
                        // after the defaults.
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
                        if (cols[7].Trim().Length > 0)
                        {
                            r.Notes = cols[7];
                        }
                        if (cols[6].Trim().Length > 0)
                        {
                            r.Target = cols[6];
                        }
                        // Each record is stamped with today's date, in the shared save format and
                        // the invariant culture.
                        r.Date = DateTime.Today.ToString(Common.DateSaveFormat, CultureInfo.InvariantCulture);
                        if (cols[3].Trim().Length > 0)
                        {
                            r.Country = cols[3].Trim();
                        }
                        if (cols[1].Trim().Length > 0)
                        {
                            // A time field such as 1900-2000 splits into StartTime 1900 and
                            // StopTime 2000.
                            var start = cols[1].Split('-');
                            r.StartTime = start[0].Trim();
                            r.StopTime = start[1].Trim();
                        }
                        if (cols[2].Trim().Length > 0)
                        {
                            r.Days = cols[2].Trim();
                        }
                        if (cols[5].Trim().Length > 0)
                        {
                            r.Language = cols[5].Trim();
                        }
                        r.Source = "EIBI";
                        data.Add(r);
                    }

                }
            }

            // A failed delete is ignored, so the parsed records are still delivered.
            try
            {
                File.Delete(_filePath);
            }
            catch
            {
                // ignored
            }
            // A file in which no first field parses as a number ends here, with an Error event
            // instead of DownloadComplete.
            if (data.Count == 0)
            {
                var error = new ErrorEventArgs { Message = "No data was downloaded.  Check the URL for correctness or try again later." };
                ErrorOccurred(this, error);
                return;
            }

            var complete = new CompleteEventArgs { Data = data };
            DownloadComplete?.Invoke(this, complete);
        }

        private void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage <= 5)
                return;
            var result = new ProgressEventArgs { ProgressPercentage = e.ProgressPercentage };
            DownloadProgress?.Invoke(this, result);
        }

        /// <summary>
        /// Forwards the arguments unchanged. GetData calls this overload, both for the initial 5
        /// and for chunk progress.
        /// </summary>
        private void ProgressChanged(object sender, ProgressEventArgs e)
        {
            DownloadProgress?.Invoke(this, e);
        }

        private void ErrorOccurred(object sender, ErrorEventArgs e)
        {
            Error?.Invoke(this, e);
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
