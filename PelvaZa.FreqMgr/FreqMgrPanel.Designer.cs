namespace PelvaZa.FreqMgr
{
    partial class FreqMgrPanel
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FreqMgrPanel));
            browseButton = new System.Windows.Forms.Button();
            copyFreq = new System.Windows.Forms.Button();
            editButton = new System.Windows.Forms.Button();
            entryInstructionsLabel = new System.Windows.Forms.Label();
            fmGroupBox = new System.Windows.Forms.GroupBox();
            preset10 = new System.Windows.Forms.Label();
            preset9 = new System.Windows.Forms.Label();
            preset8 = new System.Windows.Forms.Label();
            preset7 = new System.Windows.Forms.Label();
            preset6 = new System.Windows.Forms.Label();
            preset5 = new System.Windows.Forms.Label();
            preset4 = new System.Windows.Forms.Label();
            preset3 = new System.Windows.Forms.Label();
            preset2 = new System.Windows.Forms.Label();
            preset1 = new System.Windows.Forms.Label();
            pasteFreq = new System.Windows.Forms.Button();
            toolsButton = new System.Windows.Forms.Button();
            lowerFreqLabel = new System.Windows.Forms.Label();
            menuClear = new System.Windows.Forms.ToolStripMenuItem();
            menuGroups = new System.Windows.Forms.ToolStripMenuItem();
            menuPreferences = new System.Windows.Forms.ToolStripMenuItem();
            menuProtocols = new System.Windows.Forms.ToolStripMenuItem();
            menuServices = new System.Windows.Forms.ToolStripMenuItem();
            menuSet = new System.Windows.Forms.ToolStripMenuItem();
            presetMenu = new System.Windows.Forms.ContextMenuStrip(components);
            scanButton = new System.Windows.Forms.Button();
            scanFlagButton = new System.Windows.Forms.Button();
            scanFreqPanel = new System.Windows.Forms.Panel();
            scanUpperFreqNud = new System.Windows.Forms.NumericUpDown();
            upperFreqLabel = new System.Windows.Forms.Label();
            scanLowerFreqNud = new System.Windows.Forms.NumericUpDown();
            scanFreqRB = new System.Windows.Forms.RadioButton();
            scanFuncBox = new System.Windows.Forms.GroupBox();
            scanGroupPanel = new System.Windows.Forms.Panel();
            scanGroupLabel = new System.Windows.Forms.Label();
            groupList = new System.Windows.Forms.ComboBox();
            scanTargetPanel = new System.Windows.Forms.Panel();
            scanGroupRB = new System.Windows.Forms.RadioButton();
            targetDb = new System.Windows.Forms.NumericUpDown();
            scanHoldButton = new System.Windows.Forms.Button();
            scanLockOutButton = new System.Windows.Forms.Button();
            secDelay = new System.Windows.Forms.NumericUpDown();
            secDelayLabel = new System.Windows.Forms.Label();
            targetDbLabel = new System.Windows.Forms.Label();
            scanSkipButton = new System.Windows.Forms.Button();
            toolsMenu = new System.Windows.Forms.ContextMenuStrip(components);
            fmGroupBox.SuspendLayout();
            presetMenu.SuspendLayout();
            scanFreqPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)scanUpperFreqNud).BeginInit();
            ((System.ComponentModel.ISupportInitialize)scanLowerFreqNud).BeginInit();
            scanFuncBox.SuspendLayout();
            scanGroupPanel.SuspendLayout();
            scanTargetPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)targetDb).BeginInit();
            ((System.ComponentModel.ISupportInitialize)secDelay).BeginInit();
            toolsMenu.SuspendLayout();
            SuspendLayout();
            // 
            // browseButton
            // 
            browseButton.BackColor = System.Drawing.SystemColors.Control;
            browseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            browseButton.ForeColor = System.Drawing.SystemColors.ControlText;
            browseButton.Location = new System.Drawing.Point(98, 62);
            browseButton.Margin = new System.Windows.Forms.Padding(0);
            browseButton.Name = "browseButton";
            browseButton.Size = new System.Drawing.Size(71, 34);
            browseButton.TabIndex = 14;
            browseButton.Text = "Browse";
            browseButton.UseVisualStyleBackColor = true;
            browseButton.Click += this.BrowseButtonClick;
            browseButton.Paint += new System.Windows.Forms.PaintEventHandler(this.PaintButton);
            // 
            // copyFreq
            // 
            copyFreq.BackgroundImage = (System.Drawing.Image)resources.GetObject("copyFreq.BackgroundImage");
            copyFreq.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            copyFreq.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            copyFreq.Location = new System.Drawing.Point(198, 21);
            copyFreq.Margin = new System.Windows.Forms.Padding(4);
            copyFreq.Name = "copyFreq";
            copyFreq.Size = new System.Drawing.Size(28, 30);
            copyFreq.TabIndex = 11;
            copyFreq.TabStop = false;
            copyFreq.UseVisualStyleBackColor = true;
            copyFreq.Click += this.CopyFreqClick;
            copyFreq.Paint += new System.Windows.Forms.PaintEventHandler(this.CopyFreq_Paint);
            copyFreq.MouseHover += this.CopyFreqMouseHover;
            // 
            // editButton
            // 
            editButton.BackColor = System.Drawing.SystemColors.Control;
            editButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            editButton.ForeColor = System.Drawing.SystemColors.ControlText;
            editButton.Location = new System.Drawing.Point(10, 62);
            editButton.Margin = new System.Windows.Forms.Padding(0);
            editButton.Name = "editButton";
            editButton.Size = new System.Drawing.Size(71, 34);
            editButton.TabIndex = 13;
            editButton.Text = "Edit";
            editButton.UseVisualStyleBackColor = true;
            editButton.Click += this.EditButtonClick;
            editButton.Paint += new System.Windows.Forms.PaintEventHandler(this.PaintButton);
            // 
            // entryInstructionsLabel
            // 
            entryInstructionsLabel.Location = new System.Drawing.Point(25, 3);
            entryInstructionsLabel.Margin = new System.Windows.Forms.Padding(0);
            entryInstructionsLabel.Name = "entryInstructionsLabel";
            entryInstructionsLabel.Size = new System.Drawing.Size(179, 40);
            entryInstructionsLabel.TabIndex = 7;
            entryInstructionsLabel.Text = "Enter frequencies in Hertz without separators";
            entryInstructionsLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // fmGroupBox
            // 
            fmGroupBox.Controls.Add(copyFreq);
            fmGroupBox.Controls.Add(preset10);
            fmGroupBox.Controls.Add(preset9);
            fmGroupBox.Controls.Add(preset8);
            fmGroupBox.Controls.Add(preset7);
            fmGroupBox.Controls.Add(preset6);
            fmGroupBox.Controls.Add(preset5);
            fmGroupBox.Controls.Add(preset4);
            fmGroupBox.Controls.Add(preset3);
            fmGroupBox.Controls.Add(preset2);
            fmGroupBox.Controls.Add(preset1);
            fmGroupBox.Controls.Add(pasteFreq);
            fmGroupBox.Controls.Add(toolsButton);
            fmGroupBox.Controls.Add(browseButton);
            fmGroupBox.Controls.Add(editButton);
            fmGroupBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            fmGroupBox.Location = new System.Drawing.Point(5, 6);
            fmGroupBox.Margin = new System.Windows.Forms.Padding(4);
            fmGroupBox.Name = "fmGroupBox";
            fmGroupBox.Padding = new System.Windows.Forms.Padding(4);
            fmGroupBox.Size = new System.Drawing.Size(268, 107);
            fmGroupBox.TabIndex = 0;
            fmGroupBox.TabStop = false;
            fmGroupBox.Text = "Frequency Manager";
            // 
            // preset10
            // 
            preset10.BackColor = System.Drawing.SystemColors.Control;
            preset10.Font = new System.Drawing.Font("Segoe UI", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            preset10.Location = new System.Drawing.Point(160, 40);
            preset10.Margin = new System.Windows.Forms.Padding(0);
            preset10.Name = "preset10";
            preset10.Size = new System.Drawing.Size(25, 12);
            preset10.TabIndex = 10;
            preset10.Tag = "10";
            preset10.Text = "F10";
            preset10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            preset10.MouseClick += PresetMouseClick;
            preset10.MouseLeave += new System.EventHandler(this.PresetMouseLeave);
            preset10.MouseHover += new System.EventHandler(this.PresetMouseHover);
            // 
            // preset9
            // 
            preset9.BackColor = System.Drawing.SystemColors.Control;
            preset9.Font = new System.Drawing.Font("Segoe UI", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            preset9.Location = new System.Drawing.Point(130, 40);
            preset9.Margin = new System.Windows.Forms.Padding(0);
            preset9.Name = "preset9";
            preset9.Size = new System.Drawing.Size(22, 12);
            preset9.TabIndex = 9;
            preset9.Tag = "9";
            preset9.Text = "F9";
            preset9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            preset9.MouseClick += PresetMouseClick;
            preset9.MouseLeave += new System.EventHandler(this.PresetMouseLeave);
            preset9.MouseHover += new System.EventHandler(this.PresetMouseHover);
            // 
            // preset8
            // 
            preset8.BackColor = System.Drawing.SystemColors.Control;
            preset8.Font = new System.Drawing.Font("Segoe UI", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            preset8.Location = new System.Drawing.Point(96, 40);
            preset8.Margin = new System.Windows.Forms.Padding(0);
            preset8.Name = "preset8";
            preset8.Size = new System.Drawing.Size(22, 12);
            preset8.TabIndex = 8;
            preset8.Tag = "8";
            preset8.Text = "F8";
            preset8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            preset8.MouseClick += PresetMouseClick;
            preset8.MouseLeave += new System.EventHandler(this.PresetMouseLeave);
            preset8.MouseHover += new System.EventHandler(this.PresetMouseHover);
            // 
            // preset7
            // 
            preset7.BackColor = System.Drawing.SystemColors.Control;
            preset7.Font = new System.Drawing.Font("Segoe UI", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            preset7.Location = new System.Drawing.Point(59, 40);
            preset7.Margin = new System.Windows.Forms.Padding(0);
            preset7.Name = "preset7";
            preset7.Size = new System.Drawing.Size(22, 12);
            preset7.TabIndex = 7;
            preset7.Tag = "7";
            preset7.Text = "F7";
            preset7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            preset7.MouseClick += PresetMouseClick;
            preset7.MouseLeave += new System.EventHandler(this.PresetMouseLeave);
            preset7.MouseHover += new System.EventHandler(this.PresetMouseHover);
            // 
            // preset6
            // 
            preset6.BackColor = System.Drawing.SystemColors.Control;
            preset6.Font = new System.Drawing.Font("Segoe UI", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            preset6.Location = new System.Drawing.Point(22, 40);
            preset6.Margin = new System.Windows.Forms.Padding(0);
            preset6.Name = "preset6";
            preset6.Size = new System.Drawing.Size(22, 12);
            preset6.TabIndex = 6;
            preset6.Tag = "6";
            preset6.Text = "F6";
            preset6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            preset6.MouseClick += PresetMouseClick;
            preset6.MouseLeave += new System.EventHandler(this.PresetMouseLeave);
            preset6.MouseHover += new System.EventHandler(this.PresetMouseHover);
            // 
            // preset5
            // 
            preset5.BackColor = System.Drawing.SystemColors.Control;
            preset5.Font = new System.Drawing.Font("Segoe UI", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            preset5.Location = new System.Drawing.Point(160, 21);
            preset5.Margin = new System.Windows.Forms.Padding(0);
            preset5.Name = "preset5";
            preset5.Size = new System.Drawing.Size(19, 12);
            preset5.TabIndex = 5;
            preset5.Tag = "5";
            preset5.Text = "F5";
            preset5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            preset5.MouseClick += PresetMouseClick;
            preset5.MouseLeave += new System.EventHandler(this.PresetMouseLeave);
            preset5.MouseHover += new System.EventHandler(this.PresetMouseHover);
            // 
            // preset4
            // 
            preset4.BackColor = System.Drawing.SystemColors.Control;
            preset4.Font = new System.Drawing.Font("Segoe UI", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            preset4.Location = new System.Drawing.Point(130, 21);
            preset4.Margin = new System.Windows.Forms.Padding(0);
            preset4.Name = "preset4";
            preset4.Size = new System.Drawing.Size(22, 12);
            preset4.TabIndex = 4;
            preset4.Tag = "4";
            preset4.Text = "F4";
            preset4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            preset4.MouseClick += PresetMouseClick;
            preset4.MouseLeave += new System.EventHandler(this.PresetMouseLeave);
            preset4.MouseHover += new System.EventHandler(this.PresetMouseHover);
            // 
            // preset3
            // 
            preset3.BackColor = System.Drawing.SystemColors.Control;
            preset3.Font = new System.Drawing.Font("Segoe UI", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            preset3.Location = new System.Drawing.Point(96, 21);
            preset3.Margin = new System.Windows.Forms.Padding(0);
            preset3.Name = "preset3";
            preset3.Size = new System.Drawing.Size(22, 12);
            preset3.TabIndex = 3;
            preset3.Tag = "3";
            preset3.Text = "F3";
            preset3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            preset3.MouseClick += PresetMouseClick;
            preset3.MouseLeave += new System.EventHandler(this.PresetMouseLeave);
            preset3.MouseHover += new System.EventHandler(this.PresetMouseHover);
            // 
            // preset2
            // 
            preset2.BackColor = System.Drawing.SystemColors.Control;
            preset2.Font = new System.Drawing.Font("Segoe UI", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            preset2.Location = new System.Drawing.Point(59, 21);
            preset2.Margin = new System.Windows.Forms.Padding(0);
            preset2.Name = "preset2";
            preset2.Size = new System.Drawing.Size(22, 12);
            preset2.TabIndex = 2;
            preset2.Tag = "2";
            preset2.Text = "F2";
            preset2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            preset2.MouseClick += PresetMouseClick;
            preset2.MouseLeave += new System.EventHandler(this.PresetMouseLeave);
            preset2.MouseHover += new System.EventHandler(this.PresetMouseHover);
            // 
            // preset1
            // 
            preset1.BackColor = System.Drawing.SystemColors.Control;
            preset1.Font = new System.Drawing.Font("Segoe UI", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            preset1.Location = new System.Drawing.Point(22, 21);
            preset1.Margin = new System.Windows.Forms.Padding(0);
            preset1.Name = "preset1";
            preset1.Size = new System.Drawing.Size(22, 12);
            preset1.TabIndex = 1;
            preset1.Tag = "1";
            preset1.Text = "F1";
            preset1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            preset1.MouseClick += PresetMouseClick;
            preset1.MouseLeave += new System.EventHandler(this.PresetMouseLeave);
            preset1.MouseHover += new System.EventHandler(this.PresetMouseHover);
            // 
            // pasteFreq
            // 
            pasteFreq.BackgroundImage = (System.Drawing.Image)resources.GetObject("pasteFreq.BackgroundImage");
            pasteFreq.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            pasteFreq.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            pasteFreq.Location = new System.Drawing.Point(228, 21);
            pasteFreq.Margin = new System.Windows.Forms.Padding(0);
            pasteFreq.Name = "pasteFreq";
            pasteFreq.Size = new System.Drawing.Size(28, 30);
            pasteFreq.TabIndex = 12;
            pasteFreq.TabStop = false;
            pasteFreq.UseVisualStyleBackColor = true;
            pasteFreq.Click += PasteFreqClick;
            pasteFreq.Paint += new System.Windows.Forms.PaintEventHandler(this.PasteFreq_Paint);
            pasteFreq.MouseHover += PasteFreqMouseHover;
            // 
            // toolsButton
            // 
            toolsButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            toolsButton.Location = new System.Drawing.Point(186, 62);
            toolsButton.Margin = new System.Windows.Forms.Padding(0);
            toolsButton.Name = "toolsButton";
            toolsButton.Size = new System.Drawing.Size(71, 34);
            toolsButton.TabIndex = 15;
            toolsButton.Text = "Tools";
            toolsButton.Click += ToolsButtonClick;
            toolsButton.Paint += new System.Windows.Forms.PaintEventHandler(this.PaintButton);
            // 
            // lowerFreqLabel
            // 
            lowerFreqLabel.AutoSize = true;
            lowerFreqLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lowerFreqLabel.Location = new System.Drawing.Point(13, 49);
            lowerFreqLabel.Margin = new System.Windows.Forms.Padding(0);
            lowerFreqLabel.Name = "lowerFreqLabel";
            lowerFreqLabel.Size = new System.Drawing.Size(82, 20);
            lowerFreqLabel.TabIndex = 8;
            lowerFreqLabel.Text = "Lower Freq";
            // 
            // menuClear
            // 
            menuClear.Name = "menuClear";
            menuClear.Size = new System.Drawing.Size(112, 24);
            menuClear.Text = "Clear";
            menuClear.Click += new System.EventHandler(this.MenuClearClick);
            // 
            // menuGroups
            // 
            menuGroups.Name = "menuGroups";
            menuGroups.Size = new System.Drawing.Size(193, 24);
            menuGroups.Text = "Edit Groups...";
            menuGroups.Click += new System.EventHandler(this.EditGroups);
            // 
            // menuPreferences
            // 
            menuPreferences.Name = "menuPreferences";
            menuPreferences.Size = new System.Drawing.Size(193, 24);
            menuPreferences.Text = "Edit Preferences...";
            menuPreferences.Click += new System.EventHandler(this.EditPreferences);
            // 
            // menuProtocols
            // 
            menuProtocols.Name = "menuProtocols";
            menuProtocols.Size = new System.Drawing.Size(193, 24);
            menuProtocols.Text = "Edit Protocols...";
            menuProtocols.Click += new System.EventHandler(this.EditProtocols);
            // 
            // menuServices
            // 
            menuServices.Name = "menuServices";
            menuServices.Size = new System.Drawing.Size(193, 24);
            menuServices.Text = "Edit Services...";
            menuServices.Click += new System.EventHandler(this.EditServices);
            // 
            // menuSet
            // 
            menuSet.Name = "menuSet";
            menuSet.Size = new System.Drawing.Size(112, 24);
            menuSet.Text = "Set";
            menuSet.Click += new System.EventHandler(this.MenuSetClick);
            // 
            // presetMenu
            // 
            presetMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
            presetMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            menuSet,
            menuClear});
            presetMenu.Name = "presetMenu";
            presetMenu.Size = new System.Drawing.Size(113, 52);
            // 
            // scanButton
            // 
            scanButton.BackColor = System.Drawing.SystemColors.Control;
            scanButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            scanButton.ForeColor = System.Drawing.SystemColors.ControlText;
            scanButton.Location = new System.Drawing.Point(5, 264);
            scanButton.Margin = new System.Windows.Forms.Padding(0);
            scanButton.Name = "scanButton";
            scanButton.Size = new System.Drawing.Size(50, 33);
            scanButton.TabIndex = 20;
            scanButton.Text = "Scan";
            scanButton.UseVisualStyleBackColor = true;
            scanButton.Click += this.ScanButtonClick;
            scanButton.Paint += new System.Windows.Forms.PaintEventHandler(this.PaintButton);
            // 
            // scanFlagButton
            // 
            scanFlagButton.BackColor = System.Drawing.SystemColors.Control;
            scanFlagButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            scanFlagButton.ForeColor = System.Drawing.SystemColors.ControlText;
            scanFlagButton.Location = new System.Drawing.Point(159, 264);
            scanFlagButton.Margin = new System.Windows.Forms.Padding(4);
            scanFlagButton.Name = "scanFlagButton";
            scanFlagButton.Size = new System.Drawing.Size(50, 33);
            scanFlagButton.TabIndex = 23;
            scanFlagButton.Text = "Flag";
            scanFlagButton.UseVisualStyleBackColor = true;
            scanFlagButton.Paint += new System.Windows.Forms.PaintEventHandler(this.PaintButton);
            // 
            // scanFreqPanel
            // 
            scanFreqPanel.BackColor = System.Drawing.SystemColors.Control;
            scanFreqPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            scanFreqPanel.Controls.Add(entryInstructionsLabel);
            scanFreqPanel.Controls.Add(scanUpperFreqNud);
            scanFreqPanel.Controls.Add(upperFreqLabel);
            scanFreqPanel.Controls.Add(scanLowerFreqNud);
            scanFreqPanel.Controls.Add(lowerFreqLabel);
            scanFreqPanel.Location = new System.Drawing.Point(10, 124);
            scanFreqPanel.Name = "scanFreqPanel";
            scanFreqPanel.Size = new System.Drawing.Size(246, 120);
            scanFreqPanel.TabIndex = 5;
            scanFreqPanel.Visible = false;
            // 
            // scanUpperFreqNud
            // 
            scanUpperFreqNud.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            scanUpperFreqNud.Increment = new decimal(new int[] { 100, 0, 0, 0 });
            scanUpperFreqNud.Location = new System.Drawing.Point(101, 83);
            scanUpperFreqNud.Margin = new System.Windows.Forms.Padding(0);
            scanUpperFreqNud.Maximum = new decimal(new int[] { -647710720, 69, 0, 0 });
            scanUpperFreqNud.Name = "scanUpperFreqNud";
            scanUpperFreqNud.Size = new System.Drawing.Size(130, 27);
            scanUpperFreqNud.TabIndex = 11;
            scanUpperFreqNud.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            scanUpperFreqNud.ThousandsSeparator = true;
            scanUpperFreqNud.ValueChanged += new System.EventHandler(this.ScanUpperFreqNudValueChanged);
            // 
            // upperFreqLabel
            // 
            upperFreqLabel.AutoSize = true;
            upperFreqLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            upperFreqLabel.Location = new System.Drawing.Point(12, 85);
            upperFreqLabel.Margin = new System.Windows.Forms.Padding(0);
            upperFreqLabel.Name = "upperFreqLabel";
            upperFreqLabel.Size = new System.Drawing.Size(83, 20);
            upperFreqLabel.TabIndex = 10;
            upperFreqLabel.Text = "Upper Freq";
            // 
            // scanLowerFreqNud
            // 
            scanLowerFreqNud.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            scanLowerFreqNud.Increment = new decimal(new int[] { 100, 0, 0, 0 });
            scanLowerFreqNud.Location = new System.Drawing.Point(101, 47);
            scanLowerFreqNud.Margin = new System.Windows.Forms.Padding(0);
            scanLowerFreqNud.Maximum = new decimal(new int[] { -647710720, 69, 0, 0 });
            scanLowerFreqNud.Name = "scanLowerFreqNud";
            scanLowerFreqNud.Size = new System.Drawing.Size(130, 27);
            scanLowerFreqNud.TabIndex = 9;
            scanLowerFreqNud.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            scanLowerFreqNud.ThousandsSeparator = true;
            scanLowerFreqNud.ValueChanged += new System.EventHandler(this.ScanLowerFreqNudValueChanged);
            // 
            // scanFreqRB
            // 
            scanFreqRB.AutoSize = true;
            scanFreqRB.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            scanFreqRB.Location = new System.Drawing.Point(133, 1);
            scanFreqRB.Name = "scanFreqRB";
            scanFreqRB.Size = new System.Drawing.Size(125, 24);
            scanFreqRB.TabIndex = 6;
            scanFreqRB.Text = "Scan A Range";
            scanFreqRB.UseVisualStyleBackColor = true;
            scanFreqRB.CheckedChanged += this.ScanFreqRB_CheckedChanged;
            // 
            // scanFuncBox
            // 
            scanFuncBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            scanFuncBox.Controls.Add(scanGroupPanel);
            scanFuncBox.Controls.Add(scanFreqPanel);
            scanFuncBox.Controls.Add(scanTargetPanel);
            scanFuncBox.Controls.Add(targetDb);
            scanFuncBox.Controls.Add(scanHoldButton);
            scanFuncBox.Controls.Add(scanLockOutButton);
            scanFuncBox.Controls.Add(scanFlagButton);
            scanFuncBox.Controls.Add(scanButton);
            scanFuncBox.Controls.Add(secDelay);
            scanFuncBox.Controls.Add(secDelayLabel);
            scanFuncBox.Controls.Add(targetDbLabel);
            scanFuncBox.Controls.Add(scanSkipButton);
            scanFuncBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            scanFuncBox.Location = new System.Drawing.Point(5, 113);
            scanFuncBox.Margin = new System.Windows.Forms.Padding(4);
            scanFuncBox.Name = "scanFuncBox";
            scanFuncBox.Padding = new System.Windows.Forms.Padding(4);
            scanFuncBox.Size = new System.Drawing.Size(617, 311);
            scanFuncBox.TabIndex = 1;
            scanFuncBox.TabStop = false;
            scanFuncBox.Text = "Scanner";
            // 
            // scanGroupPanel
            // 
            scanGroupPanel.BackColor = System.Drawing.SystemColors.Control;
            scanGroupPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            scanGroupPanel.Controls.Add(scanGroupLabel);
            scanGroupPanel.Controls.Add(groupList);
            scanGroupPanel.Location = new System.Drawing.Point(364, 128);
            scanGroupPanel.Name = "scanGroupPanel";
            scanGroupPanel.Size = new System.Drawing.Size(246, 120);
            scanGroupPanel.TabIndex = 12;
            scanGroupPanel.Visible = false;
            // 
            // scanGroupLabel
            // 
            scanGroupLabel.AutoSize = true;
            scanGroupLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            scanGroupLabel.Location = new System.Drawing.Point(8, 17);
            scanGroupLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            scanGroupLabel.Name = "scanGroupLabel";
            scanGroupLabel.Size = new System.Drawing.Size(129, 20);
            scanGroupLabel.TabIndex = 13;
            scanGroupLabel.Text = "Select Scan Group";
            // 
            // groupList
            // 
            groupList.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            groupList.Location = new System.Drawing.Point(12, 45);
            groupList.Margin = new System.Windows.Forms.Padding(0);
            groupList.Name = "groupList";
            groupList.Size = new System.Drawing.Size(220, 28);
            groupList.TabIndex = 14;
            groupList.SelectedIndexChanged += new System.EventHandler(this.GroupListSelectedIndexChanged);
            // 
            // scanTargetPanel
            // 
            scanTargetPanel.Controls.Add(scanFreqRB);
            scanTargetPanel.Controls.Add(scanGroupRB);
            scanTargetPanel.Location = new System.Drawing.Point(10, 97);
            scanTargetPanel.Name = "scanTargetPanel";
            scanTargetPanel.Size = new System.Drawing.Size(246, 27);
            scanTargetPanel.TabIndex = 4;
            // 
            // scanGroupRB
            // 
            scanGroupRB.AutoSize = true;
            scanGroupRB.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            scanGroupRB.Location = new System.Drawing.Point(3, 1);
            scanGroupRB.Name = "scanGroupRB";
            scanGroupRB.Size = new System.Drawing.Size(125, 24);
            scanGroupRB.TabIndex = 5;
            scanGroupRB.Text = "Scan A Group";
            scanGroupRB.UseVisualStyleBackColor = true;
            scanGroupRB.CheckedChanged += this.ScanGroupRB_CheckedChanged;
            // 
            // targetDb
            // 
            targetDb.Location = new System.Drawing.Point(203, 25);
            targetDb.Margin = new System.Windows.Forms.Padding(0);
            targetDb.Maximum = new decimal(new int[] { 300, 0, 0, 0 });
            targetDb.Minimum = new decimal(new int[] { 300, 0, 0, int.MinValue });
            targetDb.Name = "targetDb";
            targetDb.Size = new System.Drawing.Size(54, 27);
            targetDb.TabIndex = 1;
            targetDb.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            targetDb.Value = new decimal(new int[] { 300, 0, 0, int.MinValue });
            targetDb.ValueChanged += new System.EventHandler(this.TargetDbValueChanged);
            targetDb.KeyDown += this.TargetDbKeyKeyDown;
            targetDb.Leave += new System.EventHandler(this.TargetDbLeave);
            // 
            // scanHoldButton
            // 
            scanHoldButton.BackColor = System.Drawing.SystemColors.Control;
            scanHoldButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            scanHoldButton.ForeColor = System.Drawing.SystemColors.ControlText;
            scanHoldButton.Location = new System.Drawing.Point(56, 264);
            scanHoldButton.Margin = new System.Windows.Forms.Padding(4);
            scanHoldButton.Name = "scanHoldButton";
            scanHoldButton.Size = new System.Drawing.Size(50, 33);
            scanHoldButton.TabIndex = 21;
            scanHoldButton.Text = "Hold";
            scanHoldButton.UseVisualStyleBackColor = true;
            scanHoldButton.Paint += new System.Windows.Forms.PaintEventHandler(this.PaintButton);
            // 
            // scanLockOutButton
            // 
            scanLockOutButton.BackColor = System.Drawing.SystemColors.Control;
            scanLockOutButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            scanLockOutButton.ForeColor = System.Drawing.SystemColors.ControlText;
            scanLockOutButton.Location = new System.Drawing.Point(210, 264);
            scanLockOutButton.Margin = new System.Windows.Forms.Padding(4);
            scanLockOutButton.Name = "scanLockOutButton";
            scanLockOutButton.Size = new System.Drawing.Size(50, 33);
            scanLockOutButton.TabIndex = 24;
            scanLockOutButton.Text = "Ign";
            scanLockOutButton.UseVisualStyleBackColor = true;
            scanLockOutButton.Paint += new System.Windows.Forms.PaintEventHandler(this.PaintButton);
            // 
            // secDelay
            // 
            secDelay.Location = new System.Drawing.Point(203, 60);
            secDelay.Margin = new System.Windows.Forms.Padding(0);
            secDelay.Maximum = new decimal(new int[] { 600, 0, 0, 0 });
            secDelay.Name = "secDelay";
            secDelay.Size = new System.Drawing.Size(54, 27);
            secDelay.TabIndex = 3;
            secDelay.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            secDelay.Value = new decimal(new int[] { 600, 0, 0, 0 });
            secDelay.ValueChanged += new System.EventHandler(this.SecDelayValueChanged);
            // 
            // secDelayLabel
            // 
            secDelayLabel.Location = new System.Drawing.Point(9, 63);
            secDelayLabel.Margin = new System.Windows.Forms.Padding(0);
            secDelayLabel.Name = "secDelayLabel";
            secDelayLabel.Size = new System.Drawing.Size(186, 20);
            secDelayLabel.TabIndex = 2;
            secDelayLabel.Text = "Seconds wait to resume";
            secDelayLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // targetDbLabel
            // 
            targetDbLabel.Location = new System.Drawing.Point(9, 28);
            targetDbLabel.Margin = new System.Windows.Forms.Padding(0);
            targetDbLabel.Name = "targetDbLabel";
            targetDbLabel.Size = new System.Drawing.Size(186, 20);
            targetDbLabel.TabIndex = 0;
            targetDbLabel.Text = "Minimum Signal Strength";
            targetDbLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // scanSkipButton
            // 
            scanSkipButton.BackColor = System.Drawing.SystemColors.Control;
            scanSkipButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            scanSkipButton.ForeColor = System.Drawing.SystemColors.ControlText;
            scanSkipButton.Location = new System.Drawing.Point(108, 264);
            scanSkipButton.Margin = new System.Windows.Forms.Padding(4);
            scanSkipButton.Name = "scanSkipButton";
            scanSkipButton.Size = new System.Drawing.Size(50, 33);
            scanSkipButton.TabIndex = 22;
            scanSkipButton.Text = "Skip";
            scanSkipButton.UseVisualStyleBackColor = true;
            scanSkipButton.Paint += new System.Windows.Forms.PaintEventHandler(this.PaintButton);
            // 
            // toolsMenu
            // 
            toolsMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
            toolsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            menuGroups,
            menuProtocols,
            menuServices,
            menuPreferences});
            toolsMenu.Name = "toolsMenu";
            toolsMenu.Size = new System.Drawing.Size(194, 100);
            // 
            // FreqMgrPanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(scanFuncBox);
            Controls.Add(fmGroupBox);
            Margin = new System.Windows.Forms.Padding(0);
            Name = "FreqMgrPanel";
            Size = new System.Drawing.Size(646, 433);
            Tag = "FM+S";
            Load += this.FreqMgrPanelLoad;
            VisibleChanged += this.FreqMgrPanelVisibleChanged;
            fmGroupBox.ResumeLayout(false);
            presetMenu.ResumeLayout(false);
            scanFreqPanel.ResumeLayout(false);
            scanFreqPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)scanUpperFreqNud).EndInit();
            ((System.ComponentModel.ISupportInitialize)scanLowerFreqNud).EndInit();
            scanFuncBox.ResumeLayout(false);
            scanGroupPanel.ResumeLayout(false);
            scanGroupPanel.PerformLayout();
            scanTargetPanel.ResumeLayout(false);
            scanTargetPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)targetDb).EndInit();
            ((System.ComponentModel.ISupportInitialize)secDelay).EndInit();
            toolsMenu.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
