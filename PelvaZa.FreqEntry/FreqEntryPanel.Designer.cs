using System.Windows.Forms;

namespace PelvaZa.FreqEntry
{
    public partial class FreqEntryPanel
    {
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it can be null here. The child
            // controls are disposed by base.Dispose.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            frequencyNumericUpDown = new System.Windows.Forms.NumericUpDown();
            frequencyLabel = new System.Windows.Forms.Label();
            centerFreqNumericUpDown = new System.Windows.Forms.NumericUpDown();
            centerLabel = new System.Windows.Forms.Label();
            instructionLabel = new System.Windows.Forms.Label();
            setFreqs = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)frequencyNumericUpDown).BeginInit();
            ((System.ComponentModel.ISupportInitialize)centerFreqNumericUpDown).BeginInit();
            SuspendLayout();
            // 
            // frequencyNumericUpDown
            // 
            frequencyNumericUpDown.BackColor = System.Drawing.SystemColors.Window;
            frequencyNumericUpDown.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            frequencyNumericUpDown.Increment = new decimal(new int[] { 10, 0, 0, 0 });
            frequencyNumericUpDown.Location = new System.Drawing.Point(96, 107);
            frequencyNumericUpDown.Margin = new System.Windows.Forms.Padding(0);
            frequencyNumericUpDown.Maximum = new decimal(new int[] { -727379968, 232, 0, 0 });
            frequencyNumericUpDown.Minimum = new decimal(new int[] { 100000, 0, 0, int.MinValue });
            frequencyNumericUpDown.Name = "frequencyNumericUpDown";
            frequencyNumericUpDown.Size = new System.Drawing.Size(165, 27);
            frequencyNumericUpDown.TabIndex = 4;
            frequencyNumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            frequencyNumericUpDown.ThousandsSeparator = true;
            frequencyNumericUpDown.Enter += FrequencyNumericUpDownEnter;
            // 
            // frequencyLabel
            // 
            frequencyLabel.Location = new System.Drawing.Point(16, 109);
            frequencyLabel.Margin = new System.Windows.Forms.Padding(0);
            frequencyLabel.Name = "frequencyLabel";
            frequencyLabel.Size = new System.Drawing.Size(77, 20);
            frequencyLabel.TabIndex = 3;
            frequencyLabel.Text = "Frequency";
            frequencyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // centerFreqNumericUpDown
            // 
            centerFreqNumericUpDown.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            centerFreqNumericUpDown.Increment = new decimal(new int[] { 10, 0, 0, 0 });
            centerFreqNumericUpDown.Location = new System.Drawing.Point(96, 64);
            centerFreqNumericUpDown.Margin = new System.Windows.Forms.Padding(0);
            centerFreqNumericUpDown.Maximum = new decimal(new int[] { -727379968, 232, 0, 0 });
            centerFreqNumericUpDown.Name = "centerFreqNumericUpDown";
            centerFreqNumericUpDown.Size = new System.Drawing.Size(165, 27);
            centerFreqNumericUpDown.TabIndex = 2;
            centerFreqNumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            centerFreqNumericUpDown.ThousandsSeparator = true;
            centerFreqNumericUpDown.Enter += CenterFreqNumericUpDownEnter;
            // 
            // centerLabel
            // 
            centerLabel.Location = new System.Drawing.Point(16, 66);
            centerLabel.Margin = new System.Windows.Forms.Padding(0);
            centerLabel.Name = "centerLabel";
            centerLabel.Size = new System.Drawing.Size(59, 20);
            centerLabel.TabIndex = 1;
            centerLabel.Text = "Center";
            centerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // instructionLabel
            // 
            instructionLabel.Location = new System.Drawing.Point(49, 11);
            instructionLabel.Name = "instructionLabel";
            instructionLabel.Size = new System.Drawing.Size(179, 40);
            instructionLabel.TabIndex = 0;
            instructionLabel.Text = "Enter frequencies in Hertz without separators";
            instructionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // setFreqs
            // 
            setFreqs.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            setFreqs.Location = new System.Drawing.Point(65, 153);
            setFreqs.Name = "setFreqs";
            setFreqs.Size = new System.Drawing.Size(147, 38);
            setFreqs.TabIndex = 5;
            setFreqs.Text = "Set Frequencies";
            setFreqs.UseVisualStyleBackColor = true;
            setFreqs.Click += SetFrequenciesClick;
            setFreqs.Paint += SetFreqsPaint;
            // 
            // FreqEntryPanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(setFreqs);
            Controls.Add(instructionLabel);
            Controls.Add(frequencyNumericUpDown);
            Controls.Add(frequencyLabel);
            Controls.Add(centerFreqNumericUpDown);
            Controls.Add(centerLabel);
            Margin = new System.Windows.Forms.Padding(0);
            Name = "FreqEntryPanel";
            Size = new System.Drawing.Size(293, 220);
            Load += FreqEntryPanelLoad;
            ((System.ComponentModel.ISupportInitialize)frequencyNumericUpDown).EndInit();
            ((System.ComponentModel.ISupportInitialize)centerFreqNumericUpDown).EndInit();
            ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.NumericUpDown frequencyNumericUpDown;
        private System.Windows.Forms.Label frequencyLabel;
        private System.Windows.Forms.NumericUpDown centerFreqNumericUpDown;
        private System.Windows.Forms.Label centerLabel;
        private System.Windows.Forms.Label instructionLabel;
        private System.Windows.Forms.Button setFreqs;
    }
}
