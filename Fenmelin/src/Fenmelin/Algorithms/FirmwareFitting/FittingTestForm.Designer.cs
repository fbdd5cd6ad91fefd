namespace Fenmelin.Algorithms.FirmwareFitting
{
    partial class FittingTestForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.listBoxCurve = new System.Windows.Forms.ListBox();
            this.contextMenuStripIvCurves = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.newCurveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteCurveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editCurveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteCurveInCCodeToClipboarMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageData = new System.Windows.Forms.TabPage();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.dataGridViewIvPoints = new System.Windows.Forms.DataGridView();
            this.dataGridViewIvCurveParameters = new System.Windows.Forms.DataGridView();
            this.tabPageFitting = new System.Windows.Forms.TabPage();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.textBoxPowerMinSpan = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.textBoxPowerMinPoints = new System.Windows.Forms.TextBox();
            this.textBoxPowerRange = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.textBoxIscMinSpan = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxIscSmallestValueMax = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.textBoxIscMinPoints = new System.Windows.Forms.TextBox();
            this.textBoxIscRange = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBoxVocMinSpan = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxVocSmallestValueMax = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxVocMinPoints = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxVocRange = new System.Windows.Forms.TextBox();
            this.labelVocRange = new System.Windows.Forms.Label();
            this.richTextBoxMessages = new System.Windows.Forms.RichTextBox();
            this.zedGraphControl1 = new ZedGraph.ZedGraphControl();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openCurvesFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveCurvesFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.torvizoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.getIVCurvesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.contextMenuStripIvCurves.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPageData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewIvPoints)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewIvCurveParameters)).BeginInit();
            this.tabPageFitting.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point( 0, 24 );
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add( this.listBoxCurve );
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add( this.tabControl1 );
            this.splitContainer1.Size = new System.Drawing.Size( 1093, 745 );
            this.splitContainer1.SplitterDistance = 188;
            this.splitContainer1.TabIndex = 1;
            // 
            // listBoxCurve
            // 
            this.listBoxCurve.ContextMenuStrip = this.contextMenuStripIvCurves;
            this.listBoxCurve.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxCurve.FormattingEnabled = true;
            this.listBoxCurve.Location = new System.Drawing.Point( 0, 0 );
            this.listBoxCurve.Name = "listBoxCurve";
            this.listBoxCurve.Size = new System.Drawing.Size( 188, 745 );
            this.listBoxCurve.TabIndex = 7;
            this.listBoxCurve.SelectedValueChanged += new System.EventHandler( this.StartRun );
            // 
            // contextMenuStripIvCurves
            // 
            this.contextMenuStripIvCurves.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.newCurveToolStripMenuItem,
            this.deleteCurveToolStripMenuItem,
            this.editCurveToolStripMenuItem,
            this.pasteCurveInCCodeToClipboarMenuItem} );
            this.contextMenuStripIvCurves.Name = "contextMenuStripIvCurves";
            this.contextMenuStripIvCurves.Size = new System.Drawing.Size( 281, 92 );
            this.contextMenuStripIvCurves.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler( this.contextMenuStripIvCurves_ItemClicked );
            // 
            // newCurveToolStripMenuItem
            // 
            this.newCurveToolStripMenuItem.Name = "newCurveToolStripMenuItem";
            this.newCurveToolStripMenuItem.Size = new System.Drawing.Size( 280, 22 );
            this.newCurveToolStripMenuItem.Text = "New Curve";
            // 
            // deleteCurveToolStripMenuItem
            // 
            this.deleteCurveToolStripMenuItem.Name = "deleteCurveToolStripMenuItem";
            this.deleteCurveToolStripMenuItem.Size = new System.Drawing.Size( 280, 22 );
            this.deleteCurveToolStripMenuItem.Text = "Delete Curve";
            // 
            // editCurveToolStripMenuItem
            // 
            this.editCurveToolStripMenuItem.Name = "editCurveToolStripMenuItem";
            this.editCurveToolStripMenuItem.Size = new System.Drawing.Size( 280, 22 );
            this.editCurveToolStripMenuItem.Text = "Rename Curve";
            // 
            // pasteCurveInCCodeToClipboarMenuItem
            // 
            this.pasteCurveInCCodeToClipboarMenuItem.Name = "pasteCurveInCCodeToClipboarMenuItem";
            this.pasteCurveInCCodeToClipboarMenuItem.Size = new System.Drawing.Size( 280, 22 );
            this.pasteCurveInCCodeToClipboarMenuItem.Text = "Past Curve Data Structure To Clipboard";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add( this.tabPageData );
            this.tabControl1.Controls.Add( this.tabPageFitting );
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point( 0, 0 );
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size( 901, 745 );
            this.tabControl1.TabIndex = 1;
            // 
            // tabPageData
            // 
            this.tabPageData.Controls.Add( this.splitContainer2 );
            this.tabPageData.Location = new System.Drawing.Point( 4, 22 );
            this.tabPageData.Name = "tabPageData";
            this.tabPageData.Padding = new System.Windows.Forms.Padding( 3 );
            this.tabPageData.Size = new System.Drawing.Size( 893, 719 );
            this.tabPageData.TabIndex = 1;
            this.tabPageData.Text = "Data";
            this.tabPageData.UseVisualStyleBackColor = true;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point( 3, 3 );
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add( this.dataGridViewIvPoints );
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add( this.dataGridViewIvCurveParameters );
            this.splitContainer2.Size = new System.Drawing.Size( 887, 713 );
            this.splitContainer2.SplitterDistance = 294;
            this.splitContainer2.TabIndex = 0;
            // 
            // dataGridViewIvPoints
            // 
            this.dataGridViewIvPoints.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewIvPoints.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewIvPoints.Location = new System.Drawing.Point( 0, 0 );
            this.dataGridViewIvPoints.Name = "dataGridViewIvPoints";
            this.dataGridViewIvPoints.Size = new System.Drawing.Size( 294, 713 );
            this.dataGridViewIvPoints.TabIndex = 0;
            this.dataGridViewIvPoints.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler( this.UpdateIvPoint );
            this.dataGridViewIvPoints.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler( this.dataGridViewIvPoints_UserDeletedRow );
            this.dataGridViewIvPoints.KeyPress += new System.Windows.Forms.KeyPressEventHandler( this.CheckForPaste );
            // 
            // dataGridViewIvCurveParameters
            // 
            this.dataGridViewIvCurveParameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewIvCurveParameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewIvCurveParameters.Location = new System.Drawing.Point( 0, 0 );
            this.dataGridViewIvCurveParameters.Name = "dataGridViewIvCurveParameters";
            this.dataGridViewIvCurveParameters.Size = new System.Drawing.Size( 589, 713 );
            this.dataGridViewIvCurveParameters.TabIndex = 1;
            this.dataGridViewIvCurveParameters.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler( this.UpdateUserParameter );
            // 
            // tabPageFitting
            // 
            this.tabPageFitting.Controls.Add( this.splitContainer3 );
            this.tabPageFitting.Location = new System.Drawing.Point( 4, 22 );
            this.tabPageFitting.Name = "tabPageFitting";
            this.tabPageFitting.Padding = new System.Windows.Forms.Padding( 3 );
            this.tabPageFitting.Size = new System.Drawing.Size( 893, 719 );
            this.tabPageFitting.TabIndex = 0;
            this.tabPageFitting.Text = "Fitting";
            this.tabPageFitting.UseVisualStyleBackColor = true;
            // 
            // splitContainer3
            // 
            this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer3.Location = new System.Drawing.Point( 3, 3 );
            this.splitContainer3.Name = "splitContainer3";
            // 
            // splitContainer3.Panel1
            // 
            this.splitContainer3.Panel1.Controls.Add( this.groupBox3 );
            this.splitContainer3.Panel1.Controls.Add( this.groupBox2 );
            this.splitContainer3.Panel1.Controls.Add( this.groupBox1 );
            this.splitContainer3.Panel1.Controls.Add( this.richTextBoxMessages );
            this.splitContainer3.Panel1.Paint += new System.Windows.Forms.PaintEventHandler( this.splitContainer3_Panel1_Paint );
            // 
            // splitContainer3.Panel2
            // 
            this.splitContainer3.Panel2.Controls.Add( this.zedGraphControl1 );
            this.splitContainer3.Size = new System.Drawing.Size( 887, 713 );
            this.splitContainer3.SplitterDistance = 294;
            this.splitContainer3.TabIndex = 0;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add( this.textBoxPowerMinSpan );
            this.groupBox3.Controls.Add( this.label10 );
            this.groupBox3.Controls.Add( this.textBoxPowerMinPoints );
            this.groupBox3.Controls.Add( this.textBoxPowerRange );
            this.groupBox3.Controls.Add( this.label12 );
            this.groupBox3.Controls.Add( this.label13 );
            this.groupBox3.Location = new System.Drawing.Point( 4, 267 );
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size( 269, 96 );
            this.groupBox3.TabIndex = 11;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Mpp";
            // 
            // textBoxPowerMinSpan
            // 
            this.textBoxPowerMinSpan.Location = new System.Drawing.Point( 116, 68 );
            this.textBoxPowerMinSpan.Name = "textBoxPowerMinSpan";
            this.textBoxPowerMinSpan.Size = new System.Drawing.Size( 51, 20 );
            this.textBoxPowerMinSpan.TabIndex = 7;
            this.textBoxPowerMinSpan.Text = "0.01";
            this.textBoxPowerMinSpan.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxPowerMinSpan.TextChanged += new System.EventHandler( this.StartRun );
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point( 38, 68 );
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size( 76, 13 );
            this.label10.TabIndex = 6;
            this.label10.Text = "Minimum Span";
            // 
            // textBoxPowerMinPoints
            // 
            this.textBoxPowerMinPoints.Location = new System.Drawing.Point( 116, 42 );
            this.textBoxPowerMinPoints.Name = "textBoxPowerMinPoints";
            this.textBoxPowerMinPoints.Size = new System.Drawing.Size( 51, 20 );
            this.textBoxPowerMinPoints.TabIndex = 3;
            this.textBoxPowerMinPoints.Text = "4";
            this.textBoxPowerMinPoints.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxPowerMinPoints.TextChanged += new System.EventHandler( this.StartRun );
            // 
            // textBoxPowerRange
            // 
            this.textBoxPowerRange.Location = new System.Drawing.Point( 116, 16 );
            this.textBoxPowerRange.Name = "textBoxPowerRange";
            this.textBoxPowerRange.Size = new System.Drawing.Size( 51, 20 );
            this.textBoxPowerRange.TabIndex = 7;
            this.textBoxPowerRange.Text = "0.05";
            this.textBoxPowerRange.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxPowerRange.TextChanged += new System.EventHandler( this.StartRun );
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point( 55, 42 );
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size( 59, 13 );
            this.label12.TabIndex = 2;
            this.label12.Text = "Min. Points";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point( 72, 19 );
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size( 42, 13 );
            this.label13.TabIndex = 1;
            this.label13.Text = "Range ";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add( this.textBoxIscMinSpan );
            this.groupBox2.Controls.Add( this.label6 );
            this.groupBox2.Controls.Add( this.textBoxIscSmallestValueMax );
            this.groupBox2.Controls.Add( this.label7 );
            this.groupBox2.Controls.Add( this.textBoxIscMinPoints );
            this.groupBox2.Controls.Add( this.textBoxIscRange );
            this.groupBox2.Controls.Add( this.label8 );
            this.groupBox2.Controls.Add( this.label9 );
            this.groupBox2.Location = new System.Drawing.Point( 3, 142 );
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size( 269, 119 );
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Isc";
            // 
            // textBoxIscMinSpan
            // 
            this.textBoxIscMinSpan.Location = new System.Drawing.Point( 117, 94 );
            this.textBoxIscMinSpan.Name = "textBoxIscMinSpan";
            this.textBoxIscMinSpan.Size = new System.Drawing.Size( 51, 20 );
            this.textBoxIscMinSpan.TabIndex = 7;
            this.textBoxIscMinSpan.Text = "0.01";
            this.textBoxIscMinSpan.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxIscMinSpan.TextChanged += new System.EventHandler( this.StartRun );
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point( 39, 94 );
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size( 76, 13 );
            this.label6.TabIndex = 6;
            this.label6.Text = "Minimum Span";
            // 
            // textBoxIscSmallestValueMax
            // 
            this.textBoxIscSmallestValueMax.Location = new System.Drawing.Point( 117, 68 );
            this.textBoxIscSmallestValueMax.Name = "textBoxIscSmallestValueMax";
            this.textBoxIscSmallestValueMax.Size = new System.Drawing.Size( 51, 20 );
            this.textBoxIscSmallestValueMax.TabIndex = 5;
            this.textBoxIscSmallestValueMax.Text = "0.10";
            this.textBoxIscSmallestValueMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxIscSmallestValueMax.TextChanged += new System.EventHandler( this.StartRun );
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point( 16, 68 );
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size( 99, 13 );
            this.label7.TabIndex = 4;
            this.label7.Text = "Smallest Value Max";
            // 
            // textBoxIscMinPoints
            // 
            this.textBoxIscMinPoints.Location = new System.Drawing.Point( 116, 42 );
            this.textBoxIscMinPoints.Name = "textBoxIscMinPoints";
            this.textBoxIscMinPoints.Size = new System.Drawing.Size( 51, 20 );
            this.textBoxIscMinPoints.TabIndex = 3;
            this.textBoxIscMinPoints.Text = "3";
            this.textBoxIscMinPoints.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxIscMinPoints.TextChanged += new System.EventHandler( this.StartRun );
            // 
            // textBoxIscRange
            // 
            this.textBoxIscRange.Location = new System.Drawing.Point( 116, 16 );
            this.textBoxIscRange.Name = "textBoxIscRange";
            this.textBoxIscRange.Size = new System.Drawing.Size( 51, 20 );
            this.textBoxIscRange.TabIndex = 4;
            this.textBoxIscRange.Text = "0.15";
            this.textBoxIscRange.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxIscRange.TextChanged += new System.EventHandler( this.StartRun );
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point( 55, 42 );
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size( 59, 13 );
            this.label8.TabIndex = 2;
            this.label8.Text = "Min. Points";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point( 72, 19 );
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size( 42, 13 );
            this.label9.TabIndex = 1;
            this.label9.Text = "Range ";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add( this.textBoxVocMinSpan );
            this.groupBox1.Controls.Add( this.label5 );
            this.groupBox1.Controls.Add( this.textBoxVocSmallestValueMax );
            this.groupBox1.Controls.Add( this.label4 );
            this.groupBox1.Controls.Add( this.textBoxVocMinPoints );
            this.groupBox1.Controls.Add( this.label2 );
            this.groupBox1.Controls.Add( this.textBoxVocRange );
            this.groupBox1.Controls.Add( this.labelVocRange );
            this.groupBox1.Location = new System.Drawing.Point( 4, 3 );
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size( 269, 133 );
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Voc";
            // 
            // textBoxVocMinSpan
            // 
            this.textBoxVocMinSpan.Location = new System.Drawing.Point( 115, 97 );
            this.textBoxVocMinSpan.Name = "textBoxVocMinSpan";
            this.textBoxVocMinSpan.Size = new System.Drawing.Size( 51, 20 );
            this.textBoxVocMinSpan.TabIndex = 7;
            this.textBoxVocMinSpan.Text = "0.01";
            this.textBoxVocMinSpan.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxVocMinSpan.TextChanged += new System.EventHandler( this.StartRun );
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point( 37, 97 );
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size( 76, 13 );
            this.label5.TabIndex = 6;
            this.label5.Text = "Minimum Span";
            // 
            // textBoxVocSmallestValueMax
            // 
            this.textBoxVocSmallestValueMax.Location = new System.Drawing.Point( 115, 71 );
            this.textBoxVocSmallestValueMax.Name = "textBoxVocSmallestValueMax";
            this.textBoxVocSmallestValueMax.Size = new System.Drawing.Size( 51, 20 );
            this.textBoxVocSmallestValueMax.TabIndex = 5;
            this.textBoxVocSmallestValueMax.Text = "0.10";
            this.textBoxVocSmallestValueMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxVocSmallestValueMax.TextChanged += new System.EventHandler( this.StartRun );
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point( 14, 71 );
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size( 99, 13 );
            this.label4.TabIndex = 4;
            this.label4.Text = "Smallest Value Max";
            // 
            // textBoxVocMinPoints
            // 
            this.textBoxVocMinPoints.Location = new System.Drawing.Point( 116, 45 );
            this.textBoxVocMinPoints.Name = "textBoxVocMinPoints";
            this.textBoxVocMinPoints.Size = new System.Drawing.Size( 51, 20 );
            this.textBoxVocMinPoints.TabIndex = 3;
            this.textBoxVocMinPoints.Text = "3";
            this.textBoxVocMinPoints.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxVocMinPoints.TextChanged += new System.EventHandler( this.StartRun );
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point( 55, 45 );
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size( 59, 13 );
            this.label2.TabIndex = 2;
            this.label2.Text = "Min. Points";
            this.label2.Click += new System.EventHandler( this.label2_Click );
            // 
            // textBoxVocRange
            // 
            this.textBoxVocRange.Location = new System.Drawing.Point( 116, 19 );
            this.textBoxVocRange.Name = "textBoxVocRange";
            this.textBoxVocRange.Size = new System.Drawing.Size( 51, 20 );
            this.textBoxVocRange.TabIndex = 0;
            this.textBoxVocRange.Text = "0.45";
            this.textBoxVocRange.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxVocRange.TextChanged += new System.EventHandler( this.StartRun );
            // 
            // labelVocRange
            // 
            this.labelVocRange.AutoSize = true;
            this.labelVocRange.Location = new System.Drawing.Point( 72, 19 );
            this.labelVocRange.Name = "labelVocRange";
            this.labelVocRange.Size = new System.Drawing.Size( 42, 13 );
            this.labelVocRange.TabIndex = 1;
            this.labelVocRange.Text = "Range ";
            this.labelVocRange.Click += new System.EventHandler( this.labelVocRange_Click );
            // 
            // richTextBoxMessages
            // 
            this.richTextBoxMessages.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.richTextBoxMessages.Location = new System.Drawing.Point( 0, 369 );
            this.richTextBoxMessages.Name = "richTextBoxMessages";
            this.richTextBoxMessages.Size = new System.Drawing.Size( 294, 344 );
            this.richTextBoxMessages.TabIndex = 2;
            this.richTextBoxMessages.Text = "";
            // 
            // zedGraphControl1
            // 
            this.zedGraphControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zedGraphControl1.Location = new System.Drawing.Point( 0, 0 );
            this.zedGraphControl1.Name = "zedGraphControl1";
            this.zedGraphControl1.ScrollGrace = 0;
            this.zedGraphControl1.ScrollMaxX = 0;
            this.zedGraphControl1.ScrollMaxY = 0;
            this.zedGraphControl1.ScrollMaxY2 = 0;
            this.zedGraphControl1.ScrollMinX = 0;
            this.zedGraphControl1.ScrollMinY = 0;
            this.zedGraphControl1.ScrollMinY2 = 0;
            this.zedGraphControl1.Size = new System.Drawing.Size( 589, 713 );
            this.zedGraphControl1.TabIndex = 0;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.torvizoToolStripMenuItem} );
            this.menuStrip1.Location = new System.Drawing.Point( 0, 0 );
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size( 1093, 24 );
            this.menuStrip1.TabIndex = 2;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.openCurvesFileToolStripMenuItem,
            this.saveCurvesFileToolStripMenuItem} );
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size( 37, 20 );
            this.fileToolStripMenuItem.Text = "File";
            // 
            // openCurvesFileToolStripMenuItem
            // 
            this.openCurvesFileToolStripMenuItem.Name = "openCurvesFileToolStripMenuItem";
            this.openCurvesFileToolStripMenuItem.Size = new System.Drawing.Size( 163, 22 );
            this.openCurvesFileToolStripMenuItem.Text = "Open Curves File";
            this.openCurvesFileToolStripMenuItem.Click += new System.EventHandler( this.openCurvesFileToolStripMenuItem_Click );
            // 
            // saveCurvesFileToolStripMenuItem
            // 
            this.saveCurvesFileToolStripMenuItem.Name = "saveCurvesFileToolStripMenuItem";
            this.saveCurvesFileToolStripMenuItem.Size = new System.Drawing.Size( 163, 22 );
            this.saveCurvesFileToolStripMenuItem.Text = "Save Curves File";
            this.saveCurvesFileToolStripMenuItem.Click += new System.EventHandler( this.saveCurvesFileToolStripMenuItem_Click );
            // 
            // torvizoToolStripMenuItem
            // 
            this.torvizoToolStripMenuItem.DropDownItems.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.getIVCurvesToolStripMenuItem} );
            this.torvizoToolStripMenuItem.Name = "torvizoToolStripMenuItem";
            this.torvizoToolStripMenuItem.Size = new System.Drawing.Size( 70, 20 );
            this.torvizoToolStripMenuItem.Text = "Torvizo";
            // 
            // getIVCurvesToolStripMenuItem
            // 
            this.getIVCurvesToolStripMenuItem.Name = "getIVCurvesToolStripMenuItem";
            this.getIVCurvesToolStripMenuItem.Size = new System.Drawing.Size( 144, 22 );
            this.getIVCurvesToolStripMenuItem.Text = "Get IV Curves";
            this.getIVCurvesToolStripMenuItem.Click += new System.EventHandler( this.getIVCurvesToolStripMenuItem_Click );
            // 
            // FittingTestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 1093, 769 );
            this.Controls.Add( this.splitContainer1 );
            this.Controls.Add( this.menuStrip1 );
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "FittingTestForm";
            this.Text = "IV Curve Fitting";
            this.splitContainer1.Panel1.ResumeLayout( false );
            this.splitContainer1.Panel2.ResumeLayout( false );
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout( false );
            this.contextMenuStripIvCurves.ResumeLayout( false );
            this.tabControl1.ResumeLayout( false );
            this.tabPageData.ResumeLayout( false );
            this.splitContainer2.Panel1.ResumeLayout( false );
            this.splitContainer2.Panel2.ResumeLayout( false );
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout( false );
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewIvPoints)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewIvCurveParameters)).EndInit();
            this.tabPageFitting.ResumeLayout( false );
            this.splitContainer3.Panel1.ResumeLayout( false );
            this.splitContainer3.Panel2.ResumeLayout( false );
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
            this.splitContainer3.ResumeLayout( false );
            this.groupBox3.ResumeLayout( false );
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout( false );
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout( false );
            this.groupBox1.PerformLayout();
            this.menuStrip1.ResumeLayout( false );
            this.menuStrip1.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openCurvesFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveCurvesFileToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripIvCurves;
        private System.Windows.Forms.ToolStripMenuItem newCurveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteCurveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editCurveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteCurveInCCodeToClipboarMenuItem;
        private System.Windows.Forms.ListBox listBoxCurve;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageData;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.DataGridView dataGridViewIvPoints;
        private System.Windows.Forms.DataGridView dataGridViewIvCurveParameters;
        private System.Windows.Forms.TabPage tabPageFitting;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox textBoxPowerMinSpan;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox textBoxPowerMinPoints;
        private System.Windows.Forms.TextBox textBoxPowerRange;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox textBoxIscMinSpan;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textBoxIscSmallestValueMax;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox textBoxIscMinPoints;
        private System.Windows.Forms.TextBox textBoxIscRange;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox textBoxVocMinSpan;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBoxVocSmallestValueMax;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxVocMinPoints;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxVocRange;
        private System.Windows.Forms.Label labelVocRange;
        private System.Windows.Forms.RichTextBox richTextBoxMessages;
        private ZedGraph.ZedGraphControl zedGraphControl1;
        private System.Windows.Forms.ToolStripMenuItem torvizoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem getIVCurvesToolStripMenuItem;
    }
}
