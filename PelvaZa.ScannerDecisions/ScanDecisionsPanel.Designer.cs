namespace PelvaZa.ScannerDecisions
{
    public sealed partial class ScanDecisionsPanel
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buttonPanel = new System.Windows.Forms.Panel();
            this.fontLarger = new System.Windows.Forms.Button();
            this.fontSmaller = new System.Windows.Forms.Button();
            this.decisionsCopyButton = new System.Windows.Forms.Button();
            this.decisionsEraseButton = new System.Windows.Forms.Button();
            this.listPanel = new System.Windows.Forms.Panel();
            this.lv = new System.Windows.Forms.ListView();
            this.ctxtMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.closeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonPanel.SuspendLayout();
            this.listPanel.SuspendLayout();
            this.ctxtMenu.SuspendLayout();
            this.SuspendLayout();

            this.buttonPanel.BackColor = System.Drawing.SystemColors.Control;
            this.buttonPanel.Controls.Add(this.fontLarger);
            this.buttonPanel.Controls.Add(this.fontSmaller);
            this.buttonPanel.Controls.Add(this.decisionsCopyButton);
            this.buttonPanel.Controls.Add(this.decisionsEraseButton);
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonPanel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point);
            this.buttonPanel.Location = new System.Drawing.Point(0, 196);
            this.buttonPanel.Margin = new System.Windows.Forms.Padding(4);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(344, 38);
            this.buttonPanel.TabIndex = 1;

            this.fontLarger.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.fontLarger.BackColor = System.Drawing.SystemColors.Control;
            this.fontLarger.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.fontLarger.ForeColor = System.Drawing.SystemColors.ControlText;
            this.fontLarger.Location = new System.Drawing.Point(278, 4);
            this.fontLarger.Margin = new System.Windows.Forms.Padding(4);
            this.fontLarger.Name = "fontLarger";
            this.fontLarger.Size = new System.Drawing.Size(35, 31);
            this.fontLarger.TabIndex = 7;
            this.fontLarger.Text = "A";
            this.fontLarger.UseVisualStyleBackColor = true;
            this.fontLarger.Click += new System.EventHandler(FontLargerClick);
            this.fontLarger.Paint += new System.Windows.Forms.PaintEventHandler(FontLargerPaint);

            this.fontSmaller.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.fontSmaller.BackColor = System.Drawing.SystemColors.Control;
            this.fontSmaller.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.fontSmaller.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point);
            this.fontSmaller.ForeColor = System.Drawing.SystemColors.ControlText;
            this.fontSmaller.Location = new System.Drawing.Point(245, 4);
            this.fontSmaller.Margin = new System.Windows.Forms.Padding(0);
            this.fontSmaller.Name = "fontSmaller";
            this.fontSmaller.Size = new System.Drawing.Size(35, 31);
            this.fontSmaller.TabIndex = 6;
            this.fontSmaller.Text = "A";
            this.fontSmaller.UseVisualStyleBackColor = true;
            this.fontSmaller.Click += new System.EventHandler(FontSmallerClick);
            this.fontSmaller.Paint += new System.Windows.Forms.PaintEventHandler(FontSmallerPaint);

            this.decisionsCopyButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.decisionsCopyButton.BackColor = System.Drawing.SystemColors.Control;
            this.decisionsCopyButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.decisionsCopyButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.decisionsCopyButton.Location = new System.Drawing.Point(136, 4);
            this.decisionsCopyButton.Margin = new System.Windows.Forms.Padding(4);
            this.decisionsCopyButton.Name = "decisionsCopyButton";
            this.decisionsCopyButton.Size = new System.Drawing.Size(94, 31);
            this.decisionsCopyButton.TabIndex = 5;
            this.decisionsCopyButton.Text = "Copy All";
            this.decisionsCopyButton.UseVisualStyleBackColor = true;
            this.decisionsCopyButton.Click += new System.EventHandler(DecisionsCopyButtonClick);
            this.decisionsCopyButton.Paint += new System.Windows.Forms.PaintEventHandler(DecisionsCopyButtonPaint);

            this.decisionsEraseButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.decisionsEraseButton.BackColor = System.Drawing.SystemColors.Control;
            this.decisionsEraseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.decisionsEraseButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.decisionsEraseButton.Location = new System.Drawing.Point(35, 4);
            this.decisionsEraseButton.Margin = new System.Windows.Forms.Padding(4);
            this.decisionsEraseButton.Name = "decisionsEraseButton";
            this.decisionsEraseButton.Size = new System.Drawing.Size(94, 31);
            this.decisionsEraseButton.TabIndex = 4;
            this.decisionsEraseButton.Text = "Erase";
            this.decisionsEraseButton.UseVisualStyleBackColor = true;
            this.decisionsEraseButton.Click += new System.EventHandler(DecisionsEraseButtonClick);
            this.decisionsEraseButton.Paint += new System.Windows.Forms.PaintEventHandler(DecisionsEraseButtonPaint);

            this.listPanel.Controls.Add(this.lv);
            this.listPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listPanel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point);
            this.listPanel.Location = new System.Drawing.Point(0, 0);
            this.listPanel.Margin = new System.Windows.Forms.Padding(0);
            this.listPanel.Name = "listPanel";
            this.listPanel.Size = new System.Drawing.Size(344, 196);
            this.listPanel.TabIndex = 2;

            this.lv.AutoArrange = false;
            this.lv.BackColor = System.Drawing.SystemColors.Control;
            this.lv.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lv.ContextMenuStrip = this.ctxtMenu;
            this.lv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lv.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point);
            this.lv.FullRowSelect = true;
            this.lv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lv.Location = new System.Drawing.Point(0, 0);
            this.lv.Margin = new System.Windows.Forms.Padding(0);
            this.lv.Name = "lv";
            this.lv.OwnerDraw = true;
            this.lv.ShowItemToolTips = true;
            this.lv.Size = new System.Drawing.Size(344, 196);
            this.lv.TabIndex = 2;
            this.lv.UseCompatibleStateImageBehavior = false;
            this.lv.View = System.Windows.Forms.View.Details;
            this.lv.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(LvDrawItem);

            //
            // ctxtMenu
            //
            this.ctxtMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.ctxtMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.closeMenuItem });
            this.ctxtMenu.Name = "contextMenuStrip1";
            this.ctxtMenu.ShowImageMargin = false;
            this.ctxtMenu.Size = new System.Drawing.Size(122, 28);
            //
            // closeMenuItem
            //
            this.closeMenuItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.closeMenuItem.Name = "closeMenuItem";
            this.closeMenuItem.Size = new System.Drawing.Size(121, 24);
            this.closeMenuItem.Text = "        Close";
            this.closeMenuItem.Click += new System.EventHandler(CloseMenuItemClick);

            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.Maroon;
            this.Controls.Add(this.listPanel);
            this.Controls.Add(this.buttonPanel);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ScanDecisionsPanel";
            this.Size = new System.Drawing.Size(344, 234);
            this.Load += new System.EventHandler(ScanDecisionsPanel_Load);

            this.buttonPanel.ResumeLayout(false);
            this.listPanel.ResumeLayout(false);
            this.ctxtMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel buttonPanel;
        private System.Windows.Forms.Button decisionsCopyButton;
        private System.Windows.Forms.Button decisionsEraseButton;
        private System.Windows.Forms.Panel listPanel;
        private System.Windows.Forms.ListView lv;
        private System.Windows.Forms.ContextMenuStrip ctxtMenu;
        private System.Windows.Forms.ToolStripMenuItem closeMenuItem;
        private System.Windows.Forms.Button fontLarger;
        private System.Windows.Forms.Button fontSmaller;
    }
}
