using System.Windows.Forms;
using PelvaZa.Common;

namespace PelvaZa.FreqMgr
{
    public sealed partial class FreqMgrCollapsiblePanel : UserControl
    {
        #region Component Designer generated code
        
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FreqMgrCollapsiblePanel));
            groupList = new BorderedComboBox();
            scanFuncBox = new GroupBox();
            scanTargetPanel = new Panel();
            scanFreqRB = new RadioButton();
            scanGroupRB = new RadioButton();
            scanGroupPanel = new Panel();
            scanGroupLabel = new Label();
            targetDb = new NumericUpDown();
            scanFreqPanel = new Panel();
            scanUpperFreqNud = new NumericUpDown();
            label2 = new Label();
            scanLowerFreqNud = new NumericUpDown();
            label1 = new Label();
            scanHoldButton = new CheckBox();
            scanLockOutButton = new Button();
            scanFlagButton = new Button();
            scanButton = new CheckBox();
            secDelay = new NumericUpDown();
            secDelayLabel = new Label();
            targetDbLabel = new Label();
            scanSkipButton = new Button();
            fmGroupBox = new GroupBox();
            copyFreq = new Button();
            preset10 = new Label();
            preset9 = new Label();
            preset8 = new Label();
            preset7 = new Label();
            preset6 = new Label();
            preset5 = new Label();
            preset4 = new Label();
            preset3 = new Label();
            preset2 = new Label();
            preset1 = new Label();
            pasteFreq = new Button();
            toolsButton = new Button();
            browseButton = new CheckBox();
            editButton = new Button();
            menuGroups = new ToolStripMenuItem();
            menuProtocols = new ToolStripMenuItem();
            menuServices = new ToolStripMenuItem();
            toolsMenu = new ContextMenuStrip(components);
            menuPreferences = new ToolStripMenuItem();
            presetMenu = new ContextMenuStrip(components);
            menuSet = new ToolStripMenuItem();
            menuClear = new ToolStripMenuItem();
            scanFuncBox.SuspendLayout();
            scanTargetPanel.SuspendLayout();
            scanGroupPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(targetDb)).BeginInit();
            scanFreqPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(scanUpperFreqNud)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(scanLowerFreqNud)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(secDelay)).BeginInit();
            fmGroupBox.SuspendLayout();
            toolsMenu.SuspendLayout();
            presetMenu.SuspendLayout();
            SuspendLayout();
            // 
            // groupList
            // 
            groupList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            groupList.Location = new System.Drawing.Point(12, 45);
            groupList.Margin = new Padding(0);
            groupList.Name = "groupList";
            groupList.Size = new System.Drawing.Size(220, 25);
            groupList.TabIndex = 3;
            groupList.SelectedIndexChanged += new System.EventHandler(this.GroupListSelectedIndexChanged);
            // 
            // scanFuncBox
            // 
            scanFuncBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            scanFuncBox.Controls.Add(scanTargetPanel);
            scanFuncBox.Controls.Add(scanGroupPanel);
            scanFuncBox.Controls.Add(targetDb);
            scanFuncBox.Controls.Add(scanFreqPanel);
            scanFuncBox.Controls.Add(scanHoldButton);
            scanFuncBox.Controls.Add(scanLockOutButton);
            scanFuncBox.Controls.Add(scanFlagButton);
            scanFuncBox.Controls.Add(scanButton);
            scanFuncBox.Controls.Add(secDelay);
            scanFuncBox.Controls.Add(secDelayLabel);
            scanFuncBox.Controls.Add(targetDbLabel);
            scanFuncBox.Controls.Add(scanSkipButton);
            scanFuncBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            scanFuncBox.Location = new System.Drawing.Point(5, 101);
            scanFuncBox.Margin = new Padding(4);
            scanFuncBox.Name = "scanFuncBox";
            scanFuncBox.Padding = new Padding(4);
            scanFuncBox.Size = new System.Drawing.Size(268, 277);
            scanFuncBox.TabIndex = 1;
            scanFuncBox.TabStop = false;
            scanFuncBox.Text = "Scanner";
            // 
            // scanTargetPanel
            // 
            scanTargetPanel.Controls.Add(scanFreqRB);
            scanTargetPanel.Controls.Add(scanGroupRB);
            scanTargetPanel.Location = new System.Drawing.Point(9, 97);
            scanTargetPanel.Name = "scanTargetPanel";
            scanTargetPanel.Size = new System.Drawing.Size(246, 24);
            scanTargetPanel.TabIndex = 13;
            // 
            // scanFreqRB
            // 
            scanFreqRB.AutoSize = true;
            scanFreqRB.FlatStyle = FlatStyle.Flat;
            scanFreqRB.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            scanFreqRB.Location = new System.Drawing.Point(132, 1);
            scanFreqRB.Name = "scanFreqRB";
            scanFreqRB.Size = new System.Drawing.Size(109, 24);
            scanFreqRB.TabIndex = 1;
            scanFreqRB.Text = "Scan Range";
            scanFreqRB.UseVisualStyleBackColor = true;
            scanFreqRB.CheckedChanged += new System.EventHandler(this.ScanFreqRB_CheckedChanged);
            // 
            // scanGroupRB
            // 
            scanGroupRB.AutoSize = true;
            scanGroupRB.FlatStyle = FlatStyle.Flat;
            scanGroupRB.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            scanGroupRB.Location = new System.Drawing.Point(10, 1);
            scanGroupRB.Name = "scanGroupRB";
            scanGroupRB.Size = new System.Drawing.Size(109, 24);
            scanGroupRB.TabIndex = 0;
            scanGroupRB.Text = "Scan Group";
            scanGroupRB.UseVisualStyleBackColor = true;
            scanGroupRB.CheckedChanged += new System.EventHandler(this.ScanGroupRB_CheckedChanged);
            // 
            // scanGroupPanel
            // 
            scanGroupPanel.BackColor = System.Drawing.SystemColors.Control;
            scanGroupPanel.BorderStyle = BorderStyle.FixedSingle;
            scanGroupPanel.Controls.Add(scanGroupLabel);
            scanGroupPanel.Controls.Add(groupList);
            scanGroupPanel.Location = new System.Drawing.Point(9, 121);
            scanGroupPanel.Name = "scanGroupPanel";
            scanGroupPanel.Size = new System.Drawing.Size(246, 100);
            scanGroupPanel.TabIndex = 2;
            scanGroupPanel.Visible = false;
            // 
            // scanGroupLabel
            // 
            scanGroupLabel.AutoSize = true;
            scanGroupLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            scanGroupLabel.Location = new System.Drawing.Point(8, 21);
            scanGroupLabel.Margin = new Padding(4, 0, 4, 0);
            scanGroupLabel.Name = "scanGroupLabel";
            scanGroupLabel.Size = new System.Drawing.Size(127, 17);
            scanGroupLabel.TabIndex = 2;
            scanGroupLabel.Text = "Select Scan Group";
            // 
            // targetDb
            // 
            targetDb.Location = new System.Drawing.Point(203, 25);
            targetDb.Margin = new Padding(0);
            targetDb.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
            targetDb.Minimum = new decimal(new int[] {
            300,
            0,
            0,
            -2147483648});
            targetDb.Name = "targetDb";
            targetDb.Size = new System.Drawing.Size(54, 23);
            targetDb.TabIndex = 4;
            targetDb.TextAlign = HorizontalAlignment.Right;
            targetDb.Value = new decimal(new int[] {
            300,
            0,
            0,
            -2147483648});
            targetDb.ValueChanged += new System.EventHandler(this.TargetDbValueChanged);
            targetDb.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TargetDbKeyKeyDown);
            targetDb.Leave += new System.EventHandler(this.TargetDbLeave);
            // 
            // scanFreqPanel
            // 
            scanFreqPanel.BackColor = System.Drawing.SystemColors.Control;
            scanFreqPanel.BorderStyle = BorderStyle.FixedSingle;
            scanFreqPanel.Controls.Add(scanUpperFreqNud);
            scanFreqPanel.Controls.Add(label2);
            scanFreqPanel.Controls.Add(scanLowerFreqNud);
            scanFreqPanel.Controls.Add(label1);
            scanFreqPanel.Location = new System.Drawing.Point(19, 121);
            scanFreqPanel.Name = "scanFreqPanel";
            scanFreqPanel.Size = new System.Drawing.Size(246, 100);
            scanFreqPanel.TabIndex = 3;
            scanFreqPanel.Visible = false;
            // 
            // scanUpperFreqNud
            // 
            scanUpperFreqNud.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            scanUpperFreqNud.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            scanUpperFreqNud.Location = new System.Drawing.Point(96, 49);
            scanUpperFreqNud.Margin = new Padding(4);
            scanUpperFreqNud.Maximum = new decimal(new int[] {
            1410065408,
            2,
            0,
            0});
            scanUpperFreqNud.Name = "scanUpperFreqNud";
            scanUpperFreqNud.Size = new System.Drawing.Size(131, 23);
            scanUpperFreqNud.TabIndex = 7;
            scanUpperFreqNud.TextAlign = HorizontalAlignment.Right;
            scanUpperFreqNud.ThousandsSeparator = true;
            scanUpperFreqNud.ValueChanged += new System.EventHandler(this.ScanUpperFreqNudValueChanged);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            label2.Location = new System.Drawing.Point(12, 51);
            label2.Margin = new Padding(0);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(80, 17);
            label2.TabIndex = 6;
            label2.Text = "Upper Freq";
            // 
            // scanLowerFreqNud
            // 
            scanLowerFreqNud.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            scanLowerFreqNud.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            scanLowerFreqNud.Location = new System.Drawing.Point(96, 20);
            scanLowerFreqNud.Margin = new Padding(0);
            scanLowerFreqNud.Maximum = new decimal(new int[] {
            1410065408,
            2,
            0,
            0});
            scanLowerFreqNud.Name = "scanLowerFreqNud";
            scanLowerFreqNud.Size = new System.Drawing.Size(131, 23);
            scanLowerFreqNud.TabIndex = 5;
            scanLowerFreqNud.TextAlign = HorizontalAlignment.Right;
            scanLowerFreqNud.ThousandsSeparator = true;
            scanLowerFreqNud.ValueChanged += new System.EventHandler(this.ScanLowerFreqNudValueChanged);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            label1.Location = new System.Drawing.Point(12, 22);
            label1.Margin = new Padding(0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(79, 17);
            label1.TabIndex = 4;
            label1.Text = "Lower Freq";
            // 
            // scanHoldButton
            // 
            scanHoldButton.Appearance = System.Windows.Forms.Appearance.Button;
            scanHoldButton.FlatStyle = FlatStyle.Flat;
            scanHoldButton.Location = new System.Drawing.Point(56, 232);
            scanHoldButton.Margin = new Padding(4);
            scanHoldButton.Name = "scanHoldButton";
            scanHoldButton.Size = new System.Drawing.Size(50, 31);
            scanHoldButton.TabIndex = 9;
            scanHoldButton.Text = "Hold";
            scanHoldButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            scanHoldButton.UseVisualStyleBackColor = true;
            scanHoldButton.CheckedChanged += new System.EventHandler(this.ScanHoldButtonCheckedChanged);
            // 
            // scanLockOutButton
            // 
            scanLockOutButton.FlatStyle = FlatStyle.Flat;
            scanLockOutButton.Location = new System.Drawing.Point(210, 232);
            scanLockOutButton.Margin = new Padding(4);
            scanLockOutButton.Name = "scanLockOutButton";
            scanLockOutButton.Size = new System.Drawing.Size(50, 31);
            scanLockOutButton.TabIndex = 2;
            scanLockOutButton.Text = "Ign";
            scanLockOutButton.UseVisualStyleBackColor = true;
            scanLockOutButton.Click += new System.EventHandler(this.ScanLockOutButtonClick);
            // 
            // scanFlagButton
            // 
            scanFlagButton.FlatStyle = FlatStyle.Flat;
            scanFlagButton.Location = new System.Drawing.Point(159, 232);
            scanFlagButton.Margin = new Padding(4);
            scanFlagButton.Name = "scanFlagButton";
            scanFlagButton.Size = new System.Drawing.Size(50, 31);
            scanFlagButton.TabIndex = 1;
            scanFlagButton.Text = "Flag";
            scanFlagButton.UseVisualStyleBackColor = true;
            scanFlagButton.Click += new System.EventHandler(this.ScanFlagButtonClick);
            // 
            // scanButton
            // 
            scanButton.Appearance = System.Windows.Forms.Appearance.Button;
            scanButton.FlatStyle = FlatStyle.Flat;
            scanButton.Location = new System.Drawing.Point(5, 232);
            scanButton.Margin = new Padding(0);
            scanButton.Name = "scanButton";
            scanButton.Size = new System.Drawing.Size(50, 31);
            scanButton.TabIndex = 8;
            scanButton.Text = "Scan";
            scanButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            scanButton.UseVisualStyleBackColor = true;
            scanButton.CheckedChanged += new System.EventHandler(this.ScanButtonCheckedChanged);
            // 
            // secDelay
            // 
            secDelay.Location = new System.Drawing.Point(203, 56);
            secDelay.Margin = new Padding(0);
            secDelay.Maximum = new decimal(new int[] {
            600,
            0,
            0,
            0});
            secDelay.Name = "secDelay";
            secDelay.Size = new System.Drawing.Size(54, 23);
            secDelay.TabIndex = 6;
            secDelay.TextAlign = HorizontalAlignment.Right;
            secDelay.Value = new decimal(new int[] {
            600,
            0,
            0,
            0});
            secDelay.ValueChanged += new System.EventHandler(this.SecDelayValueChanged);
            // 
            // secDelayLabel
            // 
            secDelayLabel.Location = new System.Drawing.Point(9, 46);
            secDelayLabel.Margin = new Padding(0);
            secDelayLabel.Name = "secDelayLabel";
            secDelayLabel.Size = new System.Drawing.Size(186, 40);
            secDelayLabel.TabIndex = 5;
            secDelayLabel.Text = "Seconds wait for more transmission";
            secDelayLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // targetDbLabel
            // 
            targetDbLabel.Location = new System.Drawing.Point(9, 20);
            targetDbLabel.Margin = new Padding(0);
            targetDbLabel.Name = "targetDbLabel";
            targetDbLabel.Size = new System.Drawing.Size(164, 32);
            targetDbLabel.TabIndex = 3;
            targetDbLabel.Text = "Minimum Signal Strength";
            targetDbLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // scanSkipButton
            // 
            scanSkipButton.FlatStyle = FlatStyle.Flat;
            scanSkipButton.Location = new System.Drawing.Point(108, 232);
            scanSkipButton.Margin = new Padding(4);
            scanSkipButton.Name = "scanSkipButton";
            scanSkipButton.Size = new System.Drawing.Size(50, 31);
            scanSkipButton.TabIndex = 0;
            scanSkipButton.Text = "Skip";
            scanSkipButton.Click += new System.EventHandler(this.ScanSkipButtonClick);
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
            fmGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            fmGroupBox.Location = new System.Drawing.Point(5, 6);
            fmGroupBox.Margin = new Padding(4);
            fmGroupBox.Name = "fmGroupBox";
            fmGroupBox.Padding = new Padding(4);
            fmGroupBox.Size = new System.Drawing.Size(268, 95);
            fmGroupBox.TabIndex = 0;
            fmGroupBox.TabStop = false;
            fmGroupBox.Text = "Frequency Manager";
            // 
            // copyFreq
            // 
            copyFreq.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("copyFreq.BackgroundImage")));
            copyFreq.BackgroundImageLayout = ImageLayout.Center;
            copyFreq.FlatStyle = FlatStyle.Flat;
            copyFreq.Location = new System.Drawing.Point(198, 21);
            copyFreq.Margin = new Padding(4);
            copyFreq.Name = "copyFreq";
            copyFreq.Size = new System.Drawing.Size(28, 30);
            copyFreq.TabIndex = 5;
            copyFreq.UseVisualStyleBackColor = true;
            copyFreq.Click += new System.EventHandler(this.CopyFreqClick);
            copyFreq.MouseHover += new System.EventHandler(this.CopyFreqMouseHover);
            // 
            // preset10
            // 
            preset10.BackColor = System.Drawing.SystemColors.Control;
            preset10.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            preset10.Location = new System.Drawing.Point(160, 40);
            preset10.Margin = new Padding(0);
            preset10.Name = "preset10";
            preset10.Size = new System.Drawing.Size(25, 12);
            preset10.TabIndex = 11;
            preset10.Tag = "10";
            preset10.Text = "F10";
            preset10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            preset10.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PresetMouseClick);
            preset10.MouseLeave += new System.EventHandler(this.PresetMouseLeave);
            preset10.MouseHover += new System.EventHandler(this.PresetMouseHover);
            // 
            // preset9
            // 
            preset9.BackColor = System.Drawing.SystemColors.Control;
            preset9.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            preset9.Location = new System.Drawing.Point(130, 40);
            preset9.Margin = new Padding(0);
            preset9.Name = "preset9";
            preset9.Size = new System.Drawing.Size(22, 12);
            preset9.TabIndex = 10;
            preset9.Tag = "9";
            preset9.Text = "F9";
            preset9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            preset9.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PresetMouseClick);
            preset9.MouseLeave += new System.EventHandler(this.PresetMouseLeave);
            preset9.MouseHover += new System.EventHandler(this.PresetMouseHover);
            // 
            // preset8
            // 
            preset8.BackColor = System.Drawing.SystemColors.Control;
            preset8.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            preset8.Location = new System.Drawing.Point(96, 40);
            preset8.Margin = new Padding(0);
            preset8.Name = "preset8";
            preset8.Size = new System.Drawing.Size(22, 12);
            preset8.TabIndex = 9;
            preset8.Tag = "8";
            preset8.Text = "F8";
            preset8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            preset8.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PresetMouseClick);
            preset8.MouseLeave += new System.EventHandler(this.PresetMouseLeave);
            preset8.MouseHover += new System.EventHandler(this.PresetMouseHover);
            // 
            // preset7
            // 
            preset7.BackColor = System.Drawing.SystemColors.Control;
            preset7.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            preset7.Location = new System.Drawing.Point(59, 40);
            preset7.Margin = new Padding(0);
            preset7.Name = "preset7";
            preset7.Size = new System.Drawing.Size(22, 12);
            preset7.TabIndex = 8;
            preset7.Tag = "7";
            preset7.Text = "F7";
            preset7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            preset7.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PresetMouseClick);
            preset7.MouseLeave += new System.EventHandler(this.PresetMouseLeave);
            preset7.MouseHover += new System.EventHandler(this.PresetMouseHover);
            // 
            // preset6
            // 
            preset6.BackColor = System.Drawing.SystemColors.Control;
            preset6.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            preset6.Location = new System.Drawing.Point(22, 40);
            preset6.Margin = new Padding(0);
            preset6.Name = "preset6";
            preset6.Size = new System.Drawing.Size(22, 12);
            preset6.TabIndex = 7;
            preset6.Tag = "6";
            preset6.Text = "F6";
            preset6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            preset6.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PresetMouseClick);
            preset6.MouseLeave += new System.EventHandler(this.PresetMouseLeave);
            preset6.MouseHover += new System.EventHandler(this.PresetMouseHover);
            // 
            // preset5
            // 
            preset5.BackColor = System.Drawing.SystemColors.Control;
            preset5.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            preset5.Location = new System.Drawing.Point(160, 21);
            preset5.Margin = new Padding(0);
            preset5.Name = "preset5";
            preset5.Size = new System.Drawing.Size(19, 12);
            preset5.TabIndex = 4;
            preset5.Tag = "5";
            preset5.Text = "F5";
            preset5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            preset5.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PresetMouseClick);
            preset5.MouseLeave += new System.EventHandler(this.PresetMouseLeave);
            preset5.MouseHover += new System.EventHandler(this.PresetMouseHover);
            // 
            // preset4
            // 
            preset4.BackColor = System.Drawing.SystemColors.Control;
            preset4.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            preset4.Location = new System.Drawing.Point(130, 21);
            preset4.Margin = new Padding(0);
            preset4.Name = "preset4";
            preset4.Size = new System.Drawing.Size(22, 12);
            preset4.TabIndex = 3;
            preset4.Tag = "4";
            preset4.Text = "F4";
            preset4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            preset4.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PresetMouseClick);
            preset4.MouseLeave += new System.EventHandler(this.PresetMouseLeave);
            preset4.MouseHover += new System.EventHandler(this.PresetMouseHover);
            // 
            // preset3
            // 
            preset3.BackColor = System.Drawing.SystemColors.Control;
            preset3.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            preset3.Location = new System.Drawing.Point(96, 21);
            preset3.Margin = new Padding(0);
            preset3.Name = "preset3";
            preset3.Size = new System.Drawing.Size(22, 12);
            preset3.TabIndex = 2;
            preset3.Tag = "3";
            preset3.Text = "F3";
            preset3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            preset3.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PresetMouseClick);
            preset3.MouseLeave += new System.EventHandler(this.PresetMouseLeave);
            preset3.MouseHover += new System.EventHandler(this.PresetMouseHover);
            // 
            // preset2
            // 
            preset2.BackColor = System.Drawing.SystemColors.Control;
            preset2.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            preset2.Location = new System.Drawing.Point(59, 21);
            preset2.Margin = new Padding(0);
            preset2.Name = "preset2";
            preset2.Size = new System.Drawing.Size(22, 12);
            preset2.TabIndex = 1;
            preset2.Tag = "2";
            preset2.Text = "F2";
            preset2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            preset2.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PresetMouseClick);
            preset2.MouseLeave += new System.EventHandler(this.PresetMouseLeave);
            preset2.MouseHover += new System.EventHandler(this.PresetMouseHover);
            // 
            // preset1
            // 
            preset1.BackColor = System.Drawing.SystemColors.Control;
            preset1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            preset1.Location = new System.Drawing.Point(22, 21);
            preset1.Margin = new Padding(0);
            preset1.Name = "preset1";
            preset1.Size = new System.Drawing.Size(22, 12);
            preset1.TabIndex = 0;
            preset1.Tag = "1";
            preset1.Text = "F1";
            preset1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            preset1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PresetMouseClick);
            preset1.MouseLeave += new System.EventHandler(this.PresetMouseLeave);
            preset1.MouseHover += new System.EventHandler(this.PresetMouseHover);
            // 
            // pasteFreq
            // 
            pasteFreq.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pasteFreq.BackgroundImage")));
            pasteFreq.BackgroundImageLayout = ImageLayout.Center;
            pasteFreq.FlatStyle = FlatStyle.Flat;
            pasteFreq.Location = new System.Drawing.Point(228, 21);
            pasteFreq.Margin = new Padding(0);
            pasteFreq.Name = "pasteFreq";
            pasteFreq.Size = new System.Drawing.Size(28, 30);
            pasteFreq.TabIndex = 6;
            pasteFreq.UseVisualStyleBackColor = true;
            pasteFreq.Click += new System.EventHandler(this.PasteFreqClick);
            pasteFreq.MouseHover += new System.EventHandler(this.PasteFreqMouseHover);
            // 
            // toolsButton
            // 
            toolsButton.FlatStyle = FlatStyle.Flat;
            toolsButton.Location = new System.Drawing.Point(178, 55);
            toolsButton.Margin = new Padding(0);
            toolsButton.Name = "toolsButton";
            toolsButton.Size = new System.Drawing.Size(79, 31);
            toolsButton.TabIndex = 14;
            toolsButton.Text = "Tools";
            toolsButton.Click += new System.EventHandler(this.ToolsButtonClick);
            // 
            // browseButton
            // 
            browseButton.Appearance = System.Windows.Forms.Appearance.Button;
            browseButton.FlatStyle = FlatStyle.Flat;
            browseButton.Location = new System.Drawing.Point(94, 55);
            browseButton.Margin = new Padding(0);
            browseButton.Name = "browseButton";
            browseButton.Size = new System.Drawing.Size(79, 31);
            browseButton.TabIndex = 13;
            browseButton.Text = "Browse";
            browseButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            browseButton.CheckedChanged += new System.EventHandler(this.BrowseButtonCheckChanged);
            // 
            // editButton
            // 
            editButton.FlatStyle = FlatStyle.Flat;
            editButton.Location = new System.Drawing.Point(10, 55);
            editButton.Margin = new Padding(0);
            editButton.Name = "editButton";
            editButton.Size = new System.Drawing.Size(79, 31);
            editButton.TabIndex = 12;
            editButton.Text = "Edit";
            editButton.Click += new System.EventHandler(this.EditButtonClick);
            // 
            // menuGroups
            // 
            menuGroups.Name = "menuGroups";
            menuGroups.Size = new System.Drawing.Size(193, 24);
            menuGroups.Text = "Edit Groups...";
            menuGroups.Click += new System.EventHandler(this.EditGroups);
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
            // toolsMenu
            // 
            toolsMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
            toolsMenu.Items.AddRange(new ToolStripItem[] { menuGroups, menuProtocols, menuServices, menuPreferences });
            toolsMenu.Name = "toolsMenu";
            toolsMenu.Size = new System.Drawing.Size(194, 100);
            // 
            // menuPreferences
            // 
            menuPreferences.Name = "menuPreferences";
            menuPreferences.Size = new System.Drawing.Size(193, 24);
            menuPreferences.Text = "Edit Preferences...";
            menuPreferences.Click += new System.EventHandler(this.EditPreferences);
            // 
            // presetMenu
            // 
            presetMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
            presetMenu.Items.AddRange(new ToolStripItem[] { menuSet, menuClear });
            presetMenu.Name = "presetMenu";
            presetMenu.Size = new System.Drawing.Size(113, 52);
            // 
            // menuSet
            // 
            menuSet.Name = "menuSet";
            menuSet.Size = new System.Drawing.Size(112, 24);
            menuSet.Text = "Set";
            menuSet.Click += new System.EventHandler(this.MenuSetClick);
            // 
            // menuClear
            // 
            menuClear.Name = "menuClear";
            menuClear.Size = new System.Drawing.Size(112, 24);
            menuClear.Text = "Clear";
            menuClear.Click += new System.EventHandler(this.MenuClearClick);
            // 
            // FreqMgrCollapsiblePanel
            // 
            Controls.Add(scanFuncBox);
            Controls.Add(fmGroupBox);
            Margin = new Padding(0);
            Name = "FreqMgrCollapsiblePanel";
            Size = new System.Drawing.Size(278, 388);
            Load += new System.EventHandler(this.FreqMgrPanelLoad);
            scanFuncBox.ResumeLayout(false);
            scanTargetPanel.ResumeLayout(false);
            scanTargetPanel.PerformLayout();
            scanGroupPanel.ResumeLayout(false);
            scanGroupPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(targetDb)).EndInit();
            scanFreqPanel.ResumeLayout(false);
            scanFreqPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(scanUpperFreqNud)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(scanLowerFreqNud)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(secDelay)).EndInit();
            fmGroupBox.ResumeLayout(false);
            toolsMenu.ResumeLayout(false);
            presetMenu.ResumeLayout(false);
            ResumeLayout(false);
        }
        
        #endregion
    }
}
