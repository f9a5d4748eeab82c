/*
 * A user control that shows a list of scanner decisions pushed to it by its parent panel. Below
 * the list is a button bar to erase the list, copy it to the clipboard and change the font size,
 * and a context menu lets the user request closing. The constructor builds the controls, creates
 * the list font and subscribes to the parent's DecisionEvent; each event is handed to Shared,
 * which adds rows to the list. Rows are owner-drawn by Shared with the font and divider pen held
 * here. Disposal unsubscribes and releases both.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PelvaZa.Common;
using System.ComponentModel;

namespace PelvaZa.FreqMgr
{
    [DesignTimeVisible(false)]
    [Category("PelvaZa")]
    [Description("Scanner Decisions Plugin; a sub-plugin of Frequency Manager + Scanner")]

    // Provides scanner decision support
    internal sealed class ScanDecisionsPlugin : UserControl
    {
        public static string Copyright { get; } = "Copyright © Sam Rivers 2015-2017";
        private Pen _dividerPen;

        internal string PluginPosition { get; set; }

        private readonly FreqMgrPanel _parent;
        /// <summary>
        /// Owned by this control: each font-size change replaces it, and the old instance is
        /// disposed.
        /// </summary>
        private Font _lvFont;

        private IContainer components;
        private Panel buttonPanel;
        private Button decisionsCopyButton;
        private Button decisionsEraseButton;
        private Panel listPanel;
        private ListView lv;
        private ContextMenuStrip ctxtMenu;
        private ToolStripMenuItem closeMenuItem;
        private Button fontLarger;
        private Button fontSmaller;

        /// <summary>
        /// Raised only from the context menu's Close item.
        /// </summary>
        public event EventHandler<EventArgs> CloseRequested;

        // Add opaque style for use in the DropShadow panel
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams handleParam = base.CreateParams;
                // ORing keeps the extended styles the base class already set. The composited flag
                // makes Windows paint this window and its children bottom-to-top in one
                // double-buffered pass.
                handleParam.ExStyle |= 0x02000000; //WS_EX_COMPOSITED       
                return handleParam;
            }
        }

        /// <summary>
        /// One tooltip instance is reused for every copy confirmation.
        /// </summary>
        private readonly ToolTip _copyResult = new ToolTip();

        internal ScanDecisionsPlugin(FreqMgrPanel parent, float fontSize)
        {
            // Must run first so that lv exists before Shared sets it up and handlers are attached.
            InitializeComponent();
            _lvFont = new Font(Font.FontFamily, fontSize);
            Shared.ScanDecInitialize(ref lv, _lvFont);
            lv.DrawItem += lv_DrawItem;
            lv.DrawSubItem += lv_DrawSubItem;
            _parent = parent;
            // The parent holds this subscription, so it is removed in the Disposed handler.
            // Otherwise the parent would keep this control alive and keep updating a disposed
            // list.
            _parent.DecisionEvent += parent_DecisionEvent;
            Disposed += ScanDecisionsPlugin_Disposed;
        }

        private void ScanDecisionsPlugin_Disposed(object sender, EventArgs e)
        {
            _parent.DecisionEvent -= parent_DecisionEvent;
            _lvFont.Dispose();
            _dividerPen?.Dispose();
        }

        private void parent_DecisionEvent(object sender, DecisionEventArgs e)
        {
            UpdateListBox(e);
        }

        // -----------------------------------------------------------------------------------------------------
        private void UpdateListBox(DecisionEventArgs e)
        {
            Shared.ScanDecUpdateListBox(ref lv, e);
        }

        internal void SetColors(string foreColor, string backColor)
        {
            ColorConverter converter = new ColorConverter();
            // Accepts hex with or without a leading '#', so "FF0000" becomes "#FF0000". Neither
            // argument may be null.
            if (!foreColor.StartsWith("#")) foreColor = "#" + foreColor;
            if (!backColor.StartsWith("#")) backColor = "#" + backColor;
            lv.ForeColor = (Color)converter.ConvertFromString(foreColor);
            lv.BackColor = (Color)converter.ConvertFromString(backColor);
            // The panel and the control itself take the list colours, so the area around the list
            // matches it.
            buttonPanel.BackColor = lv.BackColor;
            BackColor = lv.BackColor;
            ForeColor = lv.ForeColor;
            // The divider pen follows the text colour, so divider rows match the text. Until
            // SetColors runs, it stays null. The earlier pen is released.
            _dividerPen?.Dispose();
            _dividerPen = new Pen(lv.ForeColor);
        }

        internal void Clear()
        {
            lv.Items.Clear();
        }

        //--------------------------------------------------------------------------------------
        // Erases the Scanner Decisions List
        private void decisionsEraseButton_Click(object sender, EventArgs e)
        {
            lv.Items.Clear();
        }

        //--------------------------------------------------------------------------------------
        // Copies the Scanner Decisions List contents to the clipboard
        private void decisionsCopyButton_Click(object sender, EventArgs e)
        {
            // An empty list returns before the clipboard is touched, so its previous content
            // stays.
            if (lv.Items.Count <= 0) return; // just to be sure
            string theLine = string.Empty;
            StringBuilder theLines = new StringBuilder();
            foreach (ListViewItem theItem in lv.Items)
            {
                if (theItem.Tag.ToString() == "divider")
                {
                    // A divider row becomes a rule of 80 em dashes.
                    theLine = new string('—', 80);
                }
                if (theItem.Tag.ToString() == "data")
                {
                    // Data rows use the item's Name, forced to exactly 80 characters: a
                    // 10-character name gets 70 trailing spaces, and a 100-character name is cut
                    // to its first 80.
                    theLine = theItem.Name.PadRight(80).Substring(0, 80);
                }
                theLines.AppendLine(theLine);
            }
            try
            {
                Clipboard.SetText(theLines.ToString());
                Control parentButton = (Control)sender;
                // The sender is cast to a Control. The tooltip appears 5 px to the right of the
                // clicked button, 3 px above the list panel's bottom edge, for 2000 ms.
                _copyResult.Show("Copied OK", this, (new Point(parentButton.Left + parentButton.Width + 5, listPanel.Height - 3)), 2000);
            }
            catch
            {
                return; // do nothing
            }
        }

        private void lv_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            Shared.ScanDecDrawItem(ref lv, _dividerPen, e);
        }

        //-----------------------------------------------------------------------------------------------------------------------
        private void lv_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            Shared.ScanDecDrawSubItem(ref lv, _lvFont, ForeColor, e);
        }

        private void decisionsEraseButton_ForeColorChanged(object sender, EventArgs e)
        {
            // Setting the same colour again raises no further ForeColorChanged, so this handler
            // does not loop.
            decisionsEraseButton.ForeColor = SystemColors.ControlText; // kludge: diusables windows button ForeColor change
        }

        private void decisionsCopyButton_ForeColorChanged(object sender, EventArgs e)
        {
            decisionsCopyButton.ForeColor = SystemColors.ControlText; // kludge: diusables windows button ForeColor change
        }

        private void closeMenuItem_Click(object sender, EventArgs e)
        {
            CloseRequested?.Invoke(this, new EventArgs());
        }

        private void fontSmaller_Click(object sender, EventArgs e)
        {
            float newFontSize = _lvFont.Size - 1;
            // Shrinks one point at a time down to a floor of 1: size 2 becomes 1, but 1.5 would
            // give 0.5 and is refused.
            if (newFontSize < 1) return;
            var oldFont = _lvFont;
            // The new font is in place before the old one is disposed, so _lvFont never refers to
            // a disposed font.
            _lvFont = new Font(lv.Font.FontFamily, newFontSize);
            Shared.ScanDecFontSize(ref lv, newFontSize);
            oldFont.Dispose();
        }

        private void fontLarger_Click(object sender, EventArgs e)
        {
            // No upper limit is applied when growing.
            float newFontSize = _lvFont.Size + 1;
            var oldFont = _lvFont;
            _lvFont = new Font(lv.Font.FontFamily, newFontSize);
            Shared.ScanDecFontSize(ref lv, newFontSize);
            oldFont.Dispose();
        }

        private void fontSmaller_ForeColorChanged(object sender, EventArgs e)
        {
            fontSmaller.ForeColor = SystemColors.ControlText; // kludge: diusables windows button ForeColor change
        }

        private void fontLarger_ForeColorChanged(object sender, EventArgs e)
        {
            fontLarger.ForeColor = SystemColors.ControlText; // kludge: diusables windows button ForeColor change
        }

        /// <summary>
        /// listPanel is added before buttonPanel, so docking places the 30 px bottom panel first
        /// and the Fill panel takes the rest.
        /// </summary>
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
            //
            // buttonPanel
            //
            this.buttonPanel.BackColor = System.Drawing.SystemColors.ControlText;
            this.buttonPanel.Controls.Add(this.fontLarger);
            this.buttonPanel.Controls.Add(this.fontSmaller);
            this.buttonPanel.Controls.Add(this.decisionsCopyButton);
            this.buttonPanel.Controls.Add(this.decisionsEraseButton);
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonPanel.Location = new System.Drawing.Point(0, 157);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(275, 30);
            this.buttonPanel.TabIndex = 1;
            //
            // fontLarger
            //
            this.fontLarger.Anchor = AnchorStyles.Top;
            this.fontLarger.Location = new System.Drawing.Point(222, 3);
            this.fontLarger.Name = "fontLarger";
            this.fontLarger.Size = new System.Drawing.Size(28, 23);
            this.fontLarger.TabIndex = 7;
            this.fontLarger.Text = "A";
            this.fontLarger.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.fontLarger.UseVisualStyleBackColor = true;
            this.fontLarger.ForeColorChanged += new System.EventHandler(this.fontLarger_ForeColorChanged);
            this.fontLarger.Click += new System.EventHandler(this.fontLarger_Click);
            //
            // fontSmaller
            //
            this.fontSmaller.Anchor = AnchorStyles.Top;
            this.fontSmaller.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fontSmaller.Location = new System.Drawing.Point(196, 3);
            this.fontSmaller.Margin = new System.Windows.Forms.Padding(0);
            this.fontSmaller.Name = "fontSmaller";
            this.fontSmaller.Size = new System.Drawing.Size(28, 23);
            this.fontSmaller.TabIndex = 6;
            this.fontSmaller.Text = "A";
            this.fontSmaller.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.fontSmaller.UseVisualStyleBackColor = true;
            this.fontSmaller.ForeColorChanged += new System.EventHandler(this.fontSmaller_ForeColorChanged);
            this.fontSmaller.Click += new System.EventHandler(this.fontSmaller_Click);
            //
            // decisionsCopyButton
            //
            this.decisionsCopyButton.Anchor = AnchorStyles.Top;
            this.decisionsCopyButton.Location = new System.Drawing.Point(109, 3);
            this.decisionsCopyButton.Name = "decisionsCopyButton";
            this.decisionsCopyButton.Size = new System.Drawing.Size(75, 23);
            this.decisionsCopyButton.TabIndex = 5;
            this.decisionsCopyButton.Text = "Copy";
            this.decisionsCopyButton.UseVisualStyleBackColor = true;
            this.decisionsCopyButton.ForeColorChanged += new System.EventHandler(this.decisionsCopyButton_ForeColorChanged);
            this.decisionsCopyButton.Click += new System.EventHandler(this.decisionsCopyButton_Click);
            //
            // decisionsEraseButton
            //
            this.decisionsEraseButton.Anchor = AnchorStyles.Top;
            this.decisionsEraseButton.Location = new System.Drawing.Point(28, 3);
            this.decisionsEraseButton.Name = "decisionsEraseButton";
            this.decisionsEraseButton.Size = new System.Drawing.Size(75, 23);
            this.decisionsEraseButton.TabIndex = 4;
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
            this.listPanel.Size = new System.Drawing.Size(275, 157);
            this.listPanel.TabIndex = 2;
            //
            // lv
            //
            this.lv.BackColor = System.Drawing.SystemColors.ControlText;
            this.lv.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lv.ContextMenuStrip = this.ctxtMenu;
            this.lv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lv.FullRowSelect = true;
            this.lv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lv.Location = new System.Drawing.Point(0, 0);
            this.lv.Margin = new System.Windows.Forms.Padding(0);
            this.lv.Name = "lv";
            this.lv.OwnerDraw = true;
            this.lv.Size = new System.Drawing.Size(275, 157);
            this.lv.TabIndex = 2;
            this.lv.UseCompatibleStateImageBehavior = false;
            this.lv.View = System.Windows.Forms.View.Details;
            this.lv.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.lv_DrawItem);
            //
            // ctxtMenu
            //
            this.ctxtMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.closeMenuItem});
            this.ctxtMenu.Name = "contextMenuStrip1";
            this.ctxtMenu.ShowImageMargin = false;
            this.ctxtMenu.Size = new System.Drawing.Size(103, 26);
            //
            // closeMenuItem
            //
            this.closeMenuItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.closeMenuItem.Name = "closeMenuItem";
            this.closeMenuItem.Size = new System.Drawing.Size(102, 22);
            this.closeMenuItem.Text = "        Close";
            this.closeMenuItem.Click += new System.EventHandler(this.closeMenuItem_Click);
            //
            // this
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.Maroon;
            this.Controls.Add(this.listPanel);
            this.Controls.Add(this.buttonPanel);
            this.DoubleBuffered = true;
            this.Name = "ScanDecisionsPlugin";
            this.Size = new System.Drawing.Size(275, 187);
            this.buttonPanel.ResumeLayout(false);
            this.listPanel.ResumeLayout(false);
            this.ctxtMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
