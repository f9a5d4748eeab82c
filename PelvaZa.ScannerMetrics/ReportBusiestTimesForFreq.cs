/*
 * Charts how many transmissions were logged on one frequency within a chosen date and time range,
 * counted in buckets of a chosen number of minutes. The constructor builds the chart area and
 * three empty titles. The run button queries the shared read-only SQLite connection into a
 * temporary table, groups its rows, binds the result to a line series and then fills the titles by
 * index. The clipboard and print buttons export the chart as it is currently drawn.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace PelvaZa.ScannerMetrics {

	internal partial class ReportBusiestTimesForFreq : Form {

		internal ReportBusiestTimesForFreq(Icon icon) {
			InitializeComponent();
			Icon = icon;
			ChartArea chartArea = new ChartArea("Count of Transmissions");
			chartArea.AxisX.MajorGrid.Enabled = false;
			chartArea.AxisX.LabelAutoFitStyle = (LabelAutoFitStyles.LabelsAngleStep45 | LabelAutoFitStyles.DecreaseFont);
			chartArea.AxisX.Title = "Time";
			chartArea.AxisX.TitleFont = Common.AxisTitleFont;
			chartArea.AxisY.LabelAutoFitStyle = LabelAutoFitStyles.DecreaseFont;
			chartArea.AxisY.Title = "Count of Transmissions";
			chartArea.AxisY.TitleFont = Common.AxisTitleFont;
			chartArea.BackColor = Color.Gray;
			chart1.ChartAreas.Add(chartArea);

			// ButtonRunClick writes Titles[0], [1] and [2] by index, so all three must exist
			// before any run.
			Title title = new Title(string.Empty);
			chart1.Titles.Add(title);
			chart1.Titles[0].Font = Common.ChartTitleFont;
			title = new Title(string.Empty);
			chart1.Titles.Add(title);
			title = new Title(string.Empty);
			chart1.Titles.Add(title);
		}

		private void ButtonRunClick(object sender, EventArgs e) {
			CursorWait();
			try {
				chart1.Visible = false;
				chart1.Series.Clear();
				Common.ReadOnlyConn ??= Common.GetReadOnlySqlConnection();
				string startRange = Common.GetFormattedDateTime(startDate.Value, startTime.Value);
				string endRange = Common.GetFormattedDateTime(endDate.Value, endTime.Value);
				// On the first run of a connection the temporary table does not exist yet, so the
				// error from the drop is swallowed and the create goes ahead.
				try {
					Common.ReadOnlyCmd = new SQLiteCommand("drop table FreqTimes", Common.ReadOnlyConn);
					Common.ReadOnlyCmd.ExecuteNonQuery();
				} catch (Exception) { }
				// Filters compare text, so the parameters use the same 'yyyy-MM-ddTHH:mm' shape as
				// TrimStart and TrimEnd. For the group key, a start of 14:37 with resolution 15
				// gives the hour text ending in 1400 plus 37/15 = 2 by integer division. Minutes
				// 30–44 of that hour therefore share one bucket.
				Common.ReadOnlyCmd = new SQLiteCommand(
						"create temporary table FreqTimes as " +
						"select " +
						"strftime('%Y-%m-%dT%H:%M',start) Trimstart, " +
						"strftime('%Y-%m-%dT%H:%M',end) TrimEnd, " +
						"strftime('%H:%M',start) as Time " +
						"from data " +
						"where frequency = @frequency " +
						"and TrimStart >= @startRange " +
						"and TrimEnd <= @endRange " +
						"order by TrimStart; " +
						"select TrimStart, Time, count(Time) Nbr " +
						"from FreqTimes group by strftime('%Y%m%d%H00', TrimStart) + " +
						"strftime('%M', TrimStart)/@resolution", Common.ReadOnlyConn);
				Common.ReadOnlyCmd.Parameters.AddWithValue("@frequency", frequency.Text);
				Common.ReadOnlyCmd.Parameters.AddWithValue("@startRange", startDate.Value.ToString("yyyy-MM-dd") + startTime.Value.ToString("THH:mm"));
				Common.ReadOnlyCmd.Parameters.AddWithValue("@endRange", endDate.Value.ToString("yyyy-MM-dd") + endTime.Value.ToString("THH:mm"));
				// The designer limits resolution to 1–60. Passing an integer keeps the division in
				// the group key whole.
				Common.ReadOnlyCmd.Parameters.AddWithValue("@resolution", Convert.ToInt32(resolution.Value));
				SQLiteDataAdapter txnTimesDataAdapter = new SQLiteDataAdapter(Common.ReadOnlyCmd);
				DataSet dataSet = new DataSet();
				txnTimesDataAdapter.Fill(dataSet);
				Common.ReadOnlyCmd.Dispose();
				Series series = new Series("Count of Transmissions") {
					Color = Color.Gold,
					ChartType = SeriesChartType.Line,
					XValueType = ChartValueType.String,
					XValueMember = "Time",
					YValueType = ChartValueType.String,
					YValueMembers = "Nbr",
					ChartArea = "Count of Transmissions",
					BorderWidth = 3
				};
				chart1.Series.Add(series);
				// The create statement returns no rows, so the first filled table holds the
				// grouped counts.
				chart1.DataSource = dataSet.Tables[0];
				chart1.DataBind();
				string currentTitle;
				currentTitle = "Busiest Times for " + frequency.Text + "Hz";
				chart1.Titles[0].Text = currentTitle;
				currentTitle = "During period from " +
						Convert.ToDateTime(startRange).ToString("yyyy-MM-dd HH:mm:ss") +
						"  to  " +
						Convert.ToDateTime(endRange).ToString("yyyy-MM-dd HH:mm:ss");
				chart1.Titles[1].Text = currentTitle;
				currentTitle = resolution.Text + " Minute Resolution";
				chart1.Titles[2].Text = currentTitle;
				chart1.Visible = true;
			} catch (Exception) {
				CursorDefault();
				throw;
			}
			CursorDefault();
		}


		private void CursorWait() {
			Cursor = Cursors.WaitCursor;
		}

		private void CursorDefault() {
			Cursor = Cursors.Default;
		}

		private void CopyToClipboardClick(object sender, EventArgs e) {
			using (MemoryStream memoryStream = new MemoryStream()) {
				// The chart is rendered to an in-memory BMP and reloaded as an Image, because the
				// clipboard takes an Image.
				chart1.SaveImage(memoryStream, ChartImageFormat.Bmp);
				Clipboard.SetImage(Image.FromStream(memoryStream));
			}
		}

		private void PrintChartClick(object sender, EventArgs e) {
			chart1.Printing.Print(true);
		}

		/// <summary>
		/// When focus leaves the box, text that does not parse becomes "0" and a number is
		/// reformatted with Common.NumericFormat. The run query then uses this text as-is.
		/// </summary>
		private void FormatTextBoxDecimal(object sender, EventArgs e) {
			TextBox textBox = (TextBox)sender;
			bool result = decimal.TryParse(textBox.Text, out _);
			textBox.Text = result ? Convert.ToDecimal(textBox.Text).ToString(Common.NumericFormat) : "0";
		}

		private void ReportBusiestTimesForFreq_Shown(object sender, EventArgs e) {
			BringToFront();
		}
	}
}
