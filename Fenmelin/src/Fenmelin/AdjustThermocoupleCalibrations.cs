/*
 * Shows each thermocouple calibration slot held by the chamber's PLC, along with the thermocouple
 * mapped to that slot and its last temperature. The user edits the three terms and writes every
 * row back. Reading waits for Load, so the grid already has its columns when it fills. Download
 * parses every row before anything is sent, and after a successful write it reads the PLC again.
 * PLC errors are wrapped in FenmelinException, the cursor is reset and a message is shown.
 */
using System;
using System.Windows.Forms;
using Fenmelin.PLC;

namespace Fenmelin
{
    /// <summary>
    /// Edits the scale, offset and quadratic term the PLC applies to each thermocouple (file F30),
    /// next to the temperature it last reported.
    /// </summary>
    public class AdjustThermocoupleCalibrations : Form
    {
        private Chamber chamber;
        private DataGridView grid;
        private Button buttonDownload;
        private Button buttonClose;

        public AdjustThermocoupleCalibrations(Chamber chamber)
        {
            this.chamber = chamber;
            InitializeComponent();
            Text += " - " + chamber.Name;
            Load += (sender, e) => readCalibrations();
        }

        private void InitializeComponent()
        {
            this.grid = new System.Windows.Forms.DataGridView();
            this.buttonDownload = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.Location = new System.Drawing.Point(12, 12);
            this.grid.Name = "grid";
            this.grid.RowHeadersVisible = false;
            this.grid.Size = new System.Drawing.Size(503, 250);
            this.grid.TabIndex = 0;
            this.grid.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "Thermocouple", Width = 160, ReadOnly = true });
            this.grid.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "Reading", Width = 80, ReadOnly = true });
            this.grid.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "Scale", Width = 80 });
            this.grid.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "Offset", Width = 80 });
            this.grid.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "Quadratic", Width = 80 });
            // 
            // buttonDownload
            // 
            this.buttonDownload.Location = new System.Drawing.Point(279, 272);
            this.buttonDownload.Name = "buttonDownload";
            this.buttonDownload.Size = new System.Drawing.Size(115, 45);
            this.buttonDownload.TabIndex = 1;
            this.buttonDownload.Text = "Download to PLC";
            this.buttonDownload.UseVisualStyleBackColor = true;
            this.buttonDownload.Click += new System.EventHandler(this.buttonDownload_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(400, 272);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(115, 45);
            this.buttonClose.TabIndex = 2;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // AdjustThermocoupleCalibrations
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(527, 329);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.buttonDownload);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdjustThermocoupleCalibrations";
            this.Text = "Thermocouple Calibration";
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// One row per calibration slot, named after the thermocouple whose PLC index it is.
        /// </summary>
        private void readCalibrations()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                ThermocoupleCalibrations cals = chamber.GetThermocoupleCalibrations();
                grid.Rows.Clear();
                // The number of scale terms sets the row count, and offsetTerms and quadraticTerms
                // are read with the same index, so all three arrays need that length. Each row
                // starts with a placeholder name and a blank reading until the loop below fills
                // them in.
                for (int i = 0; i < cals.scaleTerms.Length; i++)
                {
                    grid.Rows.Add(string.Format("TC index {0}", i), "", cals.scaleTerms[i].ToString(), cals.offsetTerms[i].ToString(), cals.quadraticTerms[i].ToString());
                }
                foreach (SolreNix.Thermocouple tc in chamber.GetAbPlc().Thermocouples.Values)
                {
                    // A thermocouple whose PLC index has no calibration slot is skipped. Slots
                    // with no thermocouple keep the placeholder name and a blank reading.
                    if (tc.plcIndex < grid.Rows.Count)
                    {
                        grid.Rows[tc.plcIndex].Cells[0].Value = tc.Name;
                        grid.Rows[tc.plcIndex].Cells[1].Value = tc.Temperature.ToString("0.0");
                    }
                }
                Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
                Cursor = Cursors.Default;
                MessageBox.Show("Error Communicating with PLC, check RSLinx");
            }
        }

        private void buttonDownload_Click(object sender, EventArgs e)
        {
            // Commits any cell still being edited, so its typed text is in Value before parsing.
            grid.EndEdit();
            ThermocoupleCalibrations cals = new ThermocoupleCalibrations();
            // The array lengths follow the grid's row count, which readCalibrations took from the
            // PLC's scale terms.
            cals.scaleTerms = new float[grid.Rows.Count];
            cals.offsetTerms = new float[grid.Rows.Count];
            cals.quadraticTerms = new float[grid.Rows.Count];
            for (int i = 0; i < grid.Rows.Count; i++)
            {
                DataGridViewCellCollection cells = grid.Rows[i].Cells;
                // Convert.ToString turns an empty cell into an empty string, which fails to parse.
                // The first bad row, shown 1-based, stops the download before anything reaches the
                // PLC. TryParse uses the current culture's number format.
                if (!float.TryParse(Convert.ToString(cells[2].Value), out cals.scaleTerms[i])
                    || !float.TryParse(Convert.ToString(cells[3].Value), out cals.offsetTerms[i])
                    || !float.TryParse(Convert.ToString(cells[4].Value), out cals.quadraticTerms[i]))
                {
                    MessageBox.Show("Each calibration term must be a number (row " + (i + 1) + ").");
                    return;
                }
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                chamber.SetThermocoupleCalibrationsOnPlc(cals);
                Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
                Cursor = Cursors.Default;
                MessageBox.Show("Error Communicating with PLC, check RSLinx");
                return;
            }
            // Reached only after a successful write. Rereading shows the values the PLC now holds.
            readCalibrations();
        }
    }
}
