using System.Drawing;
using System.Windows.Forms;

namespace PelvaZa.ScannerMetrics {
	partial class ReportBusiestTimesForFreq {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		public static string Copyright { get; } = "Copyright © Example Author 2021";


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportBusiestTimesForFreq));
			this.toolPanel = new System.Windows.Forms.Panel();
			this.resolution = new System.Windows.Forms.NumericUpDown();
			this.label4 = new System.Windows.Forms.Label();
			this.frequency = new System.Windows.Forms.TextBox();
			this.printChart = new System.Windows.Forms.Button();
			this.copyToClipboard = new System.Windows.Forms.Button();
			this.buttonRun = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.endTime = new System.Windows.Forms.DateTimePicker();
			this.endDate = new System.Windows.Forms.DateTimePicker();
			this.label1 = new System.Windows.Forms.Label();
			this.startTime = new System.Windows.Forms.DateTimePicker();
			this.startDate = new System.Windows.Forms.DateTimePicker();
			this.panel1 = new System.Windows.Forms.Panel();
			this.chart1 = new System.Windows.Forms.DataVisualization.Charting.Chart();
			this.toolPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.resolution)).BeginInit();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.chart1)).BeginInit();
			this.SuspendLayout();
			// 
			// toolPanel
			// 
			this.toolPanel.BackColor = SystemColors.Control;
			this.toolPanel.Controls.Add(this.resolution);
			this.toolPanel.Controls.Add(this.label4);
			this.toolPanel.Controls.Add(this.frequency);
			this.toolPanel.Controls.Add(this.printChart);
			this.toolPanel.Controls.Add(this.copyToClipboard);
			this.toolPanel.Controls.Add(this.buttonRun);
			this.toolPanel.Controls.Add(this.label3);
			this.toolPanel.Controls.Add(this.label2);
			this.toolPanel.Controls.Add(this.endTime);
			this.toolPanel.Controls.Add(this.endDate);
			this.toolPanel.Controls.Add(this.label1);
			this.toolPanel.Controls.Add(this.startTime);
			this.toolPanel.Controls.Add(this.startDate);
			this.toolPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.toolPanel.Location = new Point(0, 0);
			this.toolPanel.Name = "toolPanel";
			this.toolPanel.Size = new Size(884, 59);
			this.toolPanel.TabIndex = 1;
			// 
			// resolution
			// 
			this.resolution.Location = new Point(129, 33);
			this.resolution.Maximum = new decimal(new int[] {
			60,
			0,
			0,
			0});
			this.resolution.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.resolution.Name = "resolution";
			this.resolution.Size = new Size(38, 20);
			this.resolution.TabIndex = 6;
			this.resolution.TextAlign = HorizontalAlignment.Right;
			this.resolution.Value = new decimal(new int[] {
			60,
			0,
			0,
			0});
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new Point(13, 35);
			this.label4.Name = "label4";
			this.label4.Size = new Size(107, 13);
			this.label4.TabIndex = 5;
			this.label4.Text = "Minutes of Resoution";
			// 
			// frequency
			// 
			this.frequency.Location = new Point(293, 32);
			this.frequency.Name = "frequency";
			this.frequency.Size = new Size(77, 20);
			this.frequency.TabIndex = 8;
			this.frequency.TextAlign = HorizontalAlignment.Right;
			this.frequency.Leave += new System.EventHandler(this.FormatTextBoxDecimal);
			// 
			// printChart
			// 
			this.printChart.Image = (System.Drawing.Image)(resources.GetObject("printChart.Image"));
			this.printChart.Location = new Point(541, 29);
			this.printChart.Name = "printChart";
			this.printChart.Size = new Size(24, 24);
			this.printChart.TabIndex = 11;
			this.printChart.UseVisualStyleBackColor = true;
			this.printChart.FlatStyle = FlatStyle.Flat;
			this.printChart.Click += new System.EventHandler(this.PrintChartClick);
			// 
			// copyToClipboard
			// 
			this.copyToClipboard.Image = (System.Drawing.Image)(resources.GetObject("copyToClipboard.Image"));
			this.copyToClipboard.Location = new Point(511, 29);
			this.copyToClipboard.Name = "copyToClipboard";
			this.copyToClipboard.Size = new Size(24, 24);
			this.copyToClipboard.TabIndex = 10;
			this.copyToClipboard.UseVisualStyleBackColor = true;
			this.copyToClipboard.FlatStyle = FlatStyle.Flat;
			this.copyToClipboard.Click += new System.EventHandler(this.CopyToClipboardClick);
			// 
			// buttonRun
			// 
			this.buttonRun.Location = new Point(392, 29);
			this.buttonRun.Name = "buttonRun";
			this.buttonRun.Size = new Size(75, 24);
			this.buttonRun.TabIndex = 9;
			this.buttonRun.Text = "Run Report";
			this.buttonRun.UseVisualStyleBackColor = true;
			this.buttonRun.FlatStyle = FlatStyle.Flat;
			this.buttonRun.Click += new System.EventHandler(this.ButtonRunClick);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new Point(185, 35);
			this.label3.Name = "label3";
			this.label3.Size = new Size(99, 13);
			this.label3.TabIndex = 7;
			this.label3.Text = "Frequency to report";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new Point(297, 10);
			this.label2.Name = "label2";
			this.label2.Size = new Size(87, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "End Date && Time";
			// 
			// endTime
			// 
			this.endTime.CustomFormat = "HH:mm:ss";
			this.endTime.Format = DateTimePickerFormat.Custom;
			this.endTime.Location = new Point(494, 6);
			this.endTime.Name = "endTime";
			this.endTime.ShowUpDown = true;
			this.endTime.Size = new Size(68, 20);
			this.endTime.TabIndex = 4;
			// 
			// endDate
			// 
			this.endDate.Format = DateTimePickerFormat.Short;
			this.endDate.Location = new Point(392, 6);
			this.endDate.Name = "endDate";
			this.endDate.Size = new Size(96, 20);
			this.endDate.TabIndex = 3;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point(13, 10);
			this.label1.Name = "label1";
			this.label1.Size = new Size(90, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Start Date && Time";
			// 
			// startTime
			// 
			this.startTime.CustomFormat = "HH:mm:ss";
			this.startTime.Format = DateTimePickerFormat.Custom;
			this.startTime.Location = new Point(214, 6);
			this.startTime.Name = "startTime";
			this.startTime.ShowUpDown = true;
			this.startTime.Size = new Size(68, 20);
			this.startTime.TabIndex = 2;
			// 
			// startDate
			// 
			this.startDate.Format = DateTimePickerFormat.Short;
			this.startDate.Location = new Point(112, 6);
			this.startDate.Name = "startDate";
			this.startDate.Size = new Size(96, 20);
			this.startDate.TabIndex = 1;
			// 
			// panel1
			// 
			this.panel1.BorderStyle = BorderStyle.Fixed3D;
			this.panel1.Controls.Add(this.chart1);
			this.panel1.Dock = DockStyle.Fill;
			this.panel1.Location = new Point(0, 59);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(884, 603);
			this.panel1.TabIndex = 5;
			// 
			// chart1
			// 
			this.chart1.Dock = DockStyle.Fill;
			this.chart1.Location = new Point(0, 0);
			this.chart1.Name = "chart1";
			this.chart1.Size = new Size(880, 599);
			this.chart1.TabIndex = 0;
			this.chart1.Text = "chart1";
			this.chart1.Visible = false;
			// 
			// ReportBusiestTimesForFreq
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(884, 662);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.toolPanel);
			this.Name = "ReportBusiestTimesForFreq";
			this.Text = "ᶠᵐˢ Busiest Times for a Frequency";
			this.Shown += new System.EventHandler(ReportBusiestTimesForFreq_Shown);
			this.toolPanel.ResumeLayout(false);
			this.toolPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.resolution)).EndInit();
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.chart1)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		private Panel toolPanel;
		private Button printChart;
		private Button copyToClipboard;
		private Button buttonRun;
		private Label label3;
		private Label label2;
		private DateTimePicker endTime;
		private DateTimePicker endDate;
		private Label label1;
		private DateTimePicker startTime;
		private DateTimePicker startDate;
		private Panel panel1;
		private System.Windows.Forms.DataVisualization.Charting.Chart chart1;
		private TextBox frequency;
		private NumericUpDown resolution;
		private Label label4;
	}
}
