using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace PelvaZa.Scheduler
{
    partial class SchedulerCollapsiblePanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer Control

        public static string Copyright { get; } = "Copyright © Dana Holt 2021";

        private void InitializeComponent()
        {
            this.buttonMaintain = new System.Windows.Forms.Button();
            this.checkBoxRun = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.labelSelectedSched = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.labelNextEvent = new System.Windows.Forms.Label();
            this.checkBoxIgnoreDates = new System.Windows.Forms.CheckBox();
            this.checkBoxLogActivities = new System.Windows.Forms.CheckBox();
            this.labelNextEventDate = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // buttonMaintain
            // 
            this.buttonMaintain.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonMaintain.Location = new System.Drawing.Point(48, 10);
            this.buttonMaintain.Margin = new System.Windows.Forms.Padding(0);
            this.buttonMaintain.Name = "buttonMaintain";
            this.buttonMaintain.Size = new System.Drawing.Size(186, 31);
            this.buttonMaintain.TabIndex = 0;
            this.buttonMaintain.Text = "Manage Schedules";
            this.buttonMaintain.UseVisualStyleBackColor = true;
            this.buttonMaintain.Click += new System.EventHandler(this.buttonManage_Click);
            // 
            // checkBoxRun
            // 
            this.checkBoxRun.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxRun.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxRun.Location = new System.Drawing.Point(48, 166);
            this.checkBoxRun.Margin = new System.Windows.Forms.Padding(0);
            this.checkBoxRun.Name = "checkBoxRun";
            this.checkBoxRun.Size = new System.Drawing.Size(186, 31);
            this.checkBoxRun.TabIndex = 4;
            this.checkBoxRun.Text = "Run the selected Schedule";
            this.checkBoxRun.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxRun.UseVisualStyleBackColor = true;
            this.checkBoxRun.CheckedChanged += new System.EventHandler(this.checkBoxRun_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.label1.Location = new System.Drawing.Point(9, 48);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(130, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "Selected Schedule:";
            // 
            // labelSelectedSched
            // 
            this.labelSelectedSched.AutoEllipsis = true;
            this.labelSelectedSched.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.labelSelectedSched.Location = new System.Drawing.Point(34, 68);
            this.labelSelectedSched.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelSelectedSched.Name = "labelSelectedSched";
            this.labelSelectedSched.Size = new System.Drawing.Size(229, 16);
            this.labelSelectedSched.TabIndex = 1;
            this.labelSelectedSched.Text = "temp";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 211);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(83, 20);
            this.label2.TabIndex = 5;
            this.label2.Text = "Next Event:";
            // 
            // labelNextEvent
            // 
            this.labelNextEvent.AutoEllipsis = true;
            this.labelNextEvent.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.labelNextEvent.Location = new System.Drawing.Point(34, 230);
            this.labelNextEvent.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelNextEvent.Name = "labelNextEvent";
            this.labelNextEvent.Size = new System.Drawing.Size(229, 39);
            this.labelNextEvent.TabIndex = 6;
            this.labelNextEvent.Text = "now is the time for all good men to yada yada yada yada yada yada\r\n";
            // 
            // checkBoxIgnoreDates
            // 
            this.checkBoxIgnoreDates.AutoSize = true;
            this.checkBoxIgnoreDates.Location = new System.Drawing.Point(12, 98);
            this.checkBoxIgnoreDates.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxIgnoreDates.Name = "checkBoxIgnoreDates";
            this.checkBoxIgnoreDates.Size = new System.Drawing.Size(220, 24);
            this.checkBoxIgnoreDates.TabIndex = 2;
            this.checkBoxIgnoreDates.Text = "Ignore Dates; use only Times";
            this.checkBoxIgnoreDates.UseVisualStyleBackColor = true;
            this.checkBoxIgnoreDates.CheckedChanged += new System.EventHandler(this.checkBoxIgnoreDates_CheckedChanged);
            // 
            // checkBoxLogActivities
            // 
            this.checkBoxLogActivities.AutoSize = true;
            this.checkBoxLogActivities.Location = new System.Drawing.Point(12, 126);
            this.checkBoxLogActivities.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxLogActivities.Name = "checkBoxLogActivities";
            this.checkBoxLogActivities.Size = new System.Drawing.Size(150, 24);
            this.checkBoxLogActivities.TabIndex = 3;
            this.checkBoxLogActivities.Text = "Log activity to file";
            this.checkBoxLogActivities.UseVisualStyleBackColor = true;
            this.checkBoxLogActivities.CheckedChanged += new System.EventHandler(this.checkBoxLog_CheckedChanged);
            // 
            // labelNextEventDate
            // 
            this.labelNextEventDate.Location = new System.Drawing.Point(90, 211);
            this.labelNextEventDate.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelNextEventDate.Name = "labelNextEventDate";
            this.labelNextEventDate.Size = new System.Drawing.Size(144, 16);
            this.labelNextEventDate.TabIndex = 7;
            // 
            // SchedulerCollapsiblePanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.labelNextEventDate);
            this.Controls.Add(this.labelSelectedSched);
            this.Controls.Add(this.checkBoxLogActivities);
            this.Controls.Add(this.checkBoxIgnoreDates);
            this.Controls.Add(this.labelNextEvent);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.checkBoxRun);
            this.Controls.Add(this.buttonMaintain);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SchedulerCollapsiblePanel";
            this.Size = new System.Drawing.Size(277, 302);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Variables

        private volatile SchedulerTimer _schedulerTimer;
        private bool _ignoreDates;
        private bool _logActivities;
        private volatile DataTable _freqs;
        private readonly SDRSharp.Common.ISharpControl _controlInterface;
        private bool _started;
        private string _fileTarget;
        private Button buttonMaintain;
        private CheckBox checkBoxRun;
        private Label label1;
        private Label labelSelectedSched;
        private Label label2;
        private Label labelNextEvent;
        private CheckBox checkBoxIgnoreDates;
        private CheckBox checkBoxLogActivities;
        private Label labelNextEventDate;

        #endregion
    }
}
