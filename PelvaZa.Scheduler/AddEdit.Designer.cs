namespace PelvaZa.Scheduler
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;

    public partial class AddEdit
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer? components;

        private Label label1;
        private TextBox scheduleName;
        private Panel? panel1;
        private Button buttonSave;
        private Button buttonCancel;
        private Panel panel2;
        private Panel panel3;
        private DataGridView dgv;
        private Button buttonDelete;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new System.Windows.Forms.Label();
            scheduleName = new System.Windows.Forms.TextBox();
            panel1 = new System.Windows.Forms.Panel();
            dgv = new System.Windows.Forms.DataGridView();
            buttonSave = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            panel2 = new System.Windows.Forms.Panel();
            buttonDelete = new System.Windows.Forms.Button();
            panel3 = new System.Windows.Forms.Panel();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(dgv)).BeginInit();
            panel2.SuspendLayout();
            panel3.SuspendLayout();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(61, 20);
            label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(158, 20);
            label1.TabIndex = 1;
            label1.Text = "Name of this Schedule";
            // 
            // scheduleName
            // 
            scheduleName.Location = new System.Drawing.Point(221, 15);
            scheduleName.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            scheduleName.Name = "scheduleName";
            scheduleName.Size = new System.Drawing.Size(436, 27);
            scheduleName.TabIndex = 2;
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.FromArgb(255, 255, 192);
            panel1.Controls.Add(dgv);
            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(0, 60);
            panel1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(781, 583);
            panel1.TabIndex = 1;
            // 
            // dgv
            // 
            dgv.AllowUserToResizeRows = false;
            dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgv.Dock = System.Windows.Forms.DockStyle.Fill;
            dgv.EditMode = DataGridViewEditMode.EditOnEnter;
            dgv.Location = new System.Drawing.Point(0, 0);
            dgv.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            dgv.Name = "dgv";
            dgv.RowHeadersWidth = 51;
            dgv.Size = new System.Drawing.Size(781, 583);
            dgv.TabIndex = 0;
            dgv.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(dgv_CellEnter);
            // 
            // buttonSave
            // 
            buttonSave.BackColor = System.Drawing.SystemColors.Control;
            buttonSave.DialogResult = DialogResult.OK;
            buttonSave.FlatStyle = FlatStyle.Flat;
            buttonSave.ForeColor = System.Drawing.SystemColors.ControlText;
            buttonSave.Location = new System.Drawing.Point(377, 14);
            buttonSave.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            buttonSave.Name = "buttonSave";
            buttonSave.Size = new System.Drawing.Size(100, 35);
            buttonSave.TabIndex = 1;
            buttonSave.Text = "Save";
            buttonSave.UseVisualStyleBackColor = true;
            buttonSave.Click += new System.EventHandler(ButtonSave_Click);
            buttonSave.Paint += new System.Windows.Forms.PaintEventHandler(PaintButton);
            // 
            // buttonCancel
            // 
            buttonCancel.BackColor = System.Drawing.SystemColors.Control;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.FlatStyle = FlatStyle.Flat;
            buttonCancel.ForeColor = System.Drawing.SystemColors.ControlText;
            buttonCancel.Location = new System.Drawing.Point(504, 14);
            buttonCancel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(100, 35);
            buttonCancel.TabIndex = 2;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new System.EventHandler(ButtonCancel_Click);
            buttonCancel.Paint += new System.Windows.Forms.PaintEventHandler(PaintButton);
            // 
            // panel2
            // 
            panel2.Controls.Add(buttonDelete);
            panel2.Controls.Add(buttonSave);
            panel2.Controls.Add(buttonCancel);
            panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel2.Location = new System.Drawing.Point(0, 643);
            panel2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(781, 60);
            panel2.TabIndex = 2;
            // 
            // buttonDelete
            // 
            buttonDelete.BackColor = System.Drawing.SystemColors.Control;
            buttonDelete.FlatStyle = FlatStyle.Flat;
            buttonDelete.ForeColor = System.Drawing.SystemColors.ControlText;
            buttonDelete.Location = new System.Drawing.Point(177, 14);
            buttonDelete.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            buttonDelete.Name = "buttonDelete";
            buttonDelete.Size = new System.Drawing.Size(168, 35);
            buttonDelete.TabIndex = 0;
            buttonDelete.Text = "Delete Selected Row";
            buttonDelete.UseVisualStyleBackColor = true;
            buttonDelete.Click += new System.EventHandler(ButtonDeleteClick);
            buttonDelete.Paint += new System.Windows.Forms.PaintEventHandler(PaintButton);
            // 
            // panel3
            // 
            panel3.Controls.Add(scheduleName);
            panel3.Controls.Add(label1);
            panel3.Dock = System.Windows.Forms.DockStyle.Top;
            panel3.Location = new System.Drawing.Point(0, 0);
            panel3.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            panel3.Name = "panel3";
            panel3.Size = new System.Drawing.Size(781, 60);
            panel3.TabIndex = 0;
            // 
            // AddEdit
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(781, 703);
            Controls.Add(panel1);
            Controls.Add(panel3);
            Controls.Add(panel2);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            MaximizeBox = false;
            Name = "AddEdit";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = " ᶠᵐˢ Add/Edit Schedules";
            Load += new System.EventHandler(AddEdit_Load);
            Shown += new System.EventHandler(AddEdit_Shown);
            panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(dgv)).EndInit();
            panel2.ResumeLayout(false);
            panel3.ResumeLayout(false);
            panel3.PerformLayout();
            ResumeLayout(false);
        }



        #endregion
    }
}
