/*
 * Holds two per-site voltage tables, one for calibration and one for verification, and edits them
 * in two grids on one form. Each table is keyed by MeasurementSite, and its key set is rebuilt
 * before every fill, whether from hard-coded defaults, a text file or the grid rows. When the
 * grid's current cell moves, the matching table is rebuilt from that grid, unless loadDataGrid is
 * filling it. Text files read and written here hold an optional "IV : mode" line and lines of the
 * form site,voltage,CAL or site,voltage,VERIFY.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using Fenmelin;
using static Fenmelin.OutputChannel;

namespace SolreNix
{
    public class CalibrationVoltages : Form
    {
        /// <summary>
        /// Per-site calibration voltages, in the order they appear in the grid. Keys are placed by
        /// setupVoltageArray; any code that indexes a site outside those ten keys raises
        /// KeyNotFoundException.
        /// </summary>
        public SortedList<MeasurementSite, List<double>> calibrationVoltages = new SortedList<MeasurementSite, List<double>>();
        public SortedList<MeasurementSite, List<double>> verificationVoltages = new SortedList<MeasurementSite, List<double>>();

        /// <summary>
        /// Writer shared by CreateLogFile and writeDataFile; each opens it in append mode and
        /// closes it before returning, so their calls must not overlap.
        /// </summary>
        StreamWriter Cal_log = null;
        /// <summary>
        /// True only while loadDataGrid fills a grid, so the CurrentCellChanged handlers do not
        /// rebuild a table while it is being enumerated.
        /// </summary>
        bool loadingData;
        /// <summary>
        /// Set by readDataFile to one of 17MS, 17+MS, 6.5MS, 13MS or 160MS, always upper case;
        /// saveDataFile writes it back out as the IV line.
        /// </summary>
        public string iv_mode= "17MS";
        string dataFile = @"C:\Fenmelin\Calibration\CalibrationVoltages.csv";

        private IContainer components = null;
        private DataGridView CalibrationDG;
        private DataGridView VerificationDG;
        private Label label1;
        private Label label2;
        private Button button1;
        private Button SaveCalVoltages;
        private Button saveVerifyVoltages;
        private Button button2;
        private Button button3;
        private DataGridViewComboBoxColumn dataGridViewComboBoxColumnScale;
        private DataGridViewTextBoxColumn dataGridViewComboBoxColumnVoltage;
        private DataGridViewComboBoxColumn dataGridViewComboBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private Label ivModeLabel;

        /// <summary>
        /// Both tables start with all ten keys but no values, so the init methods or readDataFile
        /// must run before the grids show anything.
        /// </summary>
        public CalibrationVoltages()
        {
            InitializeComponent();
            setupVoltageArray(calibrationVoltages);
            setupVoltageArray(verificationVoltages);
            ivModeLabel.Text = "IV MODE: " + iv_mode.ToLower();
        }

        /// <summary>
        /// With useDialog the user picks a file, and cancelling or failing to open it leaves both
        /// tables unchanged; without it the fixed dataFile is opened outside any try, so a missing
        /// file raises to the caller. Once a reader exists, both tables are cleared, so loading
        /// replaces rather than merges.
        /// </summary>
        public void readDataFile(bool useDialog)
        {
            StreamReader sr = null;
            if (useDialog)
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.InitialDirectory = Environment.GetFolderPath(System.
                                    Environment.SpecialFolder.DesktopDirectory);
                ofd.Title = "Please Select a Calibration Settings File";
                ofd.DefaultExt = "txt";
                ofd.Filter = "Voltage files (*.txt)|*.txt|All files (*.*)|*.*";
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        sr = new StreamReader(ofd.OpenFile());
                    }
                    catch (Exception ex)
                    {
                        new FenmelinException(ex);
                        MessageBox.Show(ex.Message);
                    }
                }
            }
            else
            {
                sr = new StreamReader(dataFile);
            }
            if (sr != null)
            {
                try
                {
                    setupVoltageArray(calibrationVoltages);
                    setupVoltageArray(verificationVoltages);

                    string l;
                    while ((l = sr.ReadLine()) != null)
                    {
                        // Lines starting with "#" are comments, and the "Scale" header that
                        // CreateLogFile writes is skipped the same way.
                        if (l.Trim().StartsWith("#"))
                        {
                            continue;
                        }
                        if (l.StartsWith("Scale"))
                        {
                            continue;
                        }
                        // An IV line such as "IV : 6.5ms" splits on ':' into two parts, and the
                        // second becomes "6.5MS". An unknown mode keeps the previous iv_mode after
                        // the message box. The line then falls through to the comma split, which
                        // has no effect unless it holds exactly two commas.
                        if (l.Trim().StartsWith("IV"))
                        {
                            string[] p = l.Split(':');
                            if (p.Length == 2)
                            {
                                string ivm = p[1].Trim().ToUpper();

                                switch (ivm)
                                {
                                    case "17MS": iv_mode = ivm; break;
                                    case "17+MS": iv_mode = ivm; break;
                                    case "6.5MS": iv_mode = ivm; break;
                                    case "13MS": iv_mode = ivm; break;
                                    case "160MS": iv_mode = ivm; break;
                                    default:
                                        MessageBox.Show("Unknown Averaging Mode : " + ivm + "\n\n" +
                                            "  Valid Values (no spaces) : \n" +
                                            "  17ms, 6.5ms, 13ms, 160ms");
                                        break;
                                }
                                ivModeLabel.Text = "IV MODE: " + iv_mode.ToLower();
                            }
                            else
                            {
                                MessageBox.Show("Invalid IV Settings line in calibration file");
                            }
                        }
                        try
                        {
                            // Example "3,2.4,CAL": Enum.Parse accepts either a member name or its
                            // numeric value, so lines written by writeDataFile (numbers) and by
                            // saveDataFile (names) both read back; 2.4 is parsed with a '.'
                            // decimal point regardless of the machine culture.
                            string[] sp = l.Split(',');

                            if (sp.Length == 3)
                            {
                                MeasurementSite ms = (MeasurementSite)Enum.Parse(typeof(MeasurementSite), sp[0]);
                                // The type tag is matched ignoring case and surrounding spaces; a
                                // three-field line with any other tag is ignored. A bad site, an
                                // unknown key or a bad number fails only this line, and reading
                                // continues.
                                if (sp[2].ToUpper().Trim() == "CAL")
                                {
                                    calibrationVoltages[ms].Add(Convert.ToDouble(sp[1], CultureInfo.InvariantCulture));
                                }
                                if (sp[2].ToUpper().Trim() == "VERIFY")
                                {
                                    verificationVoltages[ms].Add(Convert.ToDouble(sp[1], CultureInfo.InvariantCulture));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            new FenmelinException(ex);
                            MessageBox.Show(ex.Message);
                        }
                    }
                    sr.Close();
                    loadDataGrid(CalibrationDG, calibrationVoltages);
                    loadDataGrid(VerificationDG, verificationVoltages);
                }
                catch (Exception ex)
                {
                    new FenmelinException(ex);
                }
            }
        }

        /// <summary>
        /// Order matters: CreateLogFile moves any old file aside and writes the header, and only
        /// then do the two appends add the CAL rows followed by the VERIFY rows.
        /// </summary>
        public void saveToFile()
        {
            CreateLogFile();
            writeDataFile(calibrationVoltages, "CAL");
            writeDataFile(verificationVoltages, "VERIFY");
        }

        /// <summary>
        /// Appends one line per value as numeric site, value and dataType, for example "16,22,CAL";
        /// it relies on CreateLogFile having created the directory and header.
        /// </summary>
        public void writeDataFile(SortedList<MeasurementSite, List<double>> dgList, string dataType)
        {
            try
            {
                Cal_log = File.AppendText(dataFile);
                foreach (MeasurementSite di in dgList.Keys)
                {
                    foreach (double v in dgList[di])
                    {
                        Cal_log.WriteLine(String.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", Convert.ToInt32(di), v, dataType));
                    }
                }
                Cal_log.Close();
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Writes the IV line, then all CAL rows, then all VERIFY rows, using site names rather
        /// than numbers; the output is in the format readDataFile expects.
        /// </summary>
        private void saveDataFile()
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.InitialDirectory = Environment.GetFolderPath(System.
                Environment.SpecialFolder.Desktop);
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                StreamWriter sw = null;
                if ((sw = new StreamWriter(sfd.OpenFile())) != null)
                {
                    try
                    {
                        sw.WriteLine("IV : " + iv_mode);
                        foreach (MeasurementSite di in calibrationVoltages.Keys)
                        {
                            foreach (double v in calibrationVoltages[di])
                            {
                                sw.WriteLine(String.Format(CultureInfo.InvariantCulture, "{0},{1},CAL",di.ToString(), v));
                            }
                        }
                        foreach (MeasurementSite di in verificationVoltages.Keys)
                        {
                            foreach (double v in verificationVoltages[di])
                            {
                                sw.WriteLine(String.Format(CultureInfo.InvariantCulture, "{0},{1},VERIFY",di.ToString(), v));
                            }
                        }
                        sw.Flush();
                        sw.Close();
                    }
                    catch (Exception ex)
                    {
                        new FenmelinException(ex);
                        MessageBox.Show(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// An existing data file is renamed with a "_removed_" suffix followed by a
        /// month_day_year__hour_minute_second stamp. Two saves within the same second would give
        /// File.Move an existing target, which raises and is reported in the catch.
        /// </summary>
        public void CreateLogFile()
        {
            try
            {
                string time = string.Format("{0:MM_dd_yy__HH_mm_ss}", DateTime.Now);
                if (!Directory.Exists(@"C:\Fenmelin"))
                {
                    Directory.CreateDirectory(@"C:\Fenmelin");
                }
                if (!Directory.Exists(@"C:\Fenmelin\Calibration"))
                {
                    Directory.CreateDirectory(@"C:\Fenmelin\Calibration");
                }
                if (File.Exists(dataFile))
                {
                    File.Move(dataFile, String.Format("{0}_removed_{1}", dataFile, time));
                }
                Cal_log = File.AppendText(dataFile);
                Cal_log.WriteLine("Scale,Voltage,Type");
                Cal_log.Close();
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Gives every table the same ten empty lists. SortedList orders enum keys by numeric
        /// value, so every loop over Keys visits 0–6, then 16, 112 and 255, whatever the add order.
        /// </summary>
        public void setupVoltageArray(SortedList<MeasurementSite, List<double>> dgList)
        {
            dgList.Clear();
            for (int i = 0; i < 7; i++)
            {
                dgList.Add((MeasurementSite)i, new List<double>());
            }

            dgList.Add((MeasurementSite)255, new List<double>());
            dgList.Add((MeasurementSite)16, new List<double>());
            dgList.Add((MeasurementSite)112, new List<double>());
        }

        /// <summary>
        /// Appends rather than replaces, so call it right after setupVoltageArray; calling it twice
        /// doubles every entry. Each of sites 0–6 gets seven points from high to low, and site 3
        /// uses ±5.8 in place of ±10. Site 255 gets eight points and site 16 gets seven, while site
        /// 112 stays empty: 49 + 8 + 7 = 64 grid rows.
        /// </summary>
        public void initVerifyVoltageArray()
        {
            for (int i = 0; i < 7; i++)
            {
                if (i == 3)
                {
                    verificationVoltages[(MeasurementSite)i].Add(5.8);
                }
                else
                {
                    verificationVoltages[(MeasurementSite)i].Add(10.0);
                }
                verificationVoltages[(MeasurementSite)i].Add(5.4);
                verificationVoltages[(MeasurementSite)i].Add(0.5);
                verificationVoltages[(MeasurementSite)i].Add(0.0);
                verificationVoltages[(MeasurementSite)i].Add(-0.5);
                verificationVoltages[(MeasurementSite)i].Add(-5.4);

                if (i == 3)
                {
                    verificationVoltages[(MeasurementSite)i].Add(-5.8);
                }
                else
                {
                    verificationVoltages[(MeasurementSite)i].Add(-10.0);
                }
            }

            verificationVoltages[(MeasurementSite)255].Add(190);
            verificationVoltages[(MeasurementSite)255].Add(50.4);
            verificationVoltages[(MeasurementSite)255].Add(5.2);
            verificationVoltages[(MeasurementSite)255].Add(0.5);
            verificationVoltages[(MeasurementSite)255].Add(-0.5);
            verificationVoltages[(MeasurementSite)255].Add(-5.2);
            verificationVoltages[(MeasurementSite)255].Add(-12.4);
            verificationVoltages[(MeasurementSite)255].Add(-20.0);

            verificationVoltages[(MeasurementSite)16].Add(20.0);
            verificationVoltages[(MeasurementSite)16].Add(5.4);
            verificationVoltages[(MeasurementSite)16].Add(0.6);
            verificationVoltages[(MeasurementSite)16].Add(0.0);
            verificationVoltages[(MeasurementSite)16].Add(-0.6);
            verificationVoltages[(MeasurementSite)16].Add(-5.4);
            verificationVoltages[(MeasurementSite)16].Add(-20.0);
            loadDataGrid(VerificationDG, verificationVoltages);
        }
        /// <summary>
        /// Same pattern as the verification defaults: seven points for each of sites 0–6, with site
        /// 3 using ±6 in place of ±11, plus seven each for sites 255 and 16, and none for 112. That
        /// makes 63 rows in all. It also appends, so the table must be freshly set up first.
        /// </summary>
        public void initCalibrationVoltageArray()
        {
            for (int i = 0; i < 7; i++)
            {
                if (i == 3)
                {
                    calibrationVoltages[(MeasurementSite)i].Add(6.0);
                }
                else
                {
                    calibrationVoltages[(MeasurementSite)i].Add(11.0);
                }
                calibrationVoltages[(MeasurementSite)i].Add(2.4);
                calibrationVoltages[(MeasurementSite)i].Add(1.2);
                calibrationVoltages[(MeasurementSite)i].Add(0);
                calibrationVoltages[(MeasurementSite)i].Add(-1.2);
                calibrationVoltages[(MeasurementSite)i].Add(-2.4);

                if (i == 3)
                {
                    calibrationVoltages[(MeasurementSite)i].Add(-6);
                }
                else
                {
                    calibrationVoltages[(MeasurementSite)i].Add(-11);
                }

            }
            //V0
            calibrationVoltages[(MeasurementSite)255].Add(200.0);
            calibrationVoltages[(MeasurementSite)255].Add(19.4);
            calibrationVoltages[(MeasurementSite)255].Add(1.2);
            calibrationVoltages[(MeasurementSite)255].Add(0.0);
            calibrationVoltages[(MeasurementSite)255].Add(-1.2);
            calibrationVoltages[(MeasurementSite)255].Add(-2.4);
            calibrationVoltages[(MeasurementSite)255].Add(-22.0);
            //V1
            calibrationVoltages[(MeasurementSite)16].Add(22.0);
            calibrationVoltages[(MeasurementSite)16].Add(4.4);
            calibrationVoltages[(MeasurementSite)16].Add(1.2);
            calibrationVoltages[(MeasurementSite)16].Add(0);
            calibrationVoltages[(MeasurementSite)16].Add(-1.2);
            calibrationVoltages[(MeasurementSite)16].Add(-2.4);
            calibrationVoltages[(MeasurementSite)16].Add(-22.0);
            loadDataGrid(CalibrationDG, calibrationVoltages);
        }

        /// <summary>
        /// Rewrites the grid with one row per stored value, and i counts rows across all sites.
        /// Column 0 is set to the scale item for the site: T1, V1 and V0 map to items 9, 8 and 7,
        /// and any other key uses its numeric value as the item index, which must lie in 0–9. An
        /// exception stops filling at that row, but loadingData is still reset afterwards.
        /// </summary>
        public void loadDataGrid(DataGridView dgv, SortedList<MeasurementSite, List<double>> dgList)
        {
            int i = 0;
            // Clearing and adding rows can move the current cell; without this flag the handler
            // would clear dgList while the loop below enumerates it.
            loadingData = true;

            try
            {
                dgv.Rows.Clear();
                foreach (MeasurementSite di in dgList.Keys)
                {
                    foreach (double v in dgList[di])
                    {
                        dgv.Rows.Add();

                        switch (di)
                        {
                            case MeasurementSite.T1: ((DataGridViewComboBoxCell)dgv[0, i]).Value = ((DataGridViewComboBoxCell)dgv[0, i]).Items[9]; break;
                            case MeasurementSite.V1: ((DataGridViewComboBoxCell)dgv[0, i]).Value = ((DataGridViewComboBoxCell)dgv[0, i]).Items[8]; break;
                            case MeasurementSite.V0: ((DataGridViewComboBoxCell)dgv[0, i]).Value = ((DataGridViewComboBoxCell)dgv[0, i]).Items[7]; break;
                            default: ((DataGridViewComboBoxCell)dgv[0, i]).Value = ((DataGridViewComboBoxCell)dgv[0, i]).Items[(int)di]; break;
                        }
                        dgv[1, i].Value = v.ToString();
                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
                MessageBox.Show(ex.Message);
            }
            loadingData = false;
        }

        /// <summary>
        /// Hides rather than closes, so the form and both tables stay alive for the next Show.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// Appends each grid row to dgList, so the caller must clear the table first. A row whose
        /// scale or voltage is empty, such as the grid's blank new-entry row, is skipped. A scale
        /// not found among the items gives index -1, which matches no case, so that row is dropped.
        /// </summary>
        private void saveDataGrid(DataGridView dgv, SortedList<MeasurementSite, List<double>> dgList)
        {
            for (int i = 0; i < dgv.Rows.Count; i++)
            {
                try
                {
                    if (dgv[0, i].Value == null)
                    {
                        continue;
                    }
                    if (dgv[1, i].Value == null)
                    {
                        continue;
                    }
                    DataGridViewComboBoxCell dgc = (DataGridViewComboBoxCell)dgv[0, i];
                    // The cell holds text typed by the user; an unparsable value throws, is
                    // reported, and only this row is lost.
                    double v = Convert.ToDouble(dgv[1, i].Value);
                    int en = dgc.Items.IndexOf(dgc.Value);

                    switch (en)
                    {
                        case 0: dgList[MeasurementSite.I0].Add(v); break;
                        case 1: dgList[MeasurementSite.I1].Add(v); break;
                        case 2: dgList[MeasurementSite.I2].Add(v); break;
                        case 3: dgList[MeasurementSite.I3].Add(v); break;
                        case 4: dgList[MeasurementSite.I4].Add(v); break;
                        case 5: dgList[MeasurementSite.I5].Add(v); break;
                        case 6: dgList[MeasurementSite.I6].Add(v); break;
                        case 7: dgList[MeasurementSite.V0].Add(v); break;
                        case 8: dgList[MeasurementSite.V1].Add(v); break;
                        case 9: dgList[MeasurementSite.T1].Add(v); break;
                    }
                }
                catch (Exception ex)
                {
                    new FenmelinException(ex);
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// The Save buttons are hidden, so in practice this runs from
        /// CalibrationDG_CurrentCellChanged. It rebuilds the whole table from the grid each time.
        /// </summary>
        private void SaveCalVoltages_Click(object sender, EventArgs e)
        {
            setupVoltageArray(calibrationVoltages);
            saveDataGrid(CalibrationDG, calibrationVoltages);
        }

        private void saveVerifyVoltages_Click(object sender, EventArgs e)
        {
            setupVoltageArray(verificationVoltages);
            saveDataGrid(VerificationDG, verificationVoltages);
        }

        /// <summary>
        /// Every move of the current cell resyncs the verification table with the grid, so edits
        /// take effect once the user leaves the cell.
        /// </summary>
        private void VerificationDG_CurrentCellChanged(object sender, EventArgs e)
        {
            if (!loadingData)
            {
                saveVerifyVoltages_Click(sender, e);
            }
        }

        private void CalibrationDG_CurrentCellChanged(object sender, EventArgs e)
        {
            if (!loadingData)
            {
                SaveCalVoltages_Click(sender, e);
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            saveDataFile();
        }

        private void button3_Click(object sender, EventArgs e)
        {
            readDataFile(true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// In both grids, column 0 is a combo whose item order (I0–I6 at 0–6, V0 at 7, V1 at 8, T1
        /// at 9) is the mapping that loadDataGrid and saveDataGrid depend on. Reordering or
        /// inserting items changes which site a row is stored under.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            this.CalibrationDG = new DataGridView();
            this.dataGridViewComboBoxColumnScale = new DataGridViewComboBoxColumn();
            this.dataGridViewComboBoxColumnVoltage = new DataGridViewTextBoxColumn();
            this.VerificationDG = new DataGridView();
            this.dataGridViewComboBoxColumn1 = new DataGridViewComboBoxColumn();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.label1 = new Label();
            this.label2 = new Label();
            this.button1 = new Button();
            this.SaveCalVoltages = new Button();
            this.saveVerifyVoltages = new Button();
            this.button2 = new Button();
            this.button3 = new Button();
            this.ivModeLabel = new Label();
            ((ISupportInitialize)(this.CalibrationDG)).BeginInit();
            ((ISupportInitialize)(this.VerificationDG)).BeginInit();
            this.SuspendLayout();
            // 
            // CalibrationDG
            // 
            this.CalibrationDG.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.CalibrationDG.Columns.AddRange(new DataGridViewColumn[] {
                this.dataGridViewComboBoxColumnScale,
                this.dataGridViewComboBoxColumnVoltage});
            this.CalibrationDG.Location = new Point(30, 34);
            this.CalibrationDG.Name = "CalibrationDG";
            this.CalibrationDG.Size = new Size(362, 454);
            this.CalibrationDG.TabIndex = 0;
            this.CalibrationDG.CurrentCellChanged += new EventHandler(this.CalibrationDG_CurrentCellChanged);
            // 
            // dataGridViewComboBoxColumnScale
            // 
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.dataGridViewComboBoxColumnScale.DefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewComboBoxColumnScale.HeaderText = "Scale";
            this.dataGridViewComboBoxColumnScale.Items.AddRange(new object[] {
                "I0 - 4A",
                "I1 - 1A",
                "I2 - 200mA",
                "I3 - 20mA",
                "I4 - 8mA",
                "I5 - 1mA",
                "I6 - 100uA",
                "V0 - 200V",
                "V1 - 20V",
                "T1 - Therm"});
            this.dataGridViewComboBoxColumnScale.Name = "Scale";
            this.dataGridViewComboBoxColumnScale.Resizable = DataGridViewTriState.True;
            // 
            // dataGridViewComboBoxColumnVoltage
            // 
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.dataGridViewComboBoxColumnVoltage.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewComboBoxColumnVoltage.HeaderText = "Voltage";
            this.dataGridViewComboBoxColumnVoltage.Name = "Voltage";
            // 
            // VerificationDG
            // 
            this.VerificationDG.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.VerificationDG.Columns.AddRange(new DataGridViewColumn[] {
                this.dataGridViewComboBoxColumn1,
                this.dataGridViewTextBoxColumn1});
            this.VerificationDG.Location = new Point(469, 34);
            this.VerificationDG.Name = "VerificationDG";
            this.VerificationDG.Size = new Size(362, 454);
            this.VerificationDG.TabIndex = 1;
            this.VerificationDG.CurrentCellChanged += new EventHandler(this.VerificationDG_CurrentCellChanged);
            // 
            // dataGridViewComboBoxColumn1
            // 
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.dataGridViewComboBoxColumn1.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewComboBoxColumn1.HeaderText = "Scale";
            this.dataGridViewComboBoxColumn1.Items.AddRange(new object[] {
                "I0 - 4A",
                "I1 - 1A",
                "I2 - 200mA",
                "I3 - 20mA",
                "I4 - 8mA",
                "I5 - 1mA",
                "I6 - 100uA",
                "V0 - 200V",
                "V1 - 20V",
                "T1 - Therm"});
            this.dataGridViewComboBoxColumn1.Name = "dataGridViewComboBoxColumn1";
            this.dataGridViewComboBoxColumn1.Resizable = DataGridViewTriState.True;
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewTextBoxColumn1.HeaderText = "Voltage";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new Point(113, 6);
            this.label1.Name = "label1";
            this.label1.Size = new Size(176, 24);
            this.label1.TabIndex = 2;
            this.label1.Text = "Calibration Voltages";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new Point(564, 6);
            this.label2.Name = "label2";
            this.label2.Size = new Size(180, 24);
            this.label2.TabIndex = 3;
            this.label2.Text = "Verification Voltages";
            // 
            // button1
            // 
            this.button1.Location = new Point(856, 522);
            this.button1.Name = "button1";
            this.button1.Size = new Size(75, 34);
            this.button1.TabIndex = 4;
            this.button1.Text = "Close";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // SaveCalVoltages
            // 
            this.SaveCalVoltages.Location = new Point(317, 498);
            this.SaveCalVoltages.Name = "SaveCalVoltages";
            this.SaveCalVoltages.Size = new Size(75, 34);
            this.SaveCalVoltages.TabIndex = 5;
            this.SaveCalVoltages.Text = "Save";
            this.SaveCalVoltages.UseVisualStyleBackColor = true;
            this.SaveCalVoltages.Visible = false;
            this.SaveCalVoltages.Click += new EventHandler(this.SaveCalVoltages_Click);
            // 
            // saveVerifyVoltages
            // 
            this.saveVerifyVoltages.Location = new Point(756, 498);
            this.saveVerifyVoltages.Name = "saveVerifyVoltages";
            this.saveVerifyVoltages.Size = new Size(75, 34);
            this.saveVerifyVoltages.TabIndex = 6;
            this.saveVerifyVoltages.Text = "Save";
            this.saveVerifyVoltages.UseVisualStyleBackColor = true;
            this.saveVerifyVoltages.Visible = false;
            this.saveVerifyVoltages.Click += new EventHandler(this.saveVerifyVoltages_Click);
            // 
            // button2
            // 
            this.button2.Location = new Point(856, 326);
            this.button2.Name = "button2";
            this.button2.Size = new Size(75, 39);
            this.button2.TabIndex = 7;
            this.button2.Text = "Save To\r\nFile";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // button3
            // 
            this.button3.Location = new Point(853, 270);
            this.button3.Name = "button3";
            this.button3.Size = new Size(75, 38);
            this.button3.TabIndex = 8;
            this.button3.Text = "Load From File";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.button3_Click);
            // 
            // ivModeLabel
            // 
            this.ivModeLabel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.ivModeLabel.Location = new Point(852, 49);
            this.ivModeLabel.Name = "ivModeLabel";
            this.ivModeLabel.Size = new Size(76, 61);
            this.ivModeLabel.TabIndex = 9;
            this.ivModeLabel.Text = "IV Mode: ";
            // 
            // CalibrationVoltages
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(943, 559);
            this.Controls.Add(this.ivModeLabel);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.saveVerifyVoltages);
            this.Controls.Add(this.SaveCalVoltages);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.VerificationDG);
            this.Controls.Add(this.CalibrationDG);
            this.Name = "CalibrationVoltages";
            this.Text = "CalibrationVoltages";
            ((ISupportInitialize)(this.CalibrationDG)).EndInit();
            ((ISupportInitialize)(this.VerificationDG)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
