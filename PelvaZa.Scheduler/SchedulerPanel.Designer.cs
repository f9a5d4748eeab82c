namespace PelvaZa.Scheduler
{
    partial class SchedulerPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonMaintain = new System.Windows.Forms.Button();
            this.buttonRun = new System.Windows.Forms.Button();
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
            this.buttonMaintain.BackColor = System.Drawing.SystemColors.Control;
            this.buttonMaintain.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonMaintain.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonMaintain.Location = new System.Drawing.Point(48, 10);
            this.buttonMaintain.Margin = new System.Windows.Forms.Padding(0);
            this.buttonMaintain.Name = "buttonMaintain";
            this.buttonMaintain.Size = new System.Drawing.Size(186, 33);
            this.buttonMaintain.TabIndex = 0;
            this.buttonMaintain.Text = "Manage Schedules";
            this.buttonMaintain.UseVisualStyleBackColor = false;
            this.buttonMaintain.Click += new System.EventHandler(this.ButtonManageClick);
            this.buttonMaintain.Paint += new System.Windows.Forms.PaintEventHandler(this.ButtonMaintainPaint);
            // 
            // buttonRun
            // 
            this.buttonRun.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonRun.Location = new System.Drawing.Point(48, 166);
            this.buttonRun.Margin = new System.Windows.Forms.Padding(0);
            this.buttonRun.Name = "buttonRun";
            this.buttonRun.Size = new System.Drawing.Size(186, 33);
            this.buttonRun.TabIndex = 5;
            this.buttonRun.Text = "Run the selected Schedule";
            this.buttonRun.UseVisualStyleBackColor = true;
            this.buttonRun.Click += new System.EventHandler(this.ButtonRunClick);
            this.buttonRun.Paint += new System.Windows.Forms.PaintEventHandler(this.ButtonRunPaint);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.label1.Location = new System.Drawing.Point(9, 48);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(133, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "Selected Schedule:";
            // 
            // labelSelectedSched
            // 
            this.labelSelectedSched.AutoEllipsis = true;
            this.labelSelectedSched.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.labelSelectedSched.Location = new System.Drawing.Point(34, 68);
            this.labelSelectedSched.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelSelectedSched.Name = "labelSelectedSched";
            this.labelSelectedSched.Size = new System.Drawing.Size(229, 20);
            this.labelSelectedSched.TabIndex = 2;
            this.labelSelectedSched.Text = "temp";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 211);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(83, 20);
            this.label2.TabIndex = 6;
            this.label2.Text = "Next Event:";
            // 
            // labelNextEvent
            // 
            this.labelNextEvent.AutoEllipsis = true;
            this.labelNextEvent.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.labelNextEvent.Location = new System.Drawing.Point(34, 230);
            this.labelNextEvent.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelNextEvent.Name = "labelNextEvent";
            this.labelNextEvent.Size = new System.Drawing.Size(229, 39);
            this.labelNextEvent.TabIndex = 8;
            this.labelNextEvent.Text = "now is the time for all good men to yada yada yada yada yada yada\r\n";
            // 
            // checkBoxIgnoreDates
            // 
            this.checkBoxIgnoreDates.AutoSize = true;
            this.checkBoxIgnoreDates.Location = new System.Drawing.Point(12, 98);
            this.checkBoxIgnoreDates.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.checkBoxIgnoreDates.Name = "checkBoxIgnoreDates";
            this.checkBoxIgnoreDates.Size = new System.Drawing.Size(220, 24);
            this.checkBoxIgnoreDates.TabIndex = 3;
            this.checkBoxIgnoreDates.Text = "Ignore Dates; use only Times";
            this.checkBoxIgnoreDates.UseVisualStyleBackColor = true;
            this.checkBoxIgnoreDates.CheckedChanged += new System.EventHandler(this.CheckBoxIgnoreDatesCheckedChanged);
            // 
            // checkBoxLogActivities
            // 
            this.checkBoxLogActivities.AutoSize = true;
            this.checkBoxLogActivities.Location = new System.Drawing.Point(12, 126);
            this.checkBoxLogActivities.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.checkBoxLogActivities.Name = "checkBoxLogActivities";
            this.checkBoxLogActivities.Size = new System.Drawing.Size(150, 24);
            this.checkBoxLogActivities.TabIndex = 4;
            this.checkBoxLogActivities.Text = "Log activity to file";
            this.checkBoxLogActivities.UseVisualStyleBackColor = true;
            this.checkBoxLogActivities.CheckedChanged += new System.EventHandler(this.CheckBoxLogCheckedChanged);
            // 
            // labelNextEventDate
            // 
            this.labelNextEventDate.Location = new System.Drawing.Point(90, 211);
            this.labelNextEventDate.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelNextEventDate.Name = "labelNextEventDate";
            this.labelNextEventDate.Size = new System.Drawing.Size(144, 16);
            this.labelNextEventDate.TabIndex = 7;
            // 
            // SchedulerPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.labelNextEventDate);
            this.Controls.Add(this.labelSelectedSched);
            this.Controls.Add(this.checkBoxLogActivities);
            this.Controls.Add(this.checkBoxIgnoreDates);
            this.Controls.Add(this.labelNextEvent);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonRun);
            this.Controls.Add(this.buttonMaintain);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SchedulerPanel";
            this.Size = new System.Drawing.Size(277, 302);
            this.Load += new System.EventHandler(this.SchedulerPanelLoad);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button buttonMaintain;
        private System.Windows.Forms.Button buttonRun;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelSelectedSched;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label labelNextEvent;
        private System.Windows.Forms.CheckBox checkBoxIgnoreDates;
        private System.Windows.Forms.CheckBox checkBoxLogActivities;
        private System.Windows.Forms.Label labelNextEventDate;
    }
}
