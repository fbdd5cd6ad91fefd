/*
 * A form that moves output-channel calibration tables between the connected system, CSV files, the
 * clipboard and an editable grid, using the grid as the shared working copy. Each calibration is a
 * map from MeasurementSite to a sorted raw-to-scaled map per channel, and it is flattened into
 * grid rows of Channel, Scale, Raw and Scaled. Reading from the system or from a file fills the
 * grid, and writing to the system walks the grid rows. Saving to a file reads from the system
 * directly, not from the grid. Loading from or saving to the system switches the system's active
 * channel as a side effect.
 */
using System.IO;
using System.Windows.Forms;
using Fenmelin;
using Fenmelin.SolreNix_System;
using static Fenmelin.OutputChannel;
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;

namespace SolreNix
{
    public partial class CalibrationViewer : Form
    {
        /// <summary>
        /// Column positions in the grid, in the order the constructors add the columns.
        /// readCalfromFileVButton_Click also uses them as field positions within a CSV line.
        /// </summary>
        enum COLUMNS
        {
            CHANNEL = 0,
            SCALE = 1,
            RAW = 2,
            SCALED = 3
        };

        /// <summary>
        /// Null when the form is built with the parameterless constructor; loadCalibrationData does
        /// nothing in that case.
        /// </summary>
        private Fenmelin.SolreNix_System.SolreNix ivsystem;

        /// <summary>
        /// Builds the selector with "ALL" at index 0 and channel n at index n, so SelectedIndex
        /// equals the channel number, which button1_Click relies on; this constructor lists a
        /// single channel.
        /// </summary>
        public CalibrationViewer()
        {
            InitializeComponent();

            ivsystem = null;

            outputChannelSelector.Items.Clear();
            outputChannelSelector.Items.Add("ALL");
            for (int index = 0; index < 1; index++)     /* 1 out of default constructor */
            {
                outputChannelSelector.Items.Add(index + 1);
            }
            outputChannelSelector.SelectedIndex = 0;

            // Columns must be added in COLUMNS order, since every later access indexes them
            // through that enum.
            calibrationData.Columns.Add("Channel", "Channel");
            calibrationData.Columns.Add("Scale", "Scale");
            calibrationData.Columns.Add("Raw", "Raw (0-5V)");
            calibrationData.Columns.Add("Scaled", "Scaled");
            calibrationData.Columns[(int)COLUMNS.CHANNEL].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            calibrationData.Columns[(int)COLUMNS.SCALE].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            calibrationData.Columns[(int)COLUMNS.RAW].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            calibrationData.Columns[(int)COLUMNS.SCALED].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            calibrationData.RowHeadersVisible = false;
        }
        public CalibrationViewer(Fenmelin.SolreNix_System.SolreNix iv)
        {
            InitializeComponent();

            ivsystem = iv;

            outputChannelSelector.Items.Clear();
            outputChannelSelector.Items.Add("ALL");
            // One selector entry per output channel the system reports, numbered from 1.
            for (int index = 0; index < iv.NumberOfOutputChannels(); index++)
            {
                outputChannelSelector.Items.Add(index + 1);
            }
            outputChannelSelector.SelectedIndex = 0;

            calibrationData.Columns.Add("Channel", "Channel");
            calibrationData.Columns.Add("Scale", "Scale");
            calibrationData.Columns.Add("Raw", "Raw (0-5V)");
            calibrationData.Columns.Add("Scaled", "Scaled");
            calibrationData.Columns[(int)COLUMNS.CHANNEL].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            calibrationData.Columns[(int)COLUMNS.SCALE].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            calibrationData.Columns[(int)COLUMNS.RAW].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            calibrationData.Columns[(int)COLUMNS.SCALED].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            calibrationData.RowHeadersVisible = false;
        }

