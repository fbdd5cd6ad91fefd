/*
 * Base window for ballast views. It builds a rows-by-columns grid sized from the chamber, sorts
 * the PLC's ballasts by memory offset and puts each ballast's name in the tooltip of its cell.
 * Derived forms fill cell values through Cell and add buttons to the bottom panel with AddButton.
 * The constructor reads rows and columns before InitializeComponent, which needs both to build the
 * grid and size the window. ShowPlcError gives derived forms shared error handling, and
 * writeBallastAddresses writes the PLC address list as XML.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Fenmelin.Hardware;

namespace Fenmelin
{
    /// <summary>
    /// A window that shows one cell per ballast, laid out as the chamber's lamp grid: ballast i sits
    /// in row i / columns, column i % columns, as the PLC counts them. The ballast address, light
    /// profile and ballast monitor windows build on it.
    /// </summary>
    public class BallastGridForm : Form
    {
        protected Chamber chamber;
        protected int rows;
        protected int columns;
        protected List<Ballast> ballasts;
        protected DataGridView grid;
        protected FlowLayoutPanel buttonPanel;

        protected BallastGridForm(Chamber chamber, string title, int cellWidth, int cellHeight)
        {
            this.chamber = chamber;
            rows = chamber.GetNumberOfBallastRows();
            columns = chamber.GetNumberOfBallastColumns();
            ballasts = chamber.GetAbPlc().Ballasts.Values.OrderBy(b => b.PlcMemoryOffset).ToList();
            InitializeComponent(cellWidth, cellHeight);
            Text = title + " - " + chamber.Name;
        }

        private void InitializeComponent(int cellWidth, int cellHeight)
        {
            this.grid = new System.Windows.Forms.DataGridView();
            this.buttonPanel = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.Name = "grid";
            this.grid.RowHeadersWidth = 60;
            this.grid.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            for (int c = 1; c <= columns; c++)
            {
                this.grid.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = c.ToString(), Width = cellWidth, SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable });
            }
            for (int r = 1; r <= rows; r++)
            {
                int index = this.grid.Rows.Add();
                this.grid.Rows[index].HeaderCell.Value = r.ToString();
                this.grid.Rows[index].Height = cellHeight;
            }
            foreach (Ballast b in ballasts)
            {
                if (b.PlcMemoryOffset < rows * columns)
                {
                    Cell(b.PlcMemoryOffset).ToolTipText = b.Name;
                }
            }
            // 
            // buttonPanel
            // 
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonPanel.Height = 51;
            this.buttonPanel.Name = "buttonPanel";
            // 
            // BallastGridForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(this.grid.RowHeadersWidth + columns * cellWidth + 3, this.grid.ColumnHeadersHeight + rows * cellHeight + 3 + this.buttonPanel.Height);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.buttonPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BallastGridForm";
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Maps a ballast index to its cell in row-major order. With 8 columns, index 19 falls in
        /// zero-based row 2, column 3, which the headers show as row 3, column 4. An index of
        /// rows*columns or more throws, which is why InitializeComponent checks the offset first.
        /// </summary>
        protected DataGridViewCell Cell(int ballastIndex)
        {
            return grid.Rows[ballastIndex / columns].Cells[ballastIndex % columns];
        }

        protected Button AddButton(string text, EventHandler click)
        {
            // Buttons flow left to right in the order they are added.
            Button button = new Button { Text = text, Size = new Size(115, 45), UseVisualStyleBackColor = true };
            button.Click += click;
            buttonPanel.Controls.Add(button);
            return button;
        }

        protected void ShowPlcError(Exception ex)
        {
            new FenmelinException(ex);
            Cursor = Cursors.Default;
            MessageBox.Show("Error Communicating with PLC, check RSLinx");
        }

        /// <summary>
        /// Writes the Ballasts section of the machine parameter file, one Ballast element per PLC
        /// address word, as MachineParameterSerializer reads it back.
        /// </summary>
        public static void writeBallastAddresses(XmlWriter writer, Chamber chamber)
        {
            short[] addresses = chamber.GetBallastAddressesFromPlc();
            // A null result counts as a failed read, and nothing is written to the XML.
            if (addresses == null)
            {
                throw new Exception("Error reading ballast addresses from plc.");
            }
            writer.WriteStartElement("Ballasts");
            for (int i = 0; i < addresses.Length; i++)
            {
                writer.WriteStartElement("Ballast");
                writer.WriteAttributeString("offset", i.ToString());
                writer.WriteAttributeString("address", addresses[i].ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
