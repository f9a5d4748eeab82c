using System.Windows.Forms;
namespace PelvaZa.FreqMgr
{
    partial class ScanDecisionsWindow
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Panel buttonPanel;
        private Button decisionsCopyButton;
        private Button decisionsCloseButton;
        private Button decisionsEraseButton;
        private Panel listPanel;
        private ListView lv;
        private Button fontLarger;
        private Button fontSmaller;
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonPanel = new System.Windows.Forms.Panel();
            this.fontLarger = new System.Windows.Forms.Button();
            this.fontSmaller = new System.Windows.Forms.Button();
            this.decisionsCopyButton = new System.Windows.Forms.Button();
            this.decisionsCloseButton = new System.Windows.Forms.Button();
            this.decisionsEraseButton = new System.Windows.Forms.Button();
            this.listPanel = new System.Windows.Forms.Panel();
            this.lv = new System.Windows.Forms.ListView();
            this.buttonPanel.SuspendLayout();
            this.listPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonPanel
            // 
            this.buttonPanel.BackColor = System.Drawing.SystemColors.ControlText;
            this.buttonPanel.Controls.Add(this.fontLarger);
            this.buttonPanel.Controls.Add(this.fontSmaller);
            this.buttonPanel.Controls.Add(this.decisionsCopyButton);
            this.buttonPanel.Controls.Add(this.decisionsCloseButton);
            this.buttonPanel.Controls.Add(this.decisionsEraseButton);
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonPanel.Location = new System.Drawing.Point(0, 314);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(434, 30);
            this.buttonPanel.TabIndex = 5;
            // 
            // fontLarger
            // 
            this.fontLarger.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.fontLarger.Location = new System.Drawing.Point(349, 4);
            this.fontLarger.Name = "fontLarger";
            this.fontLarger.Size = new System.Drawing.Size(28, 23);
            this.fontLarger.TabIndex = 8;
            this.fontLarger.Text = "A";
            this.fontLarger.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.fontLarger.UseVisualStyleBackColor = true;
            this.fontLarger.ForeColorChanged += new System.EventHandler(this.fontLarger_ForeColorChanged);
            this.fontLarger.Click += new System.EventHandler(this.fontLarger_Click);
            // 
            // fontSmaller
            // 
            this.fontSmaller.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.fontSmaller.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fontSmaller.Location = new System.Drawing.Point(322, 4);
            this.fontSmaller.Name = "fontSmaller";
            this.fontSmaller.Size = new System.Drawing.Size(28, 23);
            this.fontSmaller.TabIndex = 7;
            this.fontSmaller.Text = "A";
            this.fontSmaller.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.fontSmaller.UseVisualStyleBackColor = true;
            this.fontSmaller.ForeColorChanged += new System.EventHandler(this.fontSmaller_ForeColorChanged);
            this.fontSmaller.Click += new System.EventHandler(this.fontSmaller_Click);
            // 
            // decisionsCopyButton
            // 
            this.decisionsCopyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.decisionsCopyButton.Location = new System.Drawing.Point(146, 4);
            this.decisionsCopyButton.Name = "decisionsCopyButton";
            this.decisionsCopyButton.Size = new System.Drawing.Size(75, 23);
            this.decisionsCopyButton.TabIndex = 6;
            this.decisionsCopyButton.Text = "Copy";
            this.decisionsCopyButton.UseVisualStyleBackColor = true;
            this.decisionsCopyButton.ForeColorChanged += new System.EventHandler(this.decisionsCopyButton_ForeColorChanged);
            this.decisionsCopyButton.Click += new System.EventHandler(this.decisionsCopyButton_Click);
            // 
            // decisionsCloseButton
            // 
            this.decisionsCloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.decisionsCloseButton.Location = new System.Drawing.Point(232, 4);
            this.decisionsCloseButton.Name = "decisionsCloseButton";
            this.decisionsCloseButton.Size = new System.Drawing.Size(75, 23);
            this.decisionsCloseButton.TabIndex = 3;
            this.decisionsCloseButton.Text = "Close";
            this.decisionsCloseButton.UseVisualStyleBackColor = true;
            this.decisionsCloseButton.ForeColorChanged += new System.EventHandler(this.decisionsCloseButton_ForeColorChanged);
            this.decisionsCloseButton.Click += new System.EventHandler(this.CloseButtonClick);
            // 
            // decisionsEraseButton
            // 
            this.decisionsEraseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.decisionsEraseButton.Location = new System.Drawing.Point(59, 4);
            this.decisionsEraseButton.Name = "decisionsEraseButton";
            this.decisionsEraseButton.Size = new System.Drawing.Size(75, 23);
            this.decisionsEraseButton.TabIndex = 2;
            this.decisionsEraseButton.Text = "Erase";
            this.decisionsEraseButton.UseVisualStyleBackColor = true;
            this.decisionsEraseButton.ForeColorChanged += new System.EventHandler(this.decisionsEraseButton_ForeColorChanged);
            this.decisionsEraseButton.Click += new System.EventHandler(this.decisionsEraseButton_Click);
            // 
            // listPanel
            // 
            this.listPanel.Controls.Add(this.lv);
            this.listPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listPanel.Location = new System.Drawing.Point(0, 0);
            this.listPanel.Name = "listPanel";
            this.listPanel.Size = new System.Drawing.Size(434, 314);
            this.listPanel.TabIndex = 6;
            // 
            // lv
            // 
            this.lv.BackColor = System.Drawing.SystemColors.ControlText;
            this.lv.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lv.Location = new System.Drawing.Point(0, 0);
            this.lv.Margin = new System.Windows.Forms.Padding(0);
            this.lv.Name = "lv";
            this.lv.OwnerDraw = true;
            this.lv.Size = new System.Drawing.Size(434, 314);
            this.lv.TabIndex = 6;
            this.lv.UseCompatibleStateImageBehavior = false;
            this.lv.View = System.Windows.Forms.View.Details;
            // 
            // ScanDecisionsWindow
            // 
            this.AcceptButton = this.decisionsEraseButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(434, 344);
            this.Controls.Add(this.listPanel);
            this.Controls.Add(this.buttonPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScanDecisionsWindow";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "ᶠᵐˢ Scanner Decisions";
            this.buttonPanel.ResumeLayout(false);
            this.listPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