        /// <summary>
        /// Clears the grid, then for channels 1 to N makes each channel active and adds one row per
        /// site and raw point. Raw values within a site come out in ascending order because the
        /// inner map is a SortedDictionary. The last channel is left active.
        /// </summary>
        public void loadCalibrationData()
        {
            calibrationData.Rows.Clear();

            if (ivsystem != null)
            {
                for (int i = 1; i <= ivsystem.NumberOfOutputChannels(); i++)
                {
                    ivsystem.ChangeChannel(i);
                    Dictionary<MeasurementSite, SortedDictionary<double, double>> calibration = ivsystem.ActiveChannel.getCalibration();

                    foreach (MeasurementSite site in calibration.Keys)
                    {
                        foreach (double raw in calibration[site].Keys)
                        {
                            calibrationData.Rows.Add();
                            // The grid keeps its new-row placeholder last, so the row just added
                            // sits at RowCount - 2; after the first Add, RowCount is 2 and the row
                            // is 0.
                            int row = (calibrationData.RowCount >= 2) ? (calibrationData.RowCount - 2) : 0;

                            calibrationData.Rows[row].Cells[(int)COLUMNS.CHANNEL].Value = i.ToString();
                            calibrationData.Rows[row].Cells[(int)COLUMNS.SCALE].Value = site.ToString();
                            calibrationData.Rows[row].Cells[(int)COLUMNS.RAW].Value = displayValue(raw);
                            calibrationData.Rows[row].Cells[(int)COLUMNS.SCALED].Value = displayValue(calibration[site][raw]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Values with magnitude above 1 use up to four decimals, for example 2.5 gives "2.5".
        /// Others, including exactly 1 and -1, use scientific notation with three decimals, for
        /// example 0.00123 gives "1.230E-003".
        /// </summary>
        private string displayValue(double d)
        {
            return ((d > 1) || (d < (-1))) ? string.Format("{0:0.####}", d) : string.Format("{0:E3}", d);
        }
        private void exitButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Shows every row when "ALL" (index 0) is selected, otherwise only rows whose Channel
        /// equals the selected index. Rows with an empty Channel cell, such as the placeholder, are
        /// left as they are. A bad Channel value is reported and the loop moves on to the next row.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            for (int row = 0; row < calibrationData.Rows.Count; row++)
            {
                try
                {
                    if ((calibrationData[(int)COLUMNS.CHANNEL, row].Value != null)
                        && (calibrationData[(int)COLUMNS.CHANNEL, row].Value.ToString() != string.Empty))
                    {
                        // The grid refuses to hide the row holding the current cell, so the
                        // selection is dropped before changing Visible.
                        calibrationData.CurrentCell = null;

                        if ((outputChannelSelector.SelectedIndex == 0)
                            || (Convert.ToInt32(calibrationData[(int)COLUMNS.CHANNEL, row].Value) == outputChannelSelector.SelectedIndex))
                        {
                            calibrationData.Rows[row].Visible = true;
                        }
                        else
                        {
                            calibrationData.Rows[row].Visible = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    FenmelinException ae = new FenmelinException(ex);
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void CalibrationViewer_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Writes a leading blank line, then for each channel a "### Channel n Calibration" line,
        /// one "channel,site,raw,scaled" line per point and a blank line.
        /// readCalfromFileVButton_Click skips lines starting with "#" and blank lines, so it reads
        /// this layout back. If writing fails, the message is shown and the writer is closed.
        /// </summary>
        private void saveCalButton_Click(object sender, EventArgs e)
        {
            StreamWriter logFile = null;

            SaveFileDialog dlg = new SaveFileDialog();
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            dlg.DefaultExt = "csv";
            dlg.Filter = "Calibration files (*.csv)|*.csv|All files (*.*)|*.*";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                logFile = new StreamWriter(dlg.OpenFile());
                if (logFile != null)
                {
                    try
                    {
                        logFile.WriteLine();
                        for (int i = 0; i < ivsystem.NumberOfOutputChannels(); i++)
                        {
                            logFile.WriteLine(string.Format("### Channel {0} Calibration ", i + 1));
                            // The calibration comes from the active channel, so each channel must
                            // be made active before it is read.
                            ivsystem.ChangeChannel(i + 1);
                            Dictionary<MeasurementSite, SortedDictionary<double, double>> calibration = ivsystem.ActiveChannel.getCalibration();

                            foreach (MeasurementSite site in calibration.Keys)
                            {
                                foreach (double raw in calibration[site].Keys)
                                {
                                    logFile.WriteLine(string.Format("{0},{1},{2},{3}",
                                        i + 1, site.ToString(), displayValue(raw), displayValue(calibration[site][raw])));
                                }
                            }
                            logFile.WriteLine();
                        }
                        logFile.Close();
                    }
                    catch (Exception ex)
                    {
                        FenmelinException ae = new FenmelinException(ex);
                        MessageBox.Show(ex.Message);
                        if (logFile != null)
                        {
                            logFile.Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Character 22 is what Ctrl+V produces in KeyPress. A paste replaces the whole grid with
        /// clipboard text split into rows on CRLF and into cells on tab, which is the layout
        /// spreadsheets copy. Empty fields leave their cell blank. Text ending in CRLF yields a
        /// trailing empty row. A field beyond the fourth column, or one that fails validation, is
        /// reported and skipped, and the rest of the paste continues.
        /// </summary>
        private void calibrationData_KeyPress(object sender, KeyPressEventArgs e)
        {
            /* Pressing Ctrl+V? */
            if (e.KeyChar == 22)
            {
                calibrationData.Rows.Clear();

                string s = Clipboard.GetText();
                StringSplitOptions splitoptions = StringSplitOptions.None;
                string[] sRows = s.Split(new string[] { "\r\n" }, splitoptions);
                // Adds all rows up front so every rowIndex used below already exists in the grid.
                calibrationData.Rows.Add(sRows.Count());

                int rowIndex = 0;
                foreach (string sRow in sRows)
                {
                    /* Split string to Columns by finding tab character */
                    string[] sCols = sRow.Split(new string[] { "\t" }, splitoptions);

                    int colIndex = 0;
                    foreach (string sCol in sCols)
                    {
                        if (sCol.Length > 0)
                        {
                            DataGridCell c = new DataGridCell();
                            c.RowNumber = rowIndex;
                            c.ColumnNumber = colIndex;

                            try
                            {
                                validateColumnValue(colIndex, sCol);

                                calibrationData[colIndex, rowIndex].Value = sCol;
                            }
                            catch (Exception ex)
                            {
                                FenmelinException ae = new FenmelinException(ex);
                                MessageBox.Show(ex.Message);
                            }
                        }
                        colIndex = ++colIndex;
                    }
                    rowIndex = ++rowIndex;
                }
            }
        }

        /// <summary>
        /// Only the Scale column is checked, and only for a leading "I" or "V"; the other columns
        /// accept any text here.
        /// </summary>
        private void validateColumnValue(int column, string value)
        {
            if (column == (int)COLUMNS.SCALE)   /* SCALE Column */
            {
                if (!value.StartsWith("I") && !value.StartsWith("V"))
                {
                    throw new Exception("Invalid data in Scale column");
                }
            }
        }

        /// <summary>
        /// Replaces the grid with the rows of a chosen file. Lines starting with "#" and lines
        /// equal to ",,," are skipped. Only lines with exactly four comma-separated fields become
        /// rows, so blank lines drop out. The site name is parsed case-sensitively and stored in
        /// its enum spelling. An unknown site stops reading at that line but keeps the rows already
        /// added.
        /// </summary>
        private void readCalfromFileVButton_Click(object sender, EventArgs e)
        {
            StreamReader logFile = null;

            OpenFileDialog dlg = new OpenFileDialog();
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    logFile = new StreamReader(dlg.OpenFile());
                    if (logFile != null)
                    {
                        try
                        {
                            calibrationData.Rows.Clear();

                            int row = 0;
                            string sLine;

                            while ((sLine = logFile.ReadLine()) != null)
                            {
                                // skip comment and empty lines
                                if (!sLine.StartsWith("#") && sLine != ",,,")
                                {
                                    string[] components = sLine.Split(new char[] { ',' });

                                    if (components.Length == 4)
                                    {
                                        calibrationData.Rows.Add();
                                        calibrationData[(int)COLUMNS.CHANNEL, row].Value = components[(int)COLUMNS.CHANNEL];
                                        calibrationData[(int)COLUMNS.SCALE, row].Value = ((MeasurementSite)Enum.Parse(typeof(MeasurementSite), components[(int)COLUMNS.SCALE])).ToString();
                                        calibrationData[(int)COLUMNS.RAW, row].Value = components[(int)COLUMNS.RAW];
                                        calibrationData[(int)COLUMNS.SCALED, row].Value = components[(int)COLUMNS.SCALED];

                                        row = ++row;
                                    }
                                }
                            }
                            logFile.Close();
                        }
                        catch (Exception ex)
                        {
                            FenmelinException ae = new FenmelinException(ex);
                            MessageBox.Show(ex.Message);
                            if (logFile != null)
                            {
                                logFile.Close();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    FenmelinException ae = new FenmelinException(ex);
                    MessageBox.Show(ex.Message);
                }

                // The cells hold strings, so this sort is textual: channel "10" sorts before "2".
                calibrationData.Sort(calibrationData.Columns[(int)COLUMNS.CHANNEL], ListSortDirection.Ascending);
            }
        }

        /// <summary>
        /// Asks for confirmation, then writes every grid row to the system with the buttons
        /// disabled. Sorting by channel first keeps each channel's rows together, so the active
        /// channel changes once per channel. The "done" map makes each scale be cleared only on its
        /// first row within a channel, so later rows add to it rather than wiping it. Rows
        /// (1,V),(1,V),(1,I),(2,V) give: select 1, clear V, save, save, clear I, save, select 2,
        /// clear V, save. Afterwards the system's calibration is re-read.
        /// </summary>
        private void saveCaltoIVButton_Click(object sender, EventArgs e)
        {
            setUI(false);

            if (MessageBox.Show("This will erase the current calibration on the Output Channel\r\n                are you sure you would like to continue?", 
                @"Update Calibration", 
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
            {
                MessageBox.Show("Calibration Update canceled");
                setUI(true);
                return;
            }

            // Keys are the exact enum names, so a Scale cell must match a name's case exactly here
            // even though the parse below ignores case. A mismatch throws and is handled as a row
            // error.
            Dictionary<string, bool> done = new Dictionary<string,bool>();
            foreach (string s in Enum.GetNames(typeof(MeasurementSite)))
            {
                done.Add(s, false);
            }
            // The row count includes the placeholder row, which the loop skips but still counts
            // toward progress.
            progressBarWrite.Maximum = calibrationData.Rows.Count;
            progressBarWrite.Minimum = 0;
            progressBarWrite.Value = 0;
            
            int oldChannel = -1;

            calibrationData.Sort(calibrationData.Columns[(int)COLUMNS.CHANNEL], ListSortDirection.Ascending);
            for (int row = 0; row < calibrationData.Rows.Count; row++)
            {
                try
                {
                    // Rows with an empty Channel cell, such as the placeholder or blank pasted
                    // rows, are skipped.
                    if ((calibrationData[(int)COLUMNS.CHANNEL, row].Value != null)
                        && (calibrationData[(int)COLUMNS.CHANNEL, row].Value.ToString() != string.Empty))
                    {
                        if (oldChannel != Convert.ToInt32(calibrationData[(int)COLUMNS.CHANNEL, row].Value))
                        {
                            oldChannel = Convert.ToInt32(calibrationData[(int)COLUMNS.CHANNEL, row].Value);
                            ivsystem.ChangeChannel(oldChannel);
                            ivsystem.SelectChannel((byte)oldChannel);

                            // A new channel starts with every scale marked not yet cleared.
                            done = new Dictionary<string, bool>();
                            foreach (string s in Enum.GetNames(typeof(MeasurementSite)))
                            {
                                done.Add(s, false);
                            }
                        }
                        if (done[calibrationData[(int)COLUMNS.SCALE, row].Value.ToString()] == false)
                        {
                            // first time in, clear all the scale entries
                            done[calibrationData[(int)COLUMNS.SCALE, row].Value.ToString()] = true;
                            ivsystem.ClearCalibrationScale((MeasurementSite)Enum.Parse(typeof(MeasurementSite), calibrationData[(int)COLUMNS.SCALE, row].Value.ToString(), true));
                        }
                        setIVCalibration(Convert.ToInt32(calibrationData[(int)COLUMNS.CHANNEL, row].Value), (MeasurementSite)Enum.Parse(typeof(MeasurementSite), calibrationData[(int)COLUMNS.SCALE, row].Value.ToString(), true), row);
                    }
                    progressBarWrite.Value = row;
                    progressBarWrite.Refresh();
                }
                catch (Exception ex)
                {
                    FenmelinException ae = new FenmelinException(ex);
                    // Each failing row asks whether to continue; answering No stops the loop but
                    // still runs the re-read and the finishing steps below.
                    if (MessageBox.Show(string.Format("Error during Calibration row {0} Error: {1} \n\n Do you want to continue?", row, ex.Message), "ERROR",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                    {
                        break;
                    }
                }
            }
            progressBarWrite.Value = progressBarWrite.Maximum;
            progressBarWrite.Refresh();

            try
            {
                ivsystem.ReadNvmCalibration();
            }
            catch (Exception ex)
            {
                FenmelinException ae = new FenmelinException(ex);
                MessageBox.Show(ex.Message);
            }

            progressBarWrite.Value = 0;
            progressBarWrite.Refresh();

            MessageBox.Show("Calibration Update Finished!");
            setUI(true);
        }

        /// <summary>
        /// Passes the row's Scale as a parsed site, and its Raw, Scaled and Channel cells as their
        /// text, to SaveCalibrationScaleData. A null cell throws, which the calling loop reports as
        /// a row error.
        /// </summary>
        private void setIVCalibration(int channel, MeasurementSite site, int row)
        {
            ivsystem.SaveCalibrationScaleData(
                (MeasurementSite)Enum.Parse(typeof(MeasurementSite), calibrationData[(int)COLUMNS.SCALE, row].Value.ToString(), true),
                calibrationData.Rows[row].Cells[(int)COLUMNS.RAW].Value.ToString(),
                calibrationData.Rows[row].Cells[(int)COLUMNS.SCALED].Value.ToString(),
                calibrationData.Rows[row].Cells[(int)COLUMNS.CHANNEL].Value.ToString());
        }

        /// <summary>
        /// Clears the grid, has the system re-read its stored calibration, then rebuilds the grid
        /// from it, with the buttons disabled. On failure the message is shown and the grid may
        /// stay empty or partly filled.
        /// </summary>
        private void readCalFromIVButton_Click(object sender, EventArgs e)
        {
            setUI(false);

            try
            {
                calibrationData.Rows.Clear();
                calibrationData.Refresh();

                ivsystem.ReadNvmCalibration();

                loadCalibrationData();
            }
            catch (Exception ex)
            {
                FenmelinException ae = new FenmelinException(ex);
                MessageBox.Show(ex.Message);
            }

            setUI(true);
        }

        /// <summary>
        /// Toggles every button together; the channel selector and the grid stay usable either way.
        /// </summary>
        private void setUI(bool enabled)
        {
            readCalButton.Enabled = enabled;
            readCalFromIVButton.Enabled = enabled;
            saveCalButton.Enabled = enabled;
            saveCaltoIVButton.Enabled = enabled;
            exitButton.Enabled = enabled;
            button1.Enabled = enabled;
        }

        private void outputChannelSelector_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

    }
}
