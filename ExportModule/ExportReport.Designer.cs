namespace ExportModule
{
    partial class ExportReport
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private SysFramework.Tools.SysPanel.SysPanel sysPanelForm;
        private SysFramework.Tools.SysTableLayout.SysTableLayoutPanel sysTableLayoutPanelForm;
        private SysFramework.Tools.SysPanel.SysPanel sysPanelHeader;
        private SysFramework.Tools.SysPanel.SysPanel sysPanelMiddle;
        private SysFramework.Tools.SysPanel.SysPanel sysPanelFooter;
        private System.Windows.Forms.PictureBox pictureBox1;
        private SysFramework.Tools.SysButton.SysButton sysBtnCancel;
        private SysFramework.Tools.SysButton.SysButton sysBtnSave;
        private SysFramework.Tools.SysButton.SysButton sysBtnBack;
        public SysFramework.Tools.SysDataGridView.SysDataGridView sysDataGridViewSuccessPath;
        public SysFramework.Tools.SysDataGridView.SysDataGridView sysDataGridViewFailedPath;
        public SysFramework.Tools.SysDataGridView.SysDataGridView sysDataGridViewReport;
        private SysFramework.Tools.SysLabel.SysLabel lbl_header;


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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle19 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle20 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle21 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle22 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle23 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle24 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle25 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle26 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle27 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportReport));
            this.sysPanelForm = new SysFramework.Tools.SysPanel.SysPanel();
            this.sysTableLayoutPanelForm = new SysFramework.Tools.SysTableLayout.SysTableLayoutPanel();
            this.sysPanelHeader = new SysFramework.Tools.SysPanel.SysPanel();
            this.lbl_header = new SysFramework.Tools.SysLabel.SysLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.sysPanelMiddle = new SysFramework.Tools.SysPanel.SysPanel();
            this.sysDataGridViewSuccessPath = new SysFramework.Tools.SysDataGridView.SysDataGridView();
            this.sysDataGridViewFailedPath = new SysFramework.Tools.SysDataGridView.SysDataGridView();
            this.sysDataGridViewReport = new SysFramework.Tools.SysDataGridView.SysDataGridView();
            this.sysPanelFooter = new SysFramework.Tools.SysPanel.SysPanel();
            this.sysBtnCancel = new SysFramework.Tools.SysButton.SysButton();
            this.sysBtnSave = new SysFramework.Tools.SysButton.SysButton();
            this.sysBtnBack = new SysFramework.Tools.SysButton.SysButton();
            this.sysPanelForm.SuspendLayout();
            this.sysTableLayoutPanelForm.SuspendLayout();
            this.sysPanelHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.sysPanelMiddle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sysDataGridViewSuccessPath)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sysDataGridViewFailedPath)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sysDataGridViewReport)).BeginInit();
            this.sysPanelFooter.SuspendLayout();
            this.SuspendLayout();
            // 
            // sysPanelForm
            // 
            this.sysPanelForm.Controls.Add(this.sysTableLayoutPanelForm);
            this.sysPanelForm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPanelForm.DoubleBuffer = false;
            this.sysPanelForm.IsCurledEdge = false;
            this.sysPanelForm.Location = new System.Drawing.Point(0, 0);
            this.sysPanelForm.Margin = new System.Windows.Forms.Padding(0);
            this.sysPanelForm.Movable = false;
            this.sysPanelForm.Name = "sysPanelForm";
            this.sysPanelForm.PanelBorderColor = SysFramework.Tools.SysPanel.SysPanel.MyEnum.Black;
            this.sysPanelForm.Size = new System.Drawing.Size(451, 426);
            this.sysPanelForm.TabIndex = 0;
            // 
            // sysTableLayoutPanelForm
            // 
            this.sysTableLayoutPanelForm.ColumnCount = 1;
            this.sysTableLayoutPanelForm.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.sysTableLayoutPanelForm.Controls.Add(this.sysPanelHeader, 0, 0);
            this.sysTableLayoutPanelForm.Controls.Add(this.sysPanelMiddle, 0, 1);
            this.sysTableLayoutPanelForm.Controls.Add(this.sysPanelFooter, 0, 2);
            this.sysTableLayoutPanelForm.Location = new System.Drawing.Point(3, 0);
            this.sysTableLayoutPanelForm.Margin = new System.Windows.Forms.Padding(0);
            this.sysTableLayoutPanelForm.Name = "sysTableLayoutPanelForm";
            this.sysTableLayoutPanelForm.RowCount = 3;
            this.sysTableLayoutPanelForm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 8.465609F));
            this.sysTableLayoutPanelForm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 91.53439F));
            this.sysTableLayoutPanelForm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 47F));
            this.sysTableLayoutPanelForm.Size = new System.Drawing.Size(448, 426);
            this.sysTableLayoutPanelForm.TabIndex = 0;
            // 
            // sysPanelHeader
            // 
            this.sysPanelHeader.BackgroundImage = global::ExportModule.Properties.Resources.TitleBack;
            this.sysPanelHeader.Controls.Add(this.lbl_header);
            this.sysPanelHeader.Controls.Add(this.pictureBox1);
            this.sysPanelHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPanelHeader.DoubleBuffer = false;
            this.sysPanelHeader.IsCurledEdge = false;
            this.sysPanelHeader.Location = new System.Drawing.Point(0, 0);
            this.sysPanelHeader.Margin = new System.Windows.Forms.Padding(0);
            this.sysPanelHeader.Movable = false;
            this.sysPanelHeader.Name = "sysPanelHeader";
            this.sysPanelHeader.PanelBorderColor = SysFramework.Tools.SysPanel.SysPanel.MyEnum.Black;
            this.sysPanelHeader.Size = new System.Drawing.Size(448, 32);
            this.sysPanelHeader.TabIndex = 0;
            // 
            // lbl_header
            // 
            this.lbl_header.AutoSize = true;
            this.lbl_header.BackColor = System.Drawing.Color.Transparent;
            this.lbl_header.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_header.ForeColor = System.Drawing.Color.White;
            this.lbl_header.Location = new System.Drawing.Point(38, 5);
            this.lbl_header.Margin = new System.Windows.Forms.Padding(0);
            this.lbl_header.Movable = false;
            this.lbl_header.Name = "lbl_header";
            this.lbl_header.Size = new System.Drawing.Size(85, 13);
            this.lbl_header.TabIndex = 3;
            this.lbl_header.Text = "Export Report";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = global::ExportModule.Properties.Resources.TitleBack;
            this.pictureBox1.Image = global::ExportModule.Properties.Resources.prinovex;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 26);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // sysPanelMiddle
            // 
            this.sysPanelMiddle.Controls.Add(this.sysDataGridViewSuccessPath);
            this.sysPanelMiddle.Controls.Add(this.sysDataGridViewFailedPath);
            this.sysPanelMiddle.Controls.Add(this.sysDataGridViewReport);
            this.sysPanelMiddle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPanelMiddle.DoubleBuffer = false;
            this.sysPanelMiddle.IsCurledEdge = false;
            this.sysPanelMiddle.Location = new System.Drawing.Point(0, 32);
            this.sysPanelMiddle.Margin = new System.Windows.Forms.Padding(0);
            this.sysPanelMiddle.Movable = false;
            this.sysPanelMiddle.Name = "sysPanelMiddle";
            this.sysPanelMiddle.PanelBorderColor = SysFramework.Tools.SysPanel.SysPanel.MyEnum.Black;
            this.sysPanelMiddle.Size = new System.Drawing.Size(448, 346);
            this.sysPanelMiddle.TabIndex = 1;
            // 
            // sysDataGridViewSuccessPath
            // 
            this.sysDataGridViewSuccessPath.AllowSort = true;
            this.sysDataGridViewSuccessPath.AllowUserToAddRows = false;
            this.sysDataGridViewSuccessPath.AllowUserToDeleteRows = false;
            this.sysDataGridViewSuccessPath.AllowUserToResizeRows = false;
            this.sysDataGridViewSuccessPath.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.sysDataGridViewSuccessPath.BackgroundColor = System.Drawing.Color.White;
            this.sysDataGridViewSuccessPath.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle19.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle19.BackColor = System.Drawing.Color.AliceBlue;
            dataGridViewCellStyle19.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle19.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle19.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle19.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle19.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.sysDataGridViewSuccessPath.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle19;
            this.sysDataGridViewSuccessPath.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle20.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle20.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle20.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle20.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle20.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle20.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle20.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.sysDataGridViewSuccessPath.DefaultCellStyle = dataGridViewCellStyle20;
            this.sysDataGridViewSuccessPath.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysDataGridViewSuccessPath.Enabled = false;
            this.sysDataGridViewSuccessPath.EnableHeadersVisualStyles = false;
            this.sysDataGridViewSuccessPath.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(218)))), ((int)(((byte)(255)))));
            this.sysDataGridViewSuccessPath.Location = new System.Drawing.Point(0, 0);
            this.sysDataGridViewSuccessPath.Margin = new System.Windows.Forms.Padding(0);
            this.sysDataGridViewSuccessPath.Name = "sysDataGridViewSuccessPath";
            this.sysDataGridViewSuccessPath.PagingSize = 0;
            this.sysDataGridViewSuccessPath.ReadOnly = true;
            dataGridViewCellStyle21.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle21.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle21.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle21.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle21.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle21.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle21.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.sysDataGridViewSuccessPath.RowHeadersDefaultCellStyle = dataGridViewCellStyle21;
            this.sysDataGridViewSuccessPath.RowHeadersVisible = false;
            this.sysDataGridViewSuccessPath.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.sysDataGridViewSuccessPath.Size = new System.Drawing.Size(448, 346);
            this.sysDataGridViewSuccessPath.TabIndex = 2;
            this.sysDataGridViewSuccessPath.Visible = false;
            this.sysDataGridViewSuccessPath.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.sysDataGridViewSuccessPath_CellContentClick);
            // 
            // sysDataGridViewFailedPath
            // 
            this.sysDataGridViewFailedPath.AllowSort = true;
            this.sysDataGridViewFailedPath.AllowUserToAddRows = false;
            this.sysDataGridViewFailedPath.AllowUserToDeleteRows = false;
            this.sysDataGridViewFailedPath.AllowUserToResizeRows = false;
            this.sysDataGridViewFailedPath.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.sysDataGridViewFailedPath.BackgroundColor = System.Drawing.Color.White;
            this.sysDataGridViewFailedPath.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle22.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle22.BackColor = System.Drawing.Color.AliceBlue;
            dataGridViewCellStyle22.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle22.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle22.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle22.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle22.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.sysDataGridViewFailedPath.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle22;
            this.sysDataGridViewFailedPath.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle23.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle23.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle23.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle23.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle23.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle23.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle23.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.sysDataGridViewFailedPath.DefaultCellStyle = dataGridViewCellStyle23;
            this.sysDataGridViewFailedPath.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysDataGridViewFailedPath.Enabled = false;
            this.sysDataGridViewFailedPath.EnableHeadersVisualStyles = false;
            this.sysDataGridViewFailedPath.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(218)))), ((int)(((byte)(255)))));
            this.sysDataGridViewFailedPath.Location = new System.Drawing.Point(0, 0);
            this.sysDataGridViewFailedPath.Margin = new System.Windows.Forms.Padding(0);
            this.sysDataGridViewFailedPath.Name = "sysDataGridViewFailedPath";
            this.sysDataGridViewFailedPath.PagingSize = 0;
            this.sysDataGridViewFailedPath.ReadOnly = true;
            dataGridViewCellStyle24.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle24.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle24.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle24.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle24.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle24.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle24.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.sysDataGridViewFailedPath.RowHeadersDefaultCellStyle = dataGridViewCellStyle24;
            this.sysDataGridViewFailedPath.RowHeadersVisible = false;
            this.sysDataGridViewFailedPath.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.sysDataGridViewFailedPath.Size = new System.Drawing.Size(448, 346);
            this.sysDataGridViewFailedPath.TabIndex = 1;
            this.sysDataGridViewFailedPath.Visible = false;
            this.sysDataGridViewFailedPath.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.sysDataGridViewFailedPath_CellContentClick);
            // 
            // sysDataGridViewReport
            // 
            this.sysDataGridViewReport.AllowSort = true;
            this.sysDataGridViewReport.AllowUserToAddRows = false;
            this.sysDataGridViewReport.AllowUserToDeleteRows = false;
            this.sysDataGridViewReport.AllowUserToResizeRows = false;
            this.sysDataGridViewReport.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.sysDataGridViewReport.BackgroundColor = System.Drawing.Color.White;
            this.sysDataGridViewReport.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle25.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle25.BackColor = System.Drawing.Color.AliceBlue;
            dataGridViewCellStyle25.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle25.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle25.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle25.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle25.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.sysDataGridViewReport.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle25;
            this.sysDataGridViewReport.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle26.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle26.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle26.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle26.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle26.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle26.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle26.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.sysDataGridViewReport.DefaultCellStyle = dataGridViewCellStyle26;
            this.sysDataGridViewReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysDataGridViewReport.EnableHeadersVisualStyles = false;
            this.sysDataGridViewReport.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(218)))), ((int)(((byte)(255)))));
            this.sysDataGridViewReport.Location = new System.Drawing.Point(0, 0);
            this.sysDataGridViewReport.Margin = new System.Windows.Forms.Padding(0);
            this.sysDataGridViewReport.Name = "sysDataGridViewReport";
            this.sysDataGridViewReport.PagingSize = 0;
            this.sysDataGridViewReport.ReadOnly = true;
            dataGridViewCellStyle27.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle27.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle27.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle27.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle27.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle27.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle27.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.sysDataGridViewReport.RowHeadersDefaultCellStyle = dataGridViewCellStyle27;
            this.sysDataGridViewReport.RowHeadersVisible = false;
            this.sysDataGridViewReport.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.sysDataGridViewReport.Size = new System.Drawing.Size(448, 346);
            this.sysDataGridViewReport.TabIndex = 0;
            this.sysDataGridViewReport.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.sysDataGridViewReport_CellContentClick);

            // 
            // sysPanelFooter
            // 
            this.sysPanelFooter.BackgroundImage = global::ExportModule.Properties.Resources.back3;
            this.sysPanelFooter.Controls.Add(this.sysBtnCancel);
            this.sysPanelFooter.Controls.Add(this.sysBtnSave);
            this.sysPanelFooter.Controls.Add(this.sysBtnBack);
            this.sysPanelFooter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPanelFooter.DoubleBuffer = false;
            this.sysPanelFooter.IsCurledEdge = false;
            this.sysPanelFooter.Location = new System.Drawing.Point(0, 378);
            this.sysPanelFooter.Margin = new System.Windows.Forms.Padding(0);
            this.sysPanelFooter.Movable = false;
            this.sysPanelFooter.Name = "sysPanelFooter";
            this.sysPanelFooter.PanelBorderColor = SysFramework.Tools.SysPanel.SysPanel.MyEnum.Black;
            this.sysPanelFooter.Size = new System.Drawing.Size(448, 48);
            this.sysPanelFooter.TabIndex = 2;
            // 
            // sysBtnCancel
            // 
            this.sysBtnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sysBtnCancel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysBtnCancel.Location = new System.Drawing.Point(349, 10);
            this.sysBtnCancel.Margin = new System.Windows.Forms.Padding(0);
            this.sysBtnCancel.Name = "sysBtnCancel";
            this.sysBtnCancel.Size = new System.Drawing.Size(75, 23);
            this.sysBtnCancel.TabIndex = 2;
            this.sysBtnCancel.Text = "Cancel";
            this.sysBtnCancel.UseVisualStyleBackColor = true;
            this.sysBtnCancel.Click += new System.EventHandler(this.sysBtnCancel_Click);
            // 
            // sysBtnSave
            // 
            this.sysBtnSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sysBtnSave.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysBtnSave.Location = new System.Drawing.Point(245, 10);
            this.sysBtnSave.Margin = new System.Windows.Forms.Padding(0);
            this.sysBtnSave.Name = "sysBtnSave";
            this.sysBtnSave.Size = new System.Drawing.Size(75, 23);
            this.sysBtnSave.TabIndex = 1;
            this.sysBtnSave.Text = "Save";
            this.sysBtnSave.UseVisualStyleBackColor = true;
            this.sysBtnSave.Click += new System.EventHandler(this.sysBtnSave_Click);
            // 
            // sysBtnBack
            // 
            this.sysBtnBack.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sysBtnBack.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysBtnBack.Location = new System.Drawing.Point(7, 10);
            this.sysBtnBack.Margin = new System.Windows.Forms.Padding(0);
            this.sysBtnBack.Name = "sysBtnBack";
            this.sysBtnBack.Size = new System.Drawing.Size(75, 23);
            this.sysBtnBack.TabIndex = 0;
            this.sysBtnBack.Text = "Back";
            this.sysBtnBack.UseVisualStyleBackColor = true;
            this.sysBtnBack.Visible = false;
            this.sysBtnBack.Click += new System.EventHandler(this.sysBtnBack_Click);
            // 
            // ExportReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(451, 426);
            this.Controls.Add(this.sysPanelForm);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ExportReport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Export Report";
            this.sysPanelForm.ResumeLayout(false);
            this.sysTableLayoutPanelForm.ResumeLayout(false);
            this.sysPanelHeader.ResumeLayout(false);
            this.sysPanelHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.sysPanelMiddle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sysDataGridViewSuccessPath)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sysDataGridViewFailedPath)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sysDataGridViewReport)).EndInit();
            this.sysPanelFooter.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
