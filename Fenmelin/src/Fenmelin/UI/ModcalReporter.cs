/*
 * Lets an operator pick a calibration date and a DUT, list that DUT's Light IV results, and
 * translate a chosen curve to the 1000 W/m² and 25 °C target. Irradiance comes from one of two
 * places: the result's own chamber light intensity, or a reference channel's measured Isc divided
 * by a stored calibrated reference Isc. RefreshData loads DUT ids for the date and the GO button
 * lists their results. Double-clicking a result fits its curve, fills the seven-row curve table
 * and draws the graph. That table then feeds saving a reference record and writing an RTF report
 * from a template. All queries share the _dl connection opened in the constructor, so the order is
 * date, DUT, GO, then choose types, channel and mismatch, double-click, and save or report.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;

using log4net;
using log4net.Config;
using System.Reflection;

using Fenmelin.Database;
using Fenmelin.Algorithms.FirmwareFitting;
using Fenmelin.Modcal_Reporter;

using ZedGraph;

namespace Fenmelin.UI
{
	public class ModCalReporter : Form
    {
		public ModCalReporter()
		{
			// This must run first, because the graph loop below reads zedGraphControl1 and
			// RefreshData reads CalDate, and both fields stay null until it has run.
			InitializeComponent();

            // Keys 1 to 6 all map to the same single graph control, so whatever graph the report
            // generator draws for any channel lands on this one control.
            for (int x = 1; x <= 6; x++) { _graphs[x] = this.zedGraphControl1; }

			// The connection is opened before RefreshData and UpdateDropDowns run, because both of
			// them query through _dl.
			string databasecontext = SystemInitializer.GetUnifiedDatabaseConnectionString();
			_dl.IntializeDatabaseConnection(databasecontext);

			// This runs with the picker's initial value, so DUT ids for the current date are
			// loaded at start-up.
			RefreshData();
			UpdateDropDowns();
		}
        /// <summary>
        /// The form is both the window and the entry point. Application.Run returns only when this
        /// form closes.
        /// </summary>
        public static void Main(String[] args)
        {
            Application.Run(new ModCalReporter());
        }
        /// <summary>
        /// This single data layer serves every query and the insert. It is also handed to the
        /// module type and spectral mismatch editors, so they work on the same database.
        /// </summary>
        private BaseDb _dl = new DataLayer();
        /// <summary>
        /// This map is passed to ReportGenerator.GenerateIvTrace each time a curve is drawn.
        /// </summary>
        private Dictionary<int, ZedGraphControl> _graphs = new Dictionary<int, ZedGraphControl>();
       
        //MODULE TYPE CLASS

        private class ModuleType
        {
            /// <summary>
            /// Holds one MODULE_TYPE row as read by GetModuleData.
            /// </summary>
            public int ModuleTypeId;
            public string ModuleTypeName;
            /// <summary>
            /// Isc, Voc and Mpp hold the temperature coefficients from ISC_TEMP_COEFFICIENT,
            /// VOC_TEMP_COEFFICIENT and PMAX_TEMP_COEFFICIENT. They are not measured values.
            /// </summary>
            public double Isc;
            public double Voc;
            public double Mpp;
            /// <summary>
            /// IsDut and IsRef decide whether UpdateDropDowns offers the type in the DUT box, the
            /// reference box, or both.
            /// </summary>
            public bool IsDut;
            public bool IsRef;

        }


        /// <summary>
        /// Holds one SPECTRAL_MISMATCH row. Value is the factor that the fitted Isc is divided by
        /// in the double-click handler.
        /// </summary>
        private class SpectralMismatch
        {
            public int Index;
            public string Name;
            public double Value;


        }

        // Data Refresh

        private void RefreshData()
		{
			// The date is passed as a string, so the query compares text with the CONVERT output
			// rather than comparing dates.
			string date = CalDate.Value.ToString("yyyy-MM-dd");

			// CONVERT style 120 produces yyyy-mm-dd hh:mi:ss, so char(10) keeps only the date
			// part. That is why the picker value is formatted as yyyy-MM-dd.
			string rdQuery = "select distinct a.DUT_ID\r\n" +
				"                                from IV_TEST_EXECUTION a\r\n" +
				"                                where CONVERT(char(10),IV_TEST_EXECUTION_TIMESTAMP,120) = @0";

			var ds = new DataStore(_dl, rdQuery);
			// Retrieve binds its arguments to @0, @1 and so on in order, and returns the row count
			// that bounds the loop below.
			int dsRows = ds.Retrieve(date);
			List<string> dsList = new List<string>();
			for (int i = 0; i < dsRows; i++)
			{
				string name = ds.GetString("DUT_ID", i);
				dsList.Add(name);
			}
			// The text is cleared before rebinding so a DUT id from a previous date does not
			// remain in the box.
			DUTID.Text = null;
			// Binding a non-empty list selects its first entry, so DUTID.Text then holds the first
			// id found for the date.
			DUTID.DataSource = dsList;
		}


        // DUT ID DATA TABLE

        private void buttonGo_Click(object sender, EventArgs e)
        {

            // Only results that have a 'Light IV' analysis row are returned. The join yields one
            // row for each such analysis of each result.
            string query = "select a.IV_RESULT_ID, a.IV_RESULT_TIMESTAMP, a.MODULE_TEMPERATURE, f.ISC, f.IV_ANALYSIS_TYPE \r\n" +
                            "                                from IV_RESULT a, IV_TEST_EXECUTION b, IV_ANALYSIS f\r\n" +
                            "                                where a.iv_test_execution_id = b.iv_test_execution_id\r\n" +
                            "                                and f.IV_RESULT_ID = a.IV_RESULT_ID\r\n" +
                            "                                and f.IV_ANALYSIS_TYPE = 'Light IV'\r\n" +
                            "                                and b.DUT_ID = @0";

               


            var ds = new DataStore(_dl, query);
            // The DUT id is taken from the box text, so an id typed by hand is queried as well.
            int dsRows = ds.Retrieve(DUTID.Text);

            // The list is emptied first. A DUT with no results therefore leaves it empty rather
            // than showing the previous DUT's rows.
            listViewIvResults.Items.Clear();

            for (int i = 0; i < dsRows; i++)
            {
                int? iv_result_id = ds.GetInt("IV_RESULT_ID", i);
                DateTime? reference_timestamp = ds.GetDateTime("IV_RESULT_TIMESTAMP", i);
                double? temp = ds.GetDouble("MODULE_TEMPERATURE", i);
                double? isc = ds.GetDouble("ISC", i);

                ListViewItem item = new ListViewItem();
                // A null id, temperature or Isc is shown as 0 through GetValueOrDefault.
                item.SubItems[0].Text = iv_result_id.GetValueOrDefault().ToString();
                // The timestamp is shown with ToString and later read back with DateTime.Parse in
                // the current culture. A null timestamp is shown as the current time, which then
                // becomes the reference lookup date.
                item.SubItems.Add((reference_timestamp ?? DateTime.Now).ToString());
                item.SubItems.Add(temp.GetValueOrDefault().ToString());
                item.SubItems.Add(isc.GetValueOrDefault().ToString());
                // The column order of id, timestamp, temperature and Isc is what the double-click,
                // save and report code read back by SubItems index.
                this.listViewIvResults.Items.Add(item);

            }
        }



		//Close Form

		private void exitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// When the form was started from Main, closing it ends Application.Run.
			this.Close();
		}

       
        //Refresh Data Menu Strip

        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
		{

			// The same handler is attached to CalDate.ValueChanged, so picking another date also
			// reloads the DUT ids.
			this.RefreshData();
		
		}

        // Fill Labels when SelectsTableItem Clicked

        private void listViewIvResults_MouseDoubleClick(object sender, MouseEventArgs e)
        {

            try
            {

				
                // Each irradiance source fills only its own variables. The Cell path leaves the
                // reference temperature and Isc at 0, and the channel path leaves cellIrradiance
                // at 0.
                double refMeasuredIsc = 0;
                double refTemperature = 0;
                double cellIrradiance = 0;

				// This throws when nothing is selected. The catch below reports it, because the
				// handler is also wired to the form's own double-click.
				ListViewItem data = listViewIvResults.SelectedItems[0];
				
				// The spectral mismatch is checked before any query runs, so a missing choice
				// costs no database work.
				if (comboBoxSpectral.SelectedItem == null)
				{
					MessageBox.Show("Please select a spectral mismatch.", "Missing Spectral Mismatch", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				
				string specMis = comboBoxSpectral.SelectedItem.ToString();
                // The id and timestamp are parsed back from the text written by buttonGo_Click.
                // The timestamp is later used as the upper bound for the reference lookup.
                int ivResultId = int.Parse(data.SubItems[0].Text);
                var ivResultIdTimestamp = DateTime.Parse(data.SubItems[1].Text);

				int chvalue = comboBoxRefChannel.SelectedIndex;

				// These throw when no module type is chosen, and the catch reports the exception.
				string moduletype = comboBoxModType.SelectedItem.ToString();
                string refmoduletype = comboBoxRefModType.SelectedItem.ToString();

				// Index 0 is the "Cell" entry, which takes irradiance from the result's own
				// chamber light intensity. Indexes 1 to 6 are reference channels. With nothing
				// selected the index is -1, so the channel branch runs and queries channel -1.
				if (chvalue == 0)
				{
					cellIrradiance = GetRefCellIrradiance(ivResultId);
				}
				else
				{
					// The first out receives the temperature and the second the Isc.
					GetRefData(chvalue, ivResultId, out refTemperature, out refMeasuredIsc);
					// GetRefData has already shown its message. The curve table is emptied so that
					// values from an earlier curve no longer appear.
					if (refMeasuredIsc == 0) { listViewSelectedCurve.Items.Clear(); return; }
				}

                var specMisList = GetSpectralMismatches();
                // The lookup uses the combo text as the key. A name deleted since the drop-downs
                // were filled throws KeyNotFoundException, which the catch reports.
                double specValue = specMisList[specMis].Value;

                // The two calls give separate dictionaries, so the DUT lookup and the reference
                // lookup are independent.
                var modInfo = GetModuleData();
                var modInfoRef = GetModuleData();

                //Pull Correct IscTemp Coefficients for selected Module Types

                var modID = modInfo[moduletype];
                var modRefID = modInfoRef[refmoduletype];

                // Get Reference Device Isc from table

                double refIsc = GetReferenceIsc(modRefID.ModuleTypeId, ivResultIdTimestamp);
                if (chvalue != 0 && refIsc == 0) { listViewSelectedCurve.Items.Clear(); return; }


                //FIRMWARE FITTING Subroutine for Correcting Isc


                var ivPoints = IvCurveGrabber.GetIvPoints(_dl, ivResultId);
                var rules = new IvFitRules();
                var exceptions = new List<Exception>();
                var param = IvCurveFit.Fit(ivPoints, rules, exceptions);


                // The module temperature is read again from the database, not taken from the
                // results list.
                string tq = "select MODULE_TEMPERATURE from IV_RESULT where IV_RESULT_ID = @0";
                var ds = new DataStore(_dl, tq);
                // When the result row has disappeared, the method returns before the curve table
                // is cleared, so the previous values stay on screen.
                if (ds.Retrieve(ivResultId) < 1) { return; }

                listViewSelectedCurve.Items.Clear();


                // The third argument is the fallback, so a null temperature is used as 0 °C.
                double iv_module_temp = ds.GetDouble("MODULE_TEMPERATURE", 0, 0);

                double irradiance = 0;

                if (chvalue == 0)
                {
                    irradiance = cellIrradiance ;
                }
                else
                {

                    // This scales the reference Isc back to 25 °C with
                    // the reference type's Isc coefficient, divides it by that reference's
                    // calibrated Isc, then scales to W/m². For example, Isc 8.0 A at 35 °C with
                    // coefficient 0.0005 gives 8.0 / 1.005 = 7.960, and 7.960 / 8.0 * 1000 ≈ 995.
                    irradiance = (refMeasuredIsc / (1 + (refTemperature - 25) * modRefID.Isc)) / refIsc * 1000;
                }


                // These are the target conditions. They are also written into the STC column of
                // the temperature and irradiance rows.
                int targetirr = 1000;
                int targettemp = 25;

				// Measured Isc is divided by the spectral mismatch factor before translation. A
				// factor of 1.02 turns 8.16 A into 8.00 A. The Isc and Voc coefficients are
				// multiplied by 100 but the Pmax coefficient is passed unscaled, so these calls
				// depend on the units each translation method expects.
				double isc_corrected = IvParameterTranslation.correctedIsc(param.Isc / specValue, targetirr, irradiance, modID.Isc * 100, iv_module_temp, targettemp);

                // Voc is translated without the spectral mismatch correction. Only Isc is divided
                // by the factor.
                double voc_corrected = IvParameterTranslation.correctedVoc(param.Voc, targetirr, irradiance, modID.Voc * 100, iv_module_temp, targettemp);

                double pmax_corrected = IvParameterTranslation.correctedPmax(param.Pmpp, targetirr, irradiance, modID.Mpp, iv_module_temp, targettemp);


                // The row order here is a contract. Save as reference and GenerateReport read rows
                // 0 to 3 and 6 by index. Column 1 holds the measured value and column 2 the STC
                // value. Rows 4 and 5 have no STC column.
                List<string> items = new List<string> { "Module Temperature", "Isc", "Voc", "Pmax", "Vmaxp", "Imaxp", "Irradiance" };

                // One row is added for each of the seven names, so every row index used below
                // exists.
                for (int i = 0; i < 7; i++)
                {
                    ListViewItem records = new ListViewItem();
                    records.SubItems[0].Text = items[i];

                    this.listViewSelectedCurve.Items.Add(records);
                }

                // Row 0 shows the measured module temperature beside the 25 °C target.
                this.listViewSelectedCurve.Items[0].SubItems.Add(iv_module_temp.ToString());
                this.listViewSelectedCurve.Items[0].SubItems.Add(targettemp.ToString());

                this.listViewSelectedCurve.Items[1].SubItems.Add(param.Isc.ToString());
                this.listViewSelectedCurve.Items[1].SubItems.Add(isc_corrected.ToString());

                this.listViewSelectedCurve.Items[2].SubItems.Add(param.Voc.ToString());
                this.listViewSelectedCurve.Items[2].SubItems.Add(voc_corrected.ToString());

                this.listViewSelectedCurve.Items[3].SubItems.Add(param.Pmpp.ToString());
                this.listViewSelectedCurve.Items[3].SubItems.Add(pmax_corrected.ToString());

                // Rows 4 and 5 show only the fitted maximum-power voltage and current, with
                // nothing translated.
                this.listViewSelectedCurve.Items[4].SubItems.Add(param.Vmpp.ToString());

                this.listViewSelectedCurve.Items[5].SubItems.Add(param.Impp.ToString());

                // Row 6 shows the irradiance used in the translation, from either source, beside
                // the 1000 W/m² target.
                this.listViewSelectedCurve.Items[6].SubItems.Add(irradiance.ToString());
                this.listViewSelectedCurve.Items[6].SubItems.Add(targetirr.ToString());
					

				// The graph is drawn only after the table is filled, so a failure in drawing still
				// leaves the corrected values shown.
				var graphPane = ReportGenerator.GenerateIvTrace(_graphs, _dl, ivResultId, true, true);

				// The pane built for this result is handed, together with this form, to
				// SystemsTabPage.RefreshGraph.
				SystemsTabPage.RefreshGraph(this, graphPane);

            }

            catch (Exception f)
            {
                // Any failure in the handler ends here, and the full exception text is shown.
                MessageBox.Show(f.ToString());
            }

        }

        //IV Data reference channel query

        private void GetRefData(int channel, int id, out double temp, out double isc)
        {
            
            // The query takes analyses with parameter id 14 on the given channel index. It orders
            // them by how far their IV_RESULT_ID lies from the DUT result, so the first row is the
            // nearest reference measurement, earlier or later.
            string iv_ref_query = "Select b.MODULE_TEMPERATURE, a.ISC, f.CHANNEL_INDEX, b.IV_RESULT_TIMESTAMP\r\n" +
                        "                        from IV_ANALYSIS a, IV_RESULT b, IV_ANALYSIS_PARAMETER c, SETUP_PARAMETER d, IV_TEST_EXECUTION e, IV_SYSTEM_CHANNEL f\r\n" +
                        "                        where a.IV_RESULT_ID = b.IV_RESULT_ID\r\n" +
                        "                        and c.IV_ANALYSIS_ID = a.IV_ANALYSIS_ID\r\n" +
                        "                        and c.PARAMETER_ID = d.PARAMETER_ID\r\n" +
                        "                        and d.PARAMETER_ID = 14\r\n" +
                        "                        and e.IV_TEST_EXECUTION_ID = b.IV_TEST_EXECUTION_ID\r\n" +
                        "                        and f.IV_SYSTEM_CHANNEL_ID = e.IV_SYSTEM_CHANNEL_ID\r\n" +
                        "                        and f.CHANNEL_INDEX = @0\r\n" +
                        "                        order by ABS(a.IV_RESULT_ID - @1) asc";

            var ds = new DataStore(_dl, iv_ref_query);
            
            // Only the first, nearest row is read. Any further rows are ignored.
            if (ds.Retrieve(channel, id) >= 1)
            {
                // A null temperature or Isc comes back as -1.
                temp = ds.GetDouble("MODULE_TEMPERATURE", 0, -1);
                isc = ds.GetDouble("ISC", 0, -1);
            }
            else
            {
                // Both outputs must be assigned on every path. The zero Isc is what makes the
                // caller stop.
                temp = 0;
                isc = 0;
                MessageBox.Show("No Reference Device Found");
            }

        }

		// Reference Cell Data

		private double GetRefCellIrradiance(int result_id)
		{
            
			// This stays 0 when no row is found, and the caller then uses 0 W/m² as irradiance.
			double cell_reference = 0;

			// CHAMBER_LIGHT_INTENSITY is used directly as irradiance in W/m², compared against the
			// 1000 target. A null value becomes -1.
			string ref_cell_query = "select a.CHAMBER_LIGHT_INTENSITY from IV_RESULT a  where IV_RESULT_ID = @0 order by IV_RESULT_ID desc";


			var ref_ds = new DataStore(_dl, ref_cell_query);
            

			// The id is the primary filter, so at most the one result row is expected and the
			// first row is read.
			if (ref_ds.Retrieve(result_id) >= 1)
			{
				cell_reference = ref_ds.GetDouble("CHAMBER_LIGHT_INTENSITY", 0, -1);
			}


			else
			{
				cell_reference = 0;
				MessageBox.Show("No Ref Cell Input");
			}

			return cell_reference;

		}


        // Load data in from Report Information menu

		ModCalReportInfo reportform;

        /// <summary>
        /// The dialog's text boxes are read directly by GenerateReport through this field.
        /// </summary>
        private void buttonReportInfo_Click(object sender, EventArgs e)
        {
			// The dialog is created once and reused, so its text boxes keep their entries between
			// openings.
			if (reportform == null)
			{
				reportform = new ModCalReportInfo();
			}

			// ShowDialog blocks until the dialog closes. Hiding it, rather than disposing it, is
			// what lets the same instance be shown again.
			reportform.ShowDialog();
            
        }
        


        //Query Spectral Mismatches

        private Dictionary<string, SpectralMismatch> GetSpectralMismatches()
        {
            // The map is rebuilt from the table on every call, so edits made in the spectral
            // mismatch editor take effect on the next double-click.
            var spectralInfo = new Dictionary<string,SpectralMismatch>();

            string specMisQuery = "select SPECTRAL_MISMATCH_ID, SPECTRAL_MISMATCH_NAME, SPECTRAL_MISMATCH_VALUE from SPECTRAL_MISMATCH";

            var dd = new DataStore(_dl, specMisQuery);
			// An empty table yields an empty map, and any later lookup by name then throws.
			int numRows = dd.Retrieve();

            for (int i = 0; i < numRows; i++)
            {
                var specMisInfo = new SpectralMismatch
                {
                    Index = dd.GetInt("SPECTRAL_MISMATCH_ID", i, 0),
                    Name = dd.GetString("SPECTRAL_MISMATCH_NAME", i, ""),
                    Value = dd.GetDouble("SPECTRAL_MISMATCH_VALUE", i, 0)
                };

                // Rows are keyed by name, so when two rows share a name the last one read wins.
                spectralInfo[specMisInfo.Name] = specMisInfo;

            }

            return spectralInfo;

        }


        // PULL DEVICE SPECIFIC COEFFICIENTS !

        private Dictionary<string, ModuleType> GetModuleData()
        {

            // A fresh map is read on every call, which is why the double-click handler's two calls
            // return independent dictionaries.
            var modInfo = new Dictionary<string,ModuleType>();

            string modQuery = "select MODULE_TYPE_ID, MODULE_TYPE_NAME, ISC_TEMP_COEFFICIENT, VOC_TEMP_COEFFICIENT, PMAX_TEMP_COEFFICIENT, IS_DUT, IS_REF\r\n" +
                                "                                from MODULE_TYPE";
            var dd = new DataStore(_dl, modQuery);
			int numRows = dd.Retrieve();


            for (int i = 0; i < numRows; i++)
            {
                var modinfo2 = new ModuleType();
                // An id of -1 marks a row whose MODULE_TYPE_ID was null.
                modinfo2.ModuleTypeId = dd.GetInt("MODULE_TYPE_ID", i, -1);
                modinfo2.ModuleTypeName = dd.GetString("MODULE_TYPE_NAME",i, "");
                modinfo2.Isc = dd.GetDouble("ISC_TEMP_COEFFICIENT", i, -1);
                modinfo2.Voc = dd.GetDouble("VOC_TEMP_COEFFICIENT", i, -1);
                modinfo2.Mpp = dd.GetDouble("PMAX_TEMP_COEFFICIENT", i, -1);
                modinfo2.IsDut = dd.GetBoolean("IS_DUT", i, false);
                modinfo2.IsRef = dd.GetBoolean("IS_REF", i, false);

                // Rows are keyed by type name, so a duplicate name keeps only the last row. Null
                // columns fall back to -1, which would then be used as a coefficient.
                modInfo[modinfo2.ModuleTypeName] = modinfo2;
            }

            return modInfo;


        }

        /// <summary>
        /// This returns the calibrated Isc of the newest reference record of this module type at or
        /// before the DUT timestamp. It returns 0 and shows a message when none exists, and the
        /// caller then stops.
        /// </summary>
        private double GetReferenceIsc(int modid, DateTime DUTdata)
        {

            double reference_isc;

            // The bound is the DUT result's own timestamp, so a reference record saved after that
            // measurement is not used for it.
            string refQuery = "Select Top 1 a.REFERENCE_DATA_ID, a.MODULE_TYPE_ID, a.REFERENCE_DATA_TIMESTAMP, a.IV_RESULT_ID, a.CALIBRATED_ISC \r\n" +
                                "                                From MOD_CAL_REFERENCE_DATA a\r\n" +
                                "                                where a.MODULE_TYPE_ID = @0\r\n" +
                                "                                and a.REFERENCE_DATA_TIMESTAMP <= @1\r\n" +
                                "                                order by a.REFERENCE_DATA_TIMESTAMP desc ";


            var dd = new DataStore(_dl, refQuery);

            // to not go with out of range indices


            if (dd.Retrieve(modid, DUTdata) >= 1)
            {
                // A null CALIBRATED_ISC comes back as -1 rather than 0.
                reference_isc = dd.GetDouble("CALIBRATED_ISC", 0, -1);
            }
            else
            {
                reference_isc = 0;
                MessageBox.Show("No Reference Device Found");
            }

            return reference_isc;
        }

        //Save as Reference Device

        private void buttonsaverefdevice_Click(object sender, EventArgs e)
        {


            //Ask a Question

            if (MessageBox.Show("Would you like to save the current DUT as a reference device?","Confirm Save", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // The record is keyed by the DUT type's id. GetReferenceIsc later looks it up by
                // the chosen reference type's id, so the type needs IS_REF set to be offered in
                // that box.
                string selectedModuleType = comboBoxModType.SelectedItem.ToString();
                var modInfo = GetModuleData()[selectedModuleType];


                //query to insert data into the database in column order with values in the right place

                ListView.SelectedListViewItemCollection currentselection = listViewIvResults.SelectedItems;

                // The first selected IV result supplies both the id and the timestamp stored with
                // the reference.
                int ivResultId = int.Parse(currentselection[0].SubItems[0].Text);
                // The stored timestamp is the measurement time from the results list, not the time
                // of saving. It is what GetReferenceIsc compares against later DUT timestamps.
                DateTime refTimestamp = DateTime.Parse(currentselection[0].SubItems[1].Text);

				// This reads the STC Isc cell, so a curve must have been corrected with a
				// double-click first. Otherwise the row or its column does not exist and the parse
				// throws.
				double corrIsc = double.Parse(listViewSelectedCurve.Items[1].SubItems[2].Text);

                string savefilequery = "insert into MOD_CAL_REFERENCE_DATA(MODULE_TYPE_ID, REFERENCE_DATA_TIMESTAMP, IV_RESULT_ID, CALIBRATED_ISC )\r\n" +
                                    "                                    VALUES(@0, @1, @2, @3 );";
                
                // The values bind to @0 to @3 in the order of the insert's column list.
                _dl.InsertRecord(savefilequery, modInfo.ModuleTypeId, refTimestamp, ivResultId, corrIsc);

                
             }

        
        }
		

		private void buttonFull_Click(object sender, EventArgs e)
		{
			// The full report uses a different template from the basic one, but the same
			// substitution and output path.
			string templatePath = @"C:\Fenmelin\ModCal\Fenmelin ModCal Template Full Report.rtf";
			GenerateReport(templatePath);
		}

		private void buttonBasic_Click(object sender, EventArgs e)
		{
			// Both buttons differ only in the template they pass to GenerateReport.
			string templatePath = @"C:\Fenmelin\ModCal\Fenmelin ModCal Template.rtf";

			GenerateReport(templatePath);
		}

		private void GenerateReport(string templatePath)
		{
			try
			{
				// The selected result id and the DUT id together form the output file name. Saving
				// the same pair again overwrites the earlier report.
				string selection = listViewIvResults.SelectedItems[0].SubItems[0].Text;
				// This timestamp is printed as the calibration date in _CalDate_.
				var date = DateTime.Parse(this.listViewIvResults.SelectedItems[0].SubItems[1].Text);

				// These indexes follow the curve table layout. Column 2 is the STC value and
				// column 1 the measured value.
				double isc_stc = double.Parse(this.listViewSelectedCurve.Items[1].SubItems[2].Text);
				double voc_stc = double.Parse(this.listViewSelectedCurve.Items[2].SubItems[2].Text);
				double pmax_stc = double.Parse(this.listViewSelectedCurve.Items[3].SubItems[2].Text);

				double isc_measured = double.Parse(this.listViewSelectedCurve.Items[1].SubItems[1].Text);
				double voc_measured = double.Parse(this.listViewSelectedCurve.Items[2].SubItems[1].Text);
				double pmax_measured = double.Parse(this.listViewSelectedCurve.Items[3].SubItems[1].Text);
				// Irradiance is read from the Measured column of row 6, which holds the value
				// actually used, not the 1000 target.
				double irradiance = double.Parse(this.listViewSelectedCurve.Items[6].SubItems[1].Text);

				double temp = double.Parse(this.listViewSelectedCurve.Items[0].SubItems[1].Text);

				string dutid = DUTID.Text;


				// Open the file for reading
				System.IO.StreamReader sr = new System.IO.StreamReader(templatePath);
				// The whole template is read into memory. A missing file throws and is reported by
				// the catch.
				string reportText = sr.ReadToEnd();
				sr.Close();

				// Placeholders are replaced by plain text substitution. A marker that is missing
				// from the template is simply left out of the output without any error.
				reportText = reportText.Replace("_stcisc_", string.Format("{0:##0.000}", isc_stc));
				reportText = reportText.Replace("_stcvoc_", string.Format("{0:##0.000}", voc_stc));
				reportText = reportText.Replace("_stcpmax_", string.Format("{0:##0.000}", pmax_stc));

				reportText = reportText.Replace("_measuredisc_", string.Format("{0:##0.000}", isc_measured));
				reportText = reportText.Replace("_measuredvoc_", string.Format("{0:##0.000}", voc_measured));
				reportText = reportText.Replace("_measuredpmax_", string.Format("{0:##0.000}", pmax_measured));


				// Irradiance is printed with no decimals and temperature with two decimals. The
				// electrical values are printed with three decimals.
				reportText = reportText.Replace("_irradiance_", string.Format("{0:0}", irradiance));
				reportText = reportText.Replace("_temp_", string.Format("{0:0.00}", temp));


				// reportform is null until Report Information has been opened. In that case this
				// line throws and the catch shows the error, so no file is written.
				reportText = reportText.Replace("_ModuleSN_", reportform.textBoxModuleSN.Text);
				reportText = reportText.Replace("_RequestorPO_", reportform.textBoxRequestorPO.Text);
				reportText = reportText.Replace("_RequestorEmail_", reportform.textBoxRequestorEmail.Text);
				reportText = reportText.Replace("_RequestorCompany_", reportform.textBoxRequestorCompany.Text);
				reportText = reportText.Replace("_RequestorName_", reportform.textBoxRequestorName.Text);
				reportText = reportText.Replace("_PreparedbyEmail_", reportform.textBoxPreparedByEmail.Text);
				reportText = reportText.Replace("_PreparedbyName_", reportform.textBoxPreparedByName.Text);
				// The report date is the moment of generation, in short date format for the
				// current culture.
				reportText = reportText.Replace("_ReportDate_", DateTime.Now.ToShortDateString());
				reportText = reportText.Replace("_CalDate_", date.ToShortDateString());
				reportText = reportText.Replace("_CalReport_", reportform.textBoxCalReportNumber.Text);

					// File Path for Saving to
				string file_save = "C:\\Fenmelin\\ModCal\\" + dutid + "_ID" + selection + ".rtf";

				// WriteAllText creates the file or replaces an existing one.
				System.IO.File.WriteAllText( file_save, reportText);
			}
			catch (Exception f)
			{
				MessageBox.Show("Error: " + f.ToString());
			}

			}

		private void ModCalReporter_Load(object sender, EventArgs e)
		{
			// The version string is set on Load, after the constructor has already queried the
			// database.
			VersionLabel.Text = "Fenmelin ModCal Reporter | " + FenmelinVersion.GetVersion();
		}

		private void moduleTypesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The drop-downs are reloaded after the dialog closes so that new or renamed types can
			// be selected.
			Modcal_Reporter.EditModuleTypes am = new Modcal_Reporter.EditModuleTypes(_dl);
			am.ShowDialog();
			// The drop-downs are reloaded even when the dialog was cancelled.
			UpdateDropDowns();
		}

		private void spectralMismatchesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Modcal_Reporter.EditSpectralMismatchTypes editor = new Modcal_Reporter.EditSpectralMismatchTypes(_dl);
			editor.ShowDialog();
			// Reloading clears all three boxes, so the current mismatch choice must be made again
			// after editing.
			UpdateDropDowns();
		}

		private void UpdateDropDowns()
		{
			try
			{
				// The combo boxes are emptied before the lists are reloaded, so edits made in the
				// setup dialogs do not leave duplicates. Only types flagged IS_DUT or IS_REF
				// appear in their respective boxes.
				List<ComboBox> comboBoxes = new List<ComboBox>{comboBoxModType, comboBoxRefModType, comboBoxSpectral};
				// All three boxes are cleared, including the spectral one, so every selection made
				// earlier is dropped.
				comboBoxes.ForEach(s => s.Items.Clear());
				comboBoxes.ForEach(s => s.Text = "");
				var moduleTypes = GetModuleData();
				// The types are filtered by flag. A type with both flags appears in both boxes.
				var module = moduleTypes.Where(s => s.Value.IsDut).ToList();
				var refs = moduleTypes.Where(s => s.Value.IsRef);
				comboBoxModType.Items.AddRange(module.Select(s => s.Value.ModuleTypeName).ToArray());
				comboBoxRefModType.Items.AddRange(refs.Select(s => s.Value.ModuleTypeName).ToArray());

				var specMis = GetSpectralMismatches();
				// The names come from dictionary keys, so each name is listed once.
				comboBoxSpectral.Items.AddRange(specMis.Select(s => s.Value.Name).ToArray());
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}

		/// <summary>
		/// This container holds designer components and is disposed with the form.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			// Only managed disposal releases the components, and the base Form disposes its child
			// controls.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the controls, sets their layout and wires the handlers. comboBoxRefChannel is
		/// filled with Cell followed by 1 to 6, which gives the index meaning used in the
		/// double-click handler. The form's own MouseDoubleClick and CalDate.ValueChanged reuse the
		/// result-list and refresh handlers.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModCalReporter));
			this.buttonReportInfo = new System.Windows.Forms.Button();
			this.buttonGo = new System.Windows.Forms.Button();
			this.buttonBasic = new System.Windows.Forms.Button();
			this.buttonFull = new System.Windows.Forms.Button();
			this.labelDUTID = new System.Windows.Forms.Label();
			this.zedGraphControl1 = new ZedGraph.ZedGraphControl();
			this.listViewSelectedCurve = new System.Windows.Forms.ListView();
			this.Parameter = new System.Windows.Forms.ColumnHeader();
			this.Measured = new System.Windows.Forms.ColumnHeader();
			this.STC = new System.Windows.Forms.ColumnHeader();
			this.labelSelectedIVCurve = new System.Windows.Forms.Label();
			this.labelDUTIVResults = new System.Windows.Forms.Label();
			this.listViewIvResults = new System.Windows.Forms.ListView();
			this.IVResultID = new System.Windows.Forms.ColumnHeader();
			this.Timestamp = new System.Windows.Forms.ColumnHeader();
			this.Temperature = new System.Windows.Forms.ColumnHeader();
			this.DUTIsc = new System.Windows.Forms.ColumnHeader();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.setupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.moduleTypesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.comboBoxRefModType = new System.Windows.Forms.ComboBox();
			this.labelRefType = new System.Windows.Forms.Label();
			this.comboBoxModType = new System.Windows.Forms.ComboBox();
			this.labelDUTType = new System.Windows.Forms.Label();
			this.comboBoxRefChannel = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.comboBoxSpectral = new System.Windows.Forms.ComboBox();
			this.labelSpectral = new System.Windows.Forms.Label();
			this.buttonsaverefdevice = new System.Windows.Forms.Button();
			this.VersionLabel = new System.Windows.Forms.Label();
			this.CalDate = new System.Windows.Forms.DateTimePicker();
			this.DateofCal = new System.Windows.Forms.Label();
			this.DUTID = new System.Windows.Forms.ComboBox();
			this.spectralMismatchesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.menuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonReportInfo
			// 
			this.buttonReportInfo.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonReportInfo.Location = new System.Drawing.Point(1100, 41);
			this.buttonReportInfo.Name = "buttonReportInfo";
			this.buttonReportInfo.Size = new System.Drawing.Size(75, 54);
			this.buttonReportInfo.TabIndex = 2;
			this.buttonReportInfo.Text = "Report Information";
			this.buttonReportInfo.UseVisualStyleBackColor = true;
			this.buttonReportInfo.Click += new System.EventHandler(this.buttonReportInfo_Click);
			// 
			// buttonGo
			// 
			this.buttonGo.Location = new System.Drawing.Point(1019, 41);
			this.buttonGo.Name = "buttonGo";
			this.buttonGo.Size = new System.Drawing.Size(75, 54);
			this.buttonGo.TabIndex = 3;
			this.buttonGo.Text = "GO";
			this.buttonGo.UseVisualStyleBackColor = true;
			this.buttonGo.Click += new System.EventHandler(this.buttonGo_Click);
			// 
			// buttonBasic
			// 
			this.buttonBasic.Location = new System.Drawing.Point(1181, 41);
			this.buttonBasic.Name = "buttonBasic";
			this.buttonBasic.Size = new System.Drawing.Size(75, 54);
			this.buttonBasic.TabIndex = 4;
			this.buttonBasic.Text = "Create Basic Report";
			this.buttonBasic.UseVisualStyleBackColor = true;
			this.buttonBasic.Click += new System.EventHandler(this.buttonBasic_Click);
			// 
			// buttonFull
			// 
			this.buttonFull.Location = new System.Drawing.Point(1262, 41);
			this.buttonFull.Name = "buttonFull";
			this.buttonFull.Size = new System.Drawing.Size(75, 54);
			this.buttonFull.TabIndex = 5;
			this.buttonFull.Text = "Create Full Report";
			this.buttonFull.UseVisualStyleBackColor = true;
			this.buttonFull.Click += new System.EventHandler(this.buttonFull_Click);
			// 
			// labelDUTID
			// 
			this.labelDUTID.AutoSize = true;
			this.labelDUTID.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelDUTID.Location = new System.Drawing.Point(318, 41);
			this.labelDUTID.Name = "labelDUTID";
			this.labelDUTID.Size = new System.Drawing.Size(53, 16);
			this.labelDUTID.TabIndex = 6;
			this.labelDUTID.Text = "DUT ID";
			// 
			// zedGraphControl1
			// 
			this.zedGraphControl1.Location = new System.Drawing.Point(639, 135);
			this.zedGraphControl1.Name = "zedGraphControl1";
			this.zedGraphControl1.ScrollGrace = 0D;
			this.zedGraphControl1.ScrollMaxX = 0D;
			this.zedGraphControl1.ScrollMaxY = 0D;
			this.zedGraphControl1.ScrollMaxY2 = 0D;
			this.zedGraphControl1.ScrollMinX = 0D;
			this.zedGraphControl1.ScrollMinY = 0D;
			this.zedGraphControl1.ScrollMinY2 = 0D;
			this.zedGraphControl1.Size = new System.Drawing.Size(698, 515);
			this.zedGraphControl1.TabIndex = 8;
			// 
			// listViewSelectedCurve
			// 
			this.listViewSelectedCurve.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.Parameter,
			this.Measured,
			this.STC});
			this.listViewSelectedCurve.Location = new System.Drawing.Point(114, 526);
			this.listViewSelectedCurve.Name = "listViewSelectedCurve";
			this.listViewSelectedCurve.Size = new System.Drawing.Size(379, 164);
			this.listViewSelectedCurve.TabIndex = 9;
			this.listViewSelectedCurve.UseCompatibleStateImageBehavior = false;
			this.listViewSelectedCurve.View = System.Windows.Forms.View.Details;
			// 
			// Parameter
			// 
			this.Parameter.Text = "Parameter";
			this.Parameter.Width = 115;
			// 
			// Measured
			// 
			this.Measured.Text = "Measured";
			this.Measured.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.Measured.Width = 124;
			// 
			// STC
			// 
			this.STC.Text = "STC";
			this.STC.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.STC.Width = 106;
			// 
			// labelSelectedIVCurve
			// 
			this.labelSelectedIVCurve.AutoSize = true;
			this.labelSelectedIVCurve.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelSelectedIVCurve.Location = new System.Drawing.Point(202, 496);
			this.labelSelectedIVCurve.Name = "labelSelectedIVCurve";
			this.labelSelectedIVCurve.Size = new System.Drawing.Size(181, 18);
			this.labelSelectedIVCurve.TabIndex = 10;
			this.labelSelectedIVCurve.Text = "Selected IV Curve Data";
			this.labelSelectedIVCurve.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelDUTIVResults
			// 
			this.labelDUTIVResults.AutoSize = true;
			this.labelDUTIVResults.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelDUTIVResults.Location = new System.Drawing.Point(234, 135);
			this.labelDUTIVResults.Name = "labelDUTIVResults";
			this.labelDUTIVResults.Size = new System.Drawing.Size(123, 18);
			this.labelDUTIVResults.TabIndex = 12;
			this.labelDUTIVResults.Text = "DUT IV Results";
			this.labelDUTIVResults.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// listViewIvResults
			// 
			this.listViewIvResults.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.IVResultID,
			this.Timestamp,
			this.Temperature,
			this.DUTIsc});
			this.listViewIvResults.Location = new System.Drawing.Point(65, 168);
			this.listViewIvResults.Name = "listViewIvResults";
			this.listViewIvResults.Size = new System.Drawing.Size(481, 312);
			this.listViewIvResults.TabIndex = 11;
			this.listViewIvResults.UseCompatibleStateImageBehavior = false;
			this.listViewIvResults.View = System.Windows.Forms.View.Details;
			this.listViewIvResults.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listViewIvResults_MouseDoubleClick);
			// 
			// IVResultID
			// 
			this.IVResultID.Text = "IV Result ID";
			this.IVResultID.Width = 104;
			// 
			// Timestamp
			// 
			this.Timestamp.Text = "Timestamp";
			this.Timestamp.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.Timestamp.Width = 146;
			// 
			// Temperature
			// 
			this.Temperature.Text = "Temperature";
			this.Temperature.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.Temperature.Width = 98;
			// 
			// DUTIsc
			// 
			this.DUTIsc.Text = "DUT Isc";
			this.DUTIsc.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.DUTIsc.Width = 123;
			// 
			// menuStrip1
			// 
			this.menuStrip1.BackColor = System.Drawing.SystemColors.ControlDark;
			this.menuStrip1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.fileToolStripMenuItem,
			this.dataToolStripMenuItem,
			this.setupToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(1369, 24);
			this.menuStrip1.TabIndex = 13;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.BackColor = System.Drawing.SystemColors.Control;
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.exitToolStripMenuItem});
			this.fileToolStripMenuItem.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.fileToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
			this.fileToolStripMenuItem.Text = "File";
			// 
			// exitToolStripMenuItem
			// 
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			this.exitToolStripMenuItem.Size = new System.Drawing.Size(96, 22);
			this.exitToolStripMenuItem.Text = "Exit";
			this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
			// 
			// dataToolStripMenuItem
			// 
			this.dataToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.refreshToolStripMenuItem});
			this.dataToolStripMenuItem.Name = "dataToolStripMenuItem";
			this.dataToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
			this.dataToolStripMenuItem.Text = "Data";
			// 
			// refreshToolStripMenuItem
			// 
			this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
			this.refreshToolStripMenuItem.Size = new System.Drawing.Size(102, 22);
			this.refreshToolStripMenuItem.Text = "Refresh";
			this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
			// 
			// setupToolStripMenuItem
			// 
			this.setupToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.moduleTypesToolStripMenuItem,
			this.spectralMismatchesToolStripMenuItem});
			this.setupToolStripMenuItem.Name = "setupToolStripMenuItem";
			this.setupToolStripMenuItem.Size = new System.Drawing.Size(42, 20);
			this.setupToolStripMenuItem.Text = "Setup";
			// 
			// moduleTypesToolStripMenuItem
			// 
			this.moduleTypesToolStripMenuItem.Name = "moduleTypesToolStripMenuItem";
			this.moduleTypesToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
			this.moduleTypesToolStripMenuItem.Text = "Module Types";
			this.moduleTypesToolStripMenuItem.Click += new System.EventHandler(this.moduleTypesToolStripMenuItem_Click);
			// 
			// comboBoxRefModType
			// 
			this.comboBoxRefModType.FormattingEnabled = true;
			this.comboBoxRefModType.Location = new System.Drawing.Point(670, 60);
			this.comboBoxRefModType.Name = "comboBoxRefModType";
			this.comboBoxRefModType.Size = new System.Drawing.Size(108, 21);
			this.comboBoxRefModType.TabIndex = 16;
			// 
			// labelRefType
			// 
			this.labelRefType.AutoSize = true;
			this.labelRefType.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelRefType.Location = new System.Drawing.Point(667, 25);
			this.labelRefType.Name = "labelRefType";
			this.labelRefType.Size = new System.Drawing.Size(122, 32);
			this.labelRefType.TabIndex = 17;
			this.labelRefType.Text = "Reference Module \r\n            Type";
			// 
			// comboBoxModType
			// 
			this.comboBoxModType.FormattingEnabled = true;
			this.comboBoxModType.Location = new System.Drawing.Point(454, 60);
			this.comboBoxModType.Name = "comboBoxModType";
			this.comboBoxModType.Size = new System.Drawing.Size(102, 21);
			this.comboBoxModType.TabIndex = 1;
			// 
			// labelDUTType
			// 
			this.labelDUTType.AutoSize = true;
			this.labelDUTType.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelDUTType.Location = new System.Drawing.Point(458, 25);
			this.labelDUTType.Name = "labelDUTType";
			this.labelDUTType.Size = new System.Drawing.Size(88, 32);
			this.labelDUTType.TabIndex = 7;
			this.labelDUTType.Text = "DUT Module \r\n       Type";
			// 
			// comboBoxRefChannel
			// 
			this.comboBoxRefChannel.FormattingEnabled = true;
			this.comboBoxRefChannel.Items.AddRange(new object[] {
			"Cell",
			"1",
			"2",
			"3",
			"4",
			"5",
			"6"});
			this.comboBoxRefChannel.Location = new System.Drawing.Point(580, 60);
			this.comboBoxRefChannel.Name = "comboBoxRefChannel";
			this.comboBoxRefChannel.Size = new System.Drawing.Size(68, 21);
			this.comboBoxRefChannel.TabIndex = 19;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(577, 25);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(71, 32);
			this.label1.TabIndex = 20;
			this.label1.Text = "Reference\r\n  Channel";
			// 
			// comboBoxSpectral
			// 
			this.comboBoxSpectral.FormattingEnabled = true;
			this.comboBoxSpectral.Location = new System.Drawing.Point(798, 60);
			this.comboBoxSpectral.Name = "comboBoxSpectral";
			this.comboBoxSpectral.Size = new System.Drawing.Size(136, 21);
			this.comboBoxSpectral.TabIndex = 21;
			// 
			// labelSpectral
			// 
			this.labelSpectral.AutoSize = true;
			this.labelSpectral.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelSpectral.Location = new System.Drawing.Point(801, 39);
			this.labelSpectral.Name = "labelSpectral";
			this.labelSpectral.Size = new System.Drawing.Size(118, 16);
			this.labelSpectral.TabIndex = 22;
			this.labelSpectral.Text = "Spectral Mismatch";
			// 
			// buttonsaverefdevice
			// 
			this.buttonsaverefdevice.Location = new System.Drawing.Point(499, 556);
			this.buttonsaverefdevice.Name = "buttonsaverefdevice";
			this.buttonsaverefdevice.Size = new System.Drawing.Size(89, 51);
			this.buttonsaverefdevice.TabIndex = 23;
			this.buttonsaverefdevice.Text = "Save as\r\nReference Device";
			this.buttonsaverefdevice.UseVisualStyleBackColor = true;
			this.buttonsaverefdevice.Click += new System.EventHandler(this.buttonsaverefdevice_Click);
			// 
			// VersionLabel
			// 
			this.VersionLabel.AutoSize = true;
			this.VersionLabel.Location = new System.Drawing.Point(816, 677);
			this.VersionLabel.Name = "VersionLabel";
			this.VersionLabel.Size = new System.Drawing.Size(35, 13);
			this.VersionLabel.TabIndex = 24;
			this.VersionLabel.Text = "label2";
			// 
			// CalDate
			// 
			this.CalDate.Location = new System.Drawing.Point(44, 61);
			this.CalDate.Name = "CalDate";
			this.CalDate.Size = new System.Drawing.Size(200, 20);
			this.CalDate.TabIndex = 25;
			this.CalDate.ValueChanged += new System.EventHandler(this.refreshToolStripMenuItem_Click);
			// 
			// DateofCal
			// 
			this.DateofCal.AutoSize = true;
			this.DateofCal.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.DateofCal.Location = new System.Drawing.Point(83, 41);
			this.DateofCal.Name = "DateofCal";
			this.DateofCal.Size = new System.Drawing.Size(118, 16);
			this.DateofCal.TabIndex = 26;
			this.DateofCal.Text = "Date of Calibration";
			// 
			// DUTID
			// 
			this.DUTID.FormattingEnabled = true;
			this.DUTID.Location = new System.Drawing.Point(264, 60);
			this.DUTID.Name = "DUTID";
			this.DUTID.Size = new System.Drawing.Size(165, 21);
			this.DUTID.TabIndex = 27;
			// 
			// spectralMismatchesToolStripMenuItem
			// 
			this.spectralMismatchesToolStripMenuItem.Name = "spectralMismatchesToolStripMenuItem";
			this.spectralMismatchesToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
			this.spectralMismatchesToolStripMenuItem.Text = "Spectral Mismatches";
			this.spectralMismatchesToolStripMenuItem.Click += new System.EventHandler(this.spectralMismatchesToolStripMenuItem_Click);
			// 
			// ModCalReporter
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1369, 729);
			this.Controls.Add(this.DUTID);
			this.Controls.Add(this.DateofCal);
			this.Controls.Add(this.CalDate);
			this.Controls.Add(this.VersionLabel);
			this.Controls.Add(this.buttonsaverefdevice);
			this.Controls.Add(this.labelSpectral);
			this.Controls.Add(this.comboBoxSpectral);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboBoxRefChannel);
			this.Controls.Add(this.labelRefType);
			this.Controls.Add(this.comboBoxRefModType);
			this.Controls.Add(this.labelDUTIVResults);
			this.Controls.Add(this.listViewIvResults);
			this.Controls.Add(this.labelSelectedIVCurve);
			this.Controls.Add(this.listViewSelectedCurve);
			this.Controls.Add(this.zedGraphControl1);
			this.Controls.Add(this.labelDUTType);
			this.Controls.Add(this.labelDUTID);
			this.Controls.Add(this.buttonFull);
			this.Controls.Add(this.buttonBasic);
			this.Controls.Add(this.buttonGo);
			this.Controls.Add(this.buttonReportInfo);
			this.Controls.Add(this.comboBoxModType);
			this.Controls.Add(this.menuStrip1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "ModCalReporter";
			this.Text = "ModCalReporter";
			this.Load += new System.EventHandler(this.ModCalReporter_Load);
			this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listViewIvResults_MouseDoubleClick);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Button buttonReportInfo;
		private System.Windows.Forms.Button buttonGo;
		private System.Windows.Forms.Button buttonBasic;
		private System.Windows.Forms.Button buttonFull;
		private System.Windows.Forms.Label labelDUTID;
		private ZedGraph.ZedGraphControl zedGraphControl1;
		/// <summary>
		/// Its three columns, Parameter, Measured and STC, give the sub-item indexes 0, 1 and 2
		/// that the save and report code read back.
		/// </summary>
		private System.Windows.Forms.ListView listViewSelectedCurve;
		private System.Windows.Forms.ColumnHeader Parameter;
		private System.Windows.Forms.ColumnHeader Measured;
		private System.Windows.Forms.ColumnHeader STC;
		private System.Windows.Forms.Label labelSelectedIVCurve;
		private System.Windows.Forms.Label labelDUTIVResults;
		/// <summary>
		/// The selection in this list supplies the result id and timestamp for curve translation,
		/// saving and report naming.
		/// </summary>
		private System.Windows.Forms.ListView listViewIvResults;
		private System.Windows.Forms.ColumnHeader IVResultID;
		private System.Windows.Forms.ColumnHeader Timestamp;
		private System.Windows.Forms.ColumnHeader Temperature;
		private System.Windows.Forms.ColumnHeader DUTIsc;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		private System.Windows.Forms.ComboBox comboBoxRefModType;
		private System.Windows.Forms.Label labelRefType;
		private System.Windows.Forms.ComboBox comboBoxModType;
		private System.Windows.Forms.Label labelDUTType;
		/// <summary>
		/// The selected index is taken directly as the reference channel number, with 0 reserved
		/// for Cell.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxRefChannel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboBoxSpectral;
		private System.Windows.Forms.Label labelSpectral;
		private System.Windows.Forms.Button buttonsaverefdevice;
		private System.Windows.Forms.Label VersionLabel;
		private System.Windows.Forms.DateTimePicker CalDate;
		private System.Windows.Forms.Label DateofCal;
		/// <summary>
		/// Bound to the DUT ids for the picked date. Its text is both the GO query argument and
		/// part of the report file name.
		/// </summary>
		private System.Windows.Forms.ComboBox DUTID;
		private System.Windows.Forms.ToolStripMenuItem dataToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem setupToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem moduleTypesToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem spectralMismatchesToolStripMenuItem;
    }
}
