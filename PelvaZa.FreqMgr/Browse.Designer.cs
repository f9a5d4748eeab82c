using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PelvaZa.Common;

namespace PelvaZa.FreqMgr
{
    public sealed partial class Browse
    {
        private IContainer components;
        private Panel controlsPanel;
        private ContextMenuStrip dgvEditMenu;
        private ToolStripMenuItem menuEdit;
        private ToolStripMenuItem menuDelete;
        private ToolStripMenuItem menuFlagged;
        private ToolStripMenuItem menuLocked;
        private Label loadingLabel;
        private Panel FiltersPanel;
        private TextBox sourceFilter;
        private Label label12;
        private Button clearAllFilters;
        private TextBox startTimeFilter;
        private TextBox daysFilter;
        private TextBox languageFilter;
        private Label label11;
        private Label label13;
        private Label label10;
        private Label label9;
        private Label label7;
        private Button clearStartTimeFilter;
        private Button clearDaysFilter;
        private Button clearTargetFilter;
        private Button clearSourceFilter;
        private Button clearLanguageFilter;
        private Button clearCountryFilter;
        private Button clearCityFilter;
        private TextBox targetFilter;
        private TextBox countryFilter;
        private Label label6;
        private TextBox cityFilter;
        private Label label5;
        private Button clearFlagLockFilter;
        private Button clearGroupFilter;
        private Label label8;
        private Label label4;
        private Label label3;
        private Label label2;
        private Button clearFreqFilter;
        private TextBox freqFilter;
        private Label label1;
        private Panel ActionsPanel;
        private Button refreshButton;
        private Button liveTrack;
        private Button closeButton;
        private Button sendToRadioButton;
        private DataGridView dgv;
        private Button ApplyFilter;
        private Panel choicesPanel;
        private RadioButton browseFiltersRB;
        private RadioButton browseActionsRB;
        private BorderedComboBox flagsFilter;
        private BorderedComboBox groupFilter;
        private Button editButton;
        private Button deleteButton;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(Browse));
            controlsPanel = new Panel();
            choicesPanel = new Panel();
            browseFiltersRB = new RadioButton();
            browseActionsRB = new RadioButton();
            ActionsPanel = new Panel();
            deleteButton = new Button();
            editButton = new Button();
            refreshButton = new Button();
            liveTrack = new Button();
            closeButton = new Button();
            sendToRadioButton = new Button();
            FiltersPanel = new Panel();
            ApplyFilter = new Button();
            sourceFilter = new TextBox();
            label12 = new Label();
            clearAllFilters = new Button();
            startTimeFilter = new TextBox();
            daysFilter = new TextBox();
            languageFilter = new TextBox();
            label11 = new Label();
            label13 = new Label();
            label10 = new Label();
            label9 = new Label();
            label7 = new Label();
            clearStartTimeFilter = new Button();
            clearDaysFilter = new Button();
            clearTargetFilter = new Button();
            clearSourceFilter = new Button();
            clearLanguageFilter = new Button();
            clearCountryFilter = new Button();
            clearCityFilter = new Button();
            targetFilter = new TextBox();
            countryFilter = new TextBox();
            label6 = new Label();
            cityFilter = new TextBox();
            label5 = new Label();
            clearFlagLockFilter = new Button();
            clearGroupFilter = new Button();
            label8 = new Label();
            label4 = new Label();
            flagsFilter = new BorderedComboBox();
            label3 = new Label();
            groupFilter = new BorderedComboBox();
            label2 = new Label();
            clearFreqFilter = new Button();
            freqFilter = new TextBox();
            label1 = new Label();
            dgvEditMenu = new ContextMenuStrip(components);
            menuEdit = new ToolStripMenuItem();
            menuDelete = new ToolStripMenuItem();
            menuFlagged = new ToolStripMenuItem();
            menuLocked = new ToolStripMenuItem();
            loadingLabel = new Label();
            dgv = new DataGridView();
            controlsPanel.SuspendLayout();
            choicesPanel.SuspendLayout();
            ActionsPanel.SuspendLayout();
            FiltersPanel.SuspendLayout();
            dgvEditMenu.SuspendLayout();
            ((ISupportInitialize)dgv).BeginInit();
            SuspendLayout();
            // 
            // controlsPanel
            // 
            controlsPanel.BackColor = SystemColors.AppWorkspace;
            controlsPanel.Controls.Add(choicesPanel);
            controlsPanel.Controls.Add(ActionsPanel);
            controlsPanel.Controls.Add(FiltersPanel);
            controlsPanel.Dock = DockStyle.Bottom;
            controlsPanel.Location = new Point(0, 463);
            controlsPanel.Margin = new Padding(4, 5, 4, 5);
            controlsPanel.Name = "controlsPanel";
            controlsPanel.Size = new Size(1070, 386);
            controlsPanel.TabIndex = 1;
            // 
            // choicesPanel
            // 
            choicesPanel.Anchor = AnchorStyles.Top;
            choicesPanel.BackColor = SystemColors.Control;
            choicesPanel.Controls.Add(browseFiltersRB);
            choicesPanel.Controls.Add(browseActionsRB);
            choicesPanel.Location = new Point(55, 10);
            choicesPanel.Name = "choicesPanel";
            choicesPanel.Size = new Size(979, 26);
            choicesPanel.TabIndex = 1;
            // 
            // browseFiltersRB
            // 
            browseFiltersRB.AutoSize = true;
            browseFiltersRB.BackColor = SystemColors.Control;
            browseFiltersRB.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            browseFiltersRB.Location = new Point(121, 0);
            browseFiltersRB.Name = "browseFiltersRB";
            browseFiltersRB.Size = new Size(73, 24);
            browseFiltersRB.TabIndex = 2;
            browseFiltersRB.Text = "Filters";
            browseFiltersRB.UseVisualStyleBackColor = true;
            browseFiltersRB.CheckedChanged += BrowseFiltersRB_CheckedChanged;
            // 
            // browseActionsRB
            // 
            browseActionsRB.AutoSize = true;
            browseActionsRB.Checked = true;
            browseActionsRB.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            browseActionsRB.Location = new Point(9, 0);
            browseActionsRB.Name = "browseActionsRB";
            browseActionsRB.Size = new Size(83, 24);
            browseActionsRB.TabIndex = 1;
            browseActionsRB.TabStop = true;
            browseActionsRB.Text = "Actions";
            browseActionsRB.UseVisualStyleBackColor = true;
            browseActionsRB.CheckedChanged += BrowseActionsRB_CheckedChanged;
            // 
            // ActionsPanel
            // 
            ActionsPanel.Anchor = AnchorStyles.Top;
            ActionsPanel.BackColor = SystemColors.Control;
            ActionsPanel.BorderStyle = BorderStyle.FixedSingle;
            ActionsPanel.Controls.Add(deleteButton);
            ActionsPanel.Controls.Add(editButton);
            ActionsPanel.Controls.Add(refreshButton);
            ActionsPanel.Controls.Add(liveTrack);
            ActionsPanel.Controls.Add(closeButton);
            ActionsPanel.Controls.Add(sendToRadioButton);
            ActionsPanel.Location = new Point(56, 33);
            ActionsPanel.Margin = new Padding(4, 5, 4, 5);
            ActionsPanel.Name = "ActionsPanel";
            ActionsPanel.Size = new Size(979, 144);
            ActionsPanel.TabIndex = 2;
            // 
            // deleteButton
            // 
            deleteButton.FlatStyle = FlatStyle.Flat;
            deleteButton.Location = new Point(351, 41);
            deleteButton.Margin = new Padding(4, 5, 4, 5);
            deleteButton.Name = "deleteButton";
            deleteButton.Size = new Size(121, 35);
            deleteButton.TabIndex = 3;
            deleteButton.Text = "Delete";
            deleteButton.UseVisualStyleBackColor = true;
            deleteButton.Click += DeleteButtonClick;
            deleteButton.Paint += PaintButton;
            // 
            // editButton
            // 
            editButton.FlatStyle = FlatStyle.Flat;
            editButton.Location = new Point(206, 41);
            editButton.Margin = new Padding(4, 5, 4, 5);
            editButton.Name = "editButton";
            editButton.Size = new Size(121, 35);
            editButton.TabIndex = 2;
            editButton.Text = "Edit";
            editButton.UseVisualStyleBackColor = true;
            editButton.Click += EditButtonClick;
            editButton.Paint += PaintButton;
            // 
            // refreshButton
            // 
            refreshButton.FlatStyle = FlatStyle.Flat;
            refreshButton.Location = new Point(641, 41);
            refreshButton.Margin = new Padding(4, 5, 4, 5);
            refreshButton.Name = "refreshButton";
            refreshButton.Size = new Size(121, 35);
            refreshButton.TabIndex = 5;
            refreshButton.Text = "Refresh";
            refreshButton.UseVisualStyleBackColor = true;
            refreshButton.Click += RefreshButtonClick;
            refreshButton.Paint += PaintButton;
            // 
            // liveTrack
            // 
            liveTrack.FlatStyle = FlatStyle.Flat;
            liveTrack.Location = new Point(61, 41);
            liveTrack.Margin = new Padding(4, 5, 4, 5);
            liveTrack.Name = "liveTrack";
            liveTrack.Size = new Size(121, 35);
            liveTrack.TabIndex = 1;
            liveTrack.Text = "Live Track ON";
            liveTrack.UseVisualStyleBackColor = true;
            liveTrack.Click += LiveTrackClick;
            liveTrack.Paint += PaintButton;
            // 
            // closeButton
            // 
            closeButton.FlatStyle = FlatStyle.Flat;
            closeButton.Location = new Point(786, 41);
            closeButton.Margin = new Padding(4, 5, 4, 5);
            closeButton.Name = "closeButton";
            closeButton.Size = new Size(121, 35);
            closeButton.TabIndex = 6;
            closeButton.Text = "Close";
            closeButton.UseVisualStyleBackColor = true;
            closeButton.Click += CloseButtonClick;
            closeButton.Paint += PaintButton;
            // 
            // sendToRadioButton
            // 
            sendToRadioButton.FlatStyle = FlatStyle.Flat;
            sendToRadioButton.Location = new Point(496, 41);
            sendToRadioButton.Margin = new Padding(4, 5, 4, 5);
            sendToRadioButton.Name = "sendToRadioButton";
            sendToRadioButton.Size = new Size(121, 35);
            sendToRadioButton.TabIndex = 4;
            sendToRadioButton.Text = "Send To Radio";
            sendToRadioButton.UseVisualStyleBackColor = true;
            sendToRadioButton.Click += SendToRadioButtonClick;
            sendToRadioButton.Paint += PaintButton;
            // 
            // FiltersPanel
            // 
            FiltersPanel.Anchor = AnchorStyles.Top;
            FiltersPanel.BackColor = SystemColors.Control;
            FiltersPanel.BorderStyle = BorderStyle.FixedSingle;
            FiltersPanel.Controls.Add(ApplyFilter);
            FiltersPanel.Controls.Add(sourceFilter);
            FiltersPanel.Controls.Add(label12);
            FiltersPanel.Controls.Add(clearAllFilters);
            FiltersPanel.Controls.Add(startTimeFilter);
            FiltersPanel.Controls.Add(daysFilter);
            FiltersPanel.Controls.Add(languageFilter);
            FiltersPanel.Controls.Add(label11);
            FiltersPanel.Controls.Add(label13);
            FiltersPanel.Controls.Add(label10);
            FiltersPanel.Controls.Add(label9);
            FiltersPanel.Controls.Add(label7);
            FiltersPanel.Controls.Add(clearStartTimeFilter);
            FiltersPanel.Controls.Add(clearDaysFilter);
            FiltersPanel.Controls.Add(clearTargetFilter);
            FiltersPanel.Controls.Add(clearSourceFilter);
            FiltersPanel.Controls.Add(clearLanguageFilter);
            FiltersPanel.Controls.Add(clearCountryFilter);
            FiltersPanel.Controls.Add(clearCityFilter);
            FiltersPanel.Controls.Add(targetFilter);
            FiltersPanel.Controls.Add(countryFilter);
            FiltersPanel.Controls.Add(label6);
            FiltersPanel.Controls.Add(cityFilter);
            FiltersPanel.Controls.Add(label5);
            FiltersPanel.Controls.Add(clearFlagLockFilter);
            FiltersPanel.Controls.Add(clearGroupFilter);
            FiltersPanel.Controls.Add(label8);
            FiltersPanel.Controls.Add(label4);
            FiltersPanel.Controls.Add(flagsFilter);
            FiltersPanel.Controls.Add(label3);
            FiltersPanel.Controls.Add(groupFilter);
            FiltersPanel.Controls.Add(label2);
            FiltersPanel.Controls.Add(clearFreqFilter);
            FiltersPanel.Controls.Add(freqFilter);
            FiltersPanel.Controls.Add(label1);
            FiltersPanel.Location = new Point(55, 196);
            FiltersPanel.Margin = new Padding(4, 5, 4, 5);
            FiltersPanel.Name = "FiltersPanel";
            FiltersPanel.Size = new Size(979, 144);
            FiltersPanel.TabIndex = 3;
            // 
            // ApplyFilter
            // 
            ApplyFilter.FlatAppearance.BorderSize = 0;
            ApplyFilter.FlatStyle = FlatStyle.Flat;
            ApplyFilter.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            ApplyFilter.Location = new Point(775, 68);
            ApplyFilter.Margin = new Padding(4, 5, 4, 5);
            ApplyFilter.Name = "ApplyFilter";
            ApplyFilter.Size = new Size(84, 54);
            ApplyFilter.TabIndex = 31;
            ApplyFilter.Text = "Apply Filters";
            ApplyFilter.UseVisualStyleBackColor = true;
            ApplyFilter.Click += ApplyFilterClick;
            ApplyFilter.Paint += PaintButton;
            // 
            // sourceFilter
            // 
            sourceFilter.Location = new Point(833, 15);
            sourceFilter.Margin = new Padding(4, 5, 4, 5);
            sourceFilter.Name = "sourceFilter";
            sourceFilter.Size = new Size(95, 27);
            sourceFilter.TabIndex = 11;
            // 
            // label12
            // 
            label12.BorderStyle = BorderStyle.Fixed3D;
            label12.Location = new Point(757, 18);
            label12.Margin = new Padding(4, 0, 4, 0);
            label12.Name = "label12";
            label12.Size = new Size(4, 109);
            label12.TabIndex = 54;
            label12.Tag = "Divider";
            // 
            // clearAllFilters
            // 
            clearAllFilters.FlatAppearance.BorderSize = 0;
            clearAllFilters.FlatStyle = FlatStyle.Flat;
            clearAllFilters.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            clearAllFilters.Location = new Point(880, 68);
            clearAllFilters.Margin = new Padding(4, 5, 4, 5);
            clearAllFilters.Name = "clearAllFilters";
            clearAllFilters.Size = new Size(84, 54);
            clearAllFilters.TabIndex = 32;
            clearAllFilters.Text = "Clear Filters";
            clearAllFilters.UseVisualStyleBackColor = true;
            clearAllFilters.Click += ClearAllFiltersClick;
            clearAllFilters.Paint += PaintButton;
            // 
            // startTimeFilter
            // 
            startTimeFilter.Location = new Point(640, 97);
            startTimeFilter.Margin = new Padding(4, 5, 4, 5);
            startTimeFilter.Name = "startTimeFilter";
            startTimeFilter.Size = new Size(73, 27);
            startTimeFilter.TabIndex = 29;
            // 
            // daysFilter
            // 
            daysFilter.Location = new Point(608, 57);
            daysFilter.Margin = new Padding(4, 5, 4, 5);
            daysFilter.Name = "daysFilter";
            daysFilter.Size = new Size(105, 27);
            daysFilter.TabIndex = 20;
            // 
            // languageFilter
            // 
            languageFilter.Location = new Point(640, 17);
            languageFilter.Margin = new Padding(4, 5, 4, 5);
            languageFilter.Name = "languageFilter";
            languageFilter.Size = new Size(73, 27);
            languageFilter.TabIndex = 8;
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Location = new Point(559, 102);
            label11.Margin = new Padding(4, 0, 4, 0);
            label11.Name = "label11";
            label11.Size = new Size(77, 20);
            label11.TabIndex = 28;
            label11.Text = "Start Time";
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Location = new Point(771, 23);
            label13.Margin = new Padding(4, 0, 4, 0);
            label13.Name = "label13";
            label13.Size = new Size(54, 20);
            label13.TabIndex = 10;
            label13.Text = "Source";
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new Point(559, 20);
            label10.Margin = new Padding(4, 0, 4, 0);
            label10.Name = "label10";
            label10.Size = new Size(74, 20);
            label10.TabIndex = 7;
            label10.Text = "Language";
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new Point(559, 60);
            label9.Margin = new Padding(4, 0, 4, 0);
            label9.Name = "label9";
            label9.Size = new Size(41, 20);
            label9.TabIndex = 19;
            label9.Text = "Days";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new Point(308, 103);
            label7.Margin = new Padding(4, 0, 4, 0);
            label7.Name = "label7";
            label7.Size = new Size(50, 20);
            label7.TabIndex = 25;
            label7.Text = "Target";
            // 
            // clearStartTimeFilter
            // 
            clearStartTimeFilter.FlatAppearance.BorderSize = 0;
            clearStartTimeFilter.FlatStyle = FlatStyle.Flat;
            clearStartTimeFilter.Image = (Image)resources.GetObject("clearStartTimeFilter.Image");
            clearStartTimeFilter.Location = new Point(720, 95);
            clearStartTimeFilter.Margin = new Padding(4, 5, 4, 5);
            clearStartTimeFilter.Name = "clearStartTimeFilter";
            clearStartTimeFilter.Size = new Size(27, 31);
            clearStartTimeFilter.TabIndex = 30;
            clearStartTimeFilter.UseVisualStyleBackColor = true;
            clearStartTimeFilter.Click += ClearStartTimeFilterClick;
            // 
            // clearDaysFilter
            // 
            clearDaysFilter.FlatAppearance.BorderSize = 0;
            clearDaysFilter.FlatStyle = FlatStyle.Flat;
            clearDaysFilter.Image = (Image)resources.GetObject("clearDaysFilter.Image");
            clearDaysFilter.Location = new Point(720, 57);
            clearDaysFilter.Margin = new Padding(4, 5, 4, 5);
            clearDaysFilter.Name = "clearDaysFilter";
            clearDaysFilter.Size = new Size(27, 31);
            clearDaysFilter.TabIndex = 21;
            clearDaysFilter.UseVisualStyleBackColor = true;
            clearDaysFilter.Click += ClearDaysFilterClick;
            // 
            // clearTargetFilter
            // 
            clearTargetFilter.FlatAppearance.BorderSize = 0;
            clearTargetFilter.FlatStyle = FlatStyle.Flat;
            clearTargetFilter.Image = (Image)resources.GetObject("clearTargetFilter.Image");
            clearTargetFilter.Location = new Point(508, 97);
            clearTargetFilter.Margin = new Padding(4, 5, 4, 5);
            clearTargetFilter.Name = "clearTargetFilter";
            clearTargetFilter.Size = new Size(27, 31);
            clearTargetFilter.TabIndex = 27;
            clearTargetFilter.UseVisualStyleBackColor = true;
            clearTargetFilter.Click += ClearTargetFilterClick;
            // 
            // clearSourceFilter
            // 
            clearSourceFilter.FlatAppearance.BorderSize = 0;
            clearSourceFilter.FlatStyle = FlatStyle.Flat;
            clearSourceFilter.Image = (Image)resources.GetObject("clearSourceFilter.Image");
            clearSourceFilter.Location = new Point(937, 15);
            clearSourceFilter.Margin = new Padding(4, 5, 4, 5);
            clearSourceFilter.Name = "clearSourceFilter";
            clearSourceFilter.Size = new Size(27, 31);
            clearSourceFilter.TabIndex = 12;
            clearSourceFilter.UseVisualStyleBackColor = true;
            clearSourceFilter.Click += ClearSourceFilterClick;
            // 
            // clearLanguageFilter
            // 
            clearLanguageFilter.FlatAppearance.BorderSize = 0;
            clearLanguageFilter.FlatStyle = FlatStyle.Flat;
            clearLanguageFilter.Image = (Image)resources.GetObject("clearLanguageFilter.Image");
            clearLanguageFilter.Location = new Point(720, 16);
            clearLanguageFilter.Margin = new Padding(4, 5, 4, 5);
            clearLanguageFilter.Name = "clearLanguageFilter";
            clearLanguageFilter.Size = new Size(27, 31);
            clearLanguageFilter.TabIndex = 9;
            clearLanguageFilter.UseVisualStyleBackColor = true;
            clearLanguageFilter.Click += ClearLanguageFilterClick;
            // 
            // clearCountryFilter
            // 
            clearCountryFilter.FlatAppearance.BorderSize = 0;
            clearCountryFilter.FlatStyle = FlatStyle.Flat;
            clearCountryFilter.Image = (Image)resources.GetObject("clearCountryFilter.Image");
            clearCountryFilter.Location = new Point(508, 55);
            clearCountryFilter.Margin = new Padding(4, 5, 4, 5);
            clearCountryFilter.Name = "clearCountryFilter";
            clearCountryFilter.Size = new Size(27, 31);
            clearCountryFilter.TabIndex = 18;
            clearCountryFilter.UseVisualStyleBackColor = true;
            clearCountryFilter.Click += ClearCountryFilterClick;
            // 
            // clearCityFilter
            // 
            clearCityFilter.FlatAppearance.BorderSize = 0;
            clearCityFilter.FlatStyle = FlatStyle.Flat;
            clearCityFilter.Image = (Image)resources.GetObject("clearCityFilter.Image");
            clearCityFilter.Location = new Point(508, 15);
            clearCityFilter.Margin = new Padding(4, 5, 4, 5);
            clearCityFilter.Name = "clearCityFilter";
            clearCityFilter.Size = new Size(27, 31);
            clearCityFilter.TabIndex = 6;
            clearCityFilter.UseVisualStyleBackColor = true;
            clearCityFilter.Click += ClearCityFilterClick;
            // 
            // targetFilter
            // 
            targetFilter.Location = new Point(372, 98);
            targetFilter.Margin = new Padding(4, 5, 4, 5);
            targetFilter.Name = "targetFilter";
            targetFilter.Size = new Size(129, 27);
            targetFilter.TabIndex = 26;
            // 
            // countryFilter
            // 
            countryFilter.CharacterCasing = CharacterCasing.Upper;
            countryFilter.Location = new Point(372, 55);
            countryFilter.Margin = new Padding(4, 5, 4, 5);
            countryFilter.MaxLength = 3;
            countryFilter.Name = "countryFilter";
            countryFilter.Size = new Size(129, 27);
            countryFilter.TabIndex = 17;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new Point(308, 62);
            label6.Margin = new Padding(4, 0, 4, 0);
            label6.Name = "label6";
            label6.Size = new Size(60, 20);
            label6.TabIndex = 16;
            label6.Text = "Country";
            label6.TextAlign = ContentAlignment.MiddleRight;
            // 
            // cityFilter
            // 
            cityFilter.Location = new Point(348, 15);
            cityFilter.Margin = new Padding(4, 5, 4, 5);
            cityFilter.Name = "cityFilter";
            cityFilter.Size = new Size(153, 27);
            cityFilter.TabIndex = 5;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new Point(309, 22);
            label5.Margin = new Padding(4, 0, 4, 0);
            label5.Name = "label5";
            label5.Size = new Size(34, 20);
            label5.TabIndex = 4;
            label5.Text = "City";
            label5.TextAlign = ContentAlignment.MiddleRight;
            // 
            // clearFlagLockFilter
            // 
            clearFlagLockFilter.FlatAppearance.BorderSize = 0;
            clearFlagLockFilter.FlatStyle = FlatStyle.Flat;
            clearFlagLockFilter.Image = (Image)resources.GetObject("clearFlagLockFilter.Image");
            clearFlagLockFilter.Location = new Point(259, 97);
            clearFlagLockFilter.Margin = new Padding(4, 5, 4, 5);
            clearFlagLockFilter.Name = "clearFlagLockFilter";
            clearFlagLockFilter.Size = new Size(27, 31);
            clearFlagLockFilter.TabIndex = 24;
            clearFlagLockFilter.UseVisualStyleBackColor = true;
            clearFlagLockFilter.Click += ClearFlagLockButtonClick;
            // 
            // clearGroupFilter
            // 
            clearGroupFilter.FlatAppearance.BorderSize = 0;
            clearGroupFilter.FlatStyle = FlatStyle.Flat;
            clearGroupFilter.Image = (Image)resources.GetObject("clearGroupFilter.Image");
            clearGroupFilter.Location = new Point(259, 55);
            clearGroupFilter.Margin = new Padding(4, 5, 4, 5);
            clearGroupFilter.Name = "clearGroupFilter";
            clearGroupFilter.Size = new Size(27, 31);
            clearGroupFilter.TabIndex = 15;
            clearGroupFilter.UseVisualStyleBackColor = true;
            clearGroupFilter.Click += ClearGroupButtonClick;
            // 
            // label8
            // 
            label8.BorderStyle = BorderStyle.Fixed3D;
            label8.Location = new Point(547, 18);
            label8.Margin = new Padding(4, 0, 4, 0);
            label8.Name = "label8";
            label8.Size = new Size(4, 109);
            label8.TabIndex = 53;
            label8.Tag = "Divider";
            // 
            // label4
            // 
            label4.BorderStyle = BorderStyle.Fixed3D;
            label4.Location = new Point(297, 18);
            label4.Margin = new Padding(4, 0, 4, 0);
            label4.Name = "label4";
            label4.Size = new Size(4, 109);
            label4.TabIndex = 3;
            label4.Tag = "Divider";
            // 
            // flagsFilter
            // 
            flagsFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            flagsFilter.FlatStyle = FlatStyle.Flat;
            flagsFilter.FormattingEnabled = true;
            flagsFilter.Items.AddRange(new object[] { "All", "Flagged", "Ignored" });
            flagsFilter.Location = new Point(128, 97);
            flagsFilter.Margin = new Padding(4, 5, 4, 5);
            flagsFilter.Name = "flagsFilter";
            flagsFilter.Size = new Size(124, 28);
            flagsFilter.TabIndex = 23;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(3, 102);
            label3.Margin = new Padding(0);
            label3.Name = "label3";
            label3.Size = new Size(121, 20);
            label3.TabIndex = 22;
            label3.Text = "Flagged/Ignored";
            // 
            // groupFilter
            // 
            groupFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            groupFilter.FlatStyle = FlatStyle.Flat;
            groupFilter.FormattingEnabled = true;
            groupFilter.Location = new Point(59, 55);
            groupFilter.Margin = new Padding(4, 5, 4, 5);
            groupFilter.Name = "groupFilter";
            groupFilter.Size = new Size(193, 28);
            groupFilter.TabIndex = 14;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(3, 62);
            label2.Margin = new Padding(4, 0, 4, 0);
            label2.Name = "label2";
            label2.Size = new Size(50, 20);
            label2.TabIndex = 13;
            label2.Text = "Group";
            // 
            // clearFreqFilter
            // 
            clearFreqFilter.FlatAppearance.BorderSize = 0;
            clearFreqFilter.FlatStyle = FlatStyle.Flat;
            clearFreqFilter.Image = (Image)resources.GetObject("clearFreqFilter.Image");
            clearFreqFilter.Location = new Point(259, 15);
            clearFreqFilter.Margin = new Padding(4, 5, 4, 5);
            clearFreqFilter.Name = "clearFreqFilter";
            clearFreqFilter.Size = new Size(27, 31);
            clearFreqFilter.TabIndex = 3;
            clearFreqFilter.UseVisualStyleBackColor = true;
            clearFreqFilter.Click += ClearFreqFilterClick;
            // 
            // freqFilter
            // 
            freqFilter.Location = new Point(81, 15);
            freqFilter.Margin = new Padding(4, 5, 4, 5);
            freqFilter.Name = "freqFilter";
            freqFilter.Size = new Size(171, 27);
            freqFilter.TabIndex = 2;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(3, 22);
            label1.Margin = new Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new Size(76, 20);
            label1.TabIndex = 1;
            label1.Text = "Freq/Desc";
            // 
            // dgvEditMenu
            // 
            dgvEditMenu.ImageScalingSize = new Size(20, 20);
            dgvEditMenu.Items.AddRange(new ToolStripItem[] { menuEdit, menuDelete, menuFlagged, menuLocked });
            dgvEditMenu.Name = "dgvEditMenu";
            dgvEditMenu.Size = new Size(183, 100);
            // 
            // menuEdit
            // 
            menuEdit.Name = "menuEdit";
            menuEdit.Size = new Size(182, 24);
            menuEdit.Text = "Edit";
            menuEdit.Click += EditMenuClick;
            // 
            // menuDelete
            // 
            menuDelete.Name = "menuDelete";
            menuDelete.Size = new Size(182, 24);
            menuDelete.Text = "Delete";
            menuDelete.Click += DeleteMenuClick;
            // 
            // menuFlagged
            // 
            menuFlagged.Name = "menuFlagged";
            menuFlagged.Size = new Size(182, 24);
            menuFlagged.Text = "Toggle Flagged";
            menuFlagged.Click += FlaggedMenuClick;
            // 
            // menuLocked
            // 
            menuLocked.Name = "menuLocked";
            menuLocked.Size = new Size(182, 24);
            menuLocked.Text = "Toggle Ignored";
            menuLocked.Click += LockedMenuClick;
            // 
            // loadingLabel
            // 
            loadingLabel.AutoSize = true;
            loadingLabel.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Regular, GraphicsUnit.Point);
            loadingLabel.Location = new Point(483, 280);
            loadingLabel.Margin = new Padding(4, 0, 4, 0);
            loadingLabel.Name = "loadingLabel";
            loadingLabel.Size = new Size(118, 29);
            loadingLabel.TabIndex = 2;
            loadingLabel.Text = "Loading...";
            // 
            // dgv
            // 
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.AllowUserToOrderColumns = true;
            dgv.BorderStyle = BorderStyle.None;
            dgv.CausesValidation = false;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgv.Dock = DockStyle.Top;
            dgv.EditMode = DataGridViewEditMode.EditProgrammatically;
            dgv.Location = new Point(0, 0);
            dgv.Margin = new Padding(0);
            dgv.Name = "dgv";
            dgv.ReadOnly = true;
            dgv.RowHeadersWidth = 51;
            dgv.RowTemplate.Height = 29;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.ShowCellErrors = false;
            dgv.ShowCellToolTips = false;
            dgv.ShowEditingIcon = false;
            dgv.ShowRowErrors = false;
            dgv.Size = new Size(1070, 455);
            dgv.StandardTab = true;
            dgv.TabIndex = 0;
            dgv.Visible = false;
            dgv.CellMouseClick += DgvCellMouseClick;
            dgv.DataError += DgvDataError;
            dgv.SelectionChanged += DgvSelectionChanged;
            dgv.KeyDown += DgvKeyDown;
            // 
            // Browse
            // 
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.AppWorkspace;
            ClientSize = new Size(1070, 849);
            Controls.Add(dgv);
            Controls.Add(controlsPanel);
            Controls.Add(loadingLabel);
            KeyPreview = true;
            Margin = new Padding(4, 5, 4, 5);
            Name = "Browse";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.Manual;
            Text = " ᶠᵐˢ Browse Frequencies";
            FormClosing += BrowseFormClosing;
            Load += BrowseLoad;
            Shown += BrowseShown;
            SizeChanged += BrowseSizeChanged;
            controlsPanel.ResumeLayout(false);
            choicesPanel.ResumeLayout(false);
            choicesPanel.PerformLayout();
            ActionsPanel.ResumeLayout(false);
            FiltersPanel.ResumeLayout(false);
            FiltersPanel.PerformLayout();
            dgvEditMenu.ResumeLayout(false);
            ((ISupportInitialize)dgv).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
