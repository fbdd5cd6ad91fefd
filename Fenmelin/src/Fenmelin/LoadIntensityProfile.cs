/*
 * Lets an operator pick one of the PLC's light profile slots, see and edit its name, target
 * intensity and per-ballast percentages, and download them, or move every slot to or from an XML
 * file. Slot names are read into profileNames when the dialog loads. Choosing a combo entry then
 * reads that slot's target and values by file number 200 + slot. A download writes the name,
 * target and values in that order, then rereads the names so the combo shows the new name. File
 * transfers run on a worker thread behind a progress window, and the static writer and loader take
 * the chamber and an optional progress callback instead of using form state.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace Fenmelin
{
    /// <summary>
    /// Edits the light profiles stored on the PLC: a name (ST44), a target intensity (N83) and a
    /// dim percentage per ballast (file N200 + slot), shown in the lamp grid. Profiles can also be
    /// saved to and loaded from a file in the machine parameter format.
    /// </summary>
    public class LoadIntensityProfile : BallastGridForm
    {
        /// <summary>
        /// Light profile slot n (1-based) is PLC file 200 + n; 200 itself means lights off.
        /// </summary>
        private const int LightProfileFileOffset = 200;

        private Panel panelProfile;
        private ComboBox comboBoxProfile;
        private TextBox textBoxName;
        private TextBox textBoxTarget;
        /// <summary>
        /// Names from the last read: combo index i shows profileNames[i] and stands for slot i + 1.
        /// It starts empty so nothing is indexed before the first read.
        /// </summary>
        private string[] profileNames = new string[0];

        public LoadIntensityProfile(Chamber chamber)
            : base(chamber, "Light Profiles", 50, 24)
        {
            InitializeComponent();
            AddButton("Download to PLC", buttonDownload_Click);
            AddButton("Load File...", buttonLoadFile_Click);
            AddButton("Save File...", buttonSaveFile_Click);
            AddButton("Close", (sender, e) => Close());
            // Read once the dialog shows, when the RSLinx hand-off is paused for it.
            Load += (sender, e) => readProfileNames(0);
        }

        /// <summary>
        /// Builds the top panel of profile controls. The client area grows by the panel's height,
        /// with a width of at least 545, to make room for the panel docked at the top.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelProfile = new System.Windows.Forms.Panel();
            this.comboBoxProfile = new System.Windows.Forms.ComboBox();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.textBoxTarget = new System.Windows.Forms.TextBox();
            System.Windows.Forms.Label labelProfile = new System.Windows.Forms.Label { Text = "Profile", Location = new System.Drawing.Point(6, 9), AutoSize = true };
            System.Windows.Forms.Label labelName = new System.Windows.Forms.Label { Text = "Name", Location = new System.Drawing.Point(186, 9), AutoSize = true };
            System.Windows.Forms.Label labelTarget = new System.Windows.Forms.Label { Text = "Target Intensity", Location = new System.Drawing.Point(386, 9), AutoSize = true };
            this.panelProfile.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxProfile
            // 
            this.comboBoxProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxProfile.Location = new System.Drawing.Point(50, 6);
            this.comboBoxProfile.Name = "comboBoxProfile";
            this.comboBoxProfile.Size = new System.Drawing.Size(130, 21);
            this.comboBoxProfile.SelectedIndexChanged += new System.EventHandler(this.comboBoxProfile_SelectedIndexChanged);
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(226, 6);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(150, 20);
            // 
            // textBoxTarget
            // 
            this.textBoxTarget.Location = new System.Drawing.Point(476, 6);
            this.textBoxTarget.Name = "textBoxTarget";
            this.textBoxTarget.Size = new System.Drawing.Size(60, 20);
            // 
            // panelProfile
            // 
            this.panelProfile.Controls.Add(labelProfile);
            this.panelProfile.Controls.Add(this.comboBoxProfile);
            this.panelProfile.Controls.Add(labelName);
            this.panelProfile.Controls.Add(this.textBoxName);
            this.panelProfile.Controls.Add(labelTarget);
            this.panelProfile.Controls.Add(this.textBoxTarget);
            this.panelProfile.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelProfile.Height = 33;
            this.panelProfile.Name = "panelProfile";
            // 
            // LoadIntensityProfile
            // 
            this.ClientSize = new System.Drawing.Size(Math.Max(this.ClientSize.Width, 545), this.ClientSize.Height + this.panelProfile.Height);
            this.Controls.Add(this.panelProfile);
            this.Name = "LoadIntensityProfile";
            this.panelProfile.ResumeLayout(false);
            this.panelProfile.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Maps the combo index to a PLC file number: index 0 is slot 1 and file 201, and index 4
        /// is file 205. With no selection (-1) it yields 200, the lights-off file, so callers check
        /// SelectedIndex before using it.
        /// </summary>
        private int selectedProfileFile
        {
            get { return LightProfileFileOffset + comboBoxProfile.SelectedIndex + 1; }
        }

        /// <summary>
        /// Rebuilds the combo from the chamber's names, labelled like "3 - name", and reselects
        /// selectedIndex clamped to the last entry; with 12 names and selectedIndex 15 it selects
        /// index 11. With no names the index becomes -1 and no slot is read. Failures are shown
        /// through ShowPlcError instead of being thrown.
        /// </summary>
        private void readProfileNames(int selectedIndex)
        {
            try
            {
                profileNames = chamber.GetProfileNames();
                // Clearing resets the selection to -1, so setting the index below always counts as
                // a change and rereads the slot, even when it is the same slot as before.
                comboBoxProfile.Items.Clear();
                for (int i = 0; i < profileNames.Length; i++)
                {
                    comboBoxProfile.Items.Add(string.Format("{0} - {1}", i + 1, profileNames[i]));
                }
                // Selecting a slot reads its values through comboBoxProfile_SelectedIndexChanged.
                comboBoxProfile.SelectedIndex = Math.Min(selectedIndex, profileNames.Length - 1);
            }
            catch (Exception ex)
            {
                ShowPlcError(ex);
            }
        }

        private void comboBoxProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            // -1 occurs while the list is cleared or empty, and there is then no slot to read.
            if (comboBoxProfile.SelectedIndex < 0)
            {
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                // The name comes from the cached list and is not read again from the PLC.
                textBoxName.Text = profileNames[comboBoxProfile.SelectedIndex];
                int? target = chamber.GetProfileTargetIntensity(selectedProfileFile);
                // A null target shows as a blank box, and a blank box is downloaded as null again,
                // so a missing target stays missing.
                textBoxTarget.Text = target.HasValue ? target.ToString() : "";
                float[] values = chamber.GetProfileValues(selectedProfileFile);
                // One count of the PLC range is about 0.3 %, so whole percents show every step.
                for (int i = 0; i < values.Length && i < rows * columns; i++)
                {
                    // Only as many cells as both the PLC array and the grid hold are filled. If
                    // the array is shorter than the grid, the remaining cells keep their earlier
                    // text.
                    Cell(i).Value = values[i].ToString("0");
                }
                Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                ShowPlcError(ex);
            }
        }

        private void buttonDownload_Click(object sender, EventArgs e)
        {
            // Commits a cell still being edited so its typed text is validated and sent.
            grid.EndEdit();
            int target = 0;
            // A blank target is allowed and leaves target at 0 here; only non-blank text must
            // parse as an integer.
            if (textBoxTarget.Text.Trim().Length > 0 && !int.TryParse(textBoxTarget.Text, out target))
            {
                MessageBox.Show("The target intensity must be a whole number.");
                return;
            }
            float[] values = new float[rows * columns];
            for (int i = 0; i < values.Length; i++)
            {
                // Every grid cell must parse to a number from 0 to 100 inclusive. The first bad
                // cell is selected and nothing is written while any cell is invalid.
                if (!float.TryParse(Convert.ToString(Cell(i).Value), out values[i]) || values[i] < 0 || values[i] > 100)
                {
                    grid.CurrentCell = Cell(i);
                    MessageBox.Show("Each ballast needs a percentage from 0 to 100.");
                    return;
                }
            }
            // Validation runs before this check, so with no slot selected the inputs are still
            // checked but nothing is written.
            int index = comboBoxProfile.SelectedIndex;
            if (index < 0)
            {
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                // The name is addressed by 1-based slot number, while the target and values are
                // addressed by file number.
                chamber.SetLightProfileName(textBoxName.Text, index + 1);
                chamber.SetProfileTargetIntensity(selectedProfileFile, textBoxTarget.Text.Trim().Length > 0 ? target : (int?)null);
                chamber.SetProfileValues(selectedProfileFile, values);
                Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                ShowPlcError(ex);
                return;
            }
            // Reached only when all three writes succeeded; rereads the names and the slot so the
            // combo label and grid show what the PLC now holds.
            readProfileNames(index);
        }

        private void buttonLoadFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*" };
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            XmlDocument xmlDoc = new XmlDocument();
            // Without a resolver, no external DTD or entity is fetched while the file is parsed.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(dialog.FileName);
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
                MessageBox.Show("Error reading " + dialog.FileName + ": " + ex.Message);
                return;
            }
            // The whole file is parsed before any PLC write, so an unreadable file changes
            // nothing. Errors during the download are shown after the progress window closes, and
            // slots written before the failing profile stay written.
            runWithProgress(progress => loadProfilesFromFile(xmlDoc, chamber, progress, Path.GetDirectoryName(dialog.FileName)));
            // Keeps the current slot, or the first one when none was selected, and rereads it to
            // show any values the file changed.
            readProfileNames(Math.Max(comboBoxProfile.SelectedIndex, 0));
        }

        private void buttonSaveFile_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog { Filter = "XML files (*.xml)|*.xml", DefaultExt = "xml" };
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // The file is created and filled on the worker thread, with PLC reads between the
            // writes, so an error midway leaves the file incomplete.
            runWithProgress(progress =>
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                using (XmlWriter xw = XmlWriter.Create(dialog.FileName, settings))
                {
                    xw.WriteStartDocument();
                    // loadProfilesFromFile searches ./Profiles under the document element, so a
                    // file written with this root can be read back.
                    xw.WriteStartElement("ChamberParameters");
                    writeProfiles(xw, chamber, progress);
                    xw.WriteEndElement();
                    xw.WriteEndDocument();
                }
            });
        }

        /// <summary>
        /// Runs the PLC transfer on a worker thread while a progress window is shown.
        /// </summary>
        private void runWithProgress(Action<IProgressCallback> work)
        {
            ProgressWindow window = new ProgressWindow();
            Exception error = null;
            // The worker starts from Shown, so the window exists before progress is reported. End
            // is always called, in finally, and an exception is kept in error instead of escaping
            // the thread.
            window.Shown += (sender, e) => new Thread(() =>
            {
                try
                {
                    work(window);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                finally
                {
                    ((IProgressCallback)window).End();
                }
            }) { IsBackground = true }.Start();
            // Blocks until the window closes; any captured error is then shown here on the UI
            // thread.
            window.ShowDialog(this);
            window.Dispose();
            if (error != null)
            {
                ShowPlcError(error);
            }
        }

        /// <summary>
        /// Writes the Profiles section: one Profile element per PLC slot with its name and target
        /// intensity, and one Point element per ballast with its percentage.
        /// </summary>
        public static void writeProfiles(XmlWriter writer, Chamber chamber, IProgressCallback progress)
        {
            string[] names = chamber.GetProfileNames();
            if (progress != null)
            {
                progress.Begin(0, names.Length);
                progress.SetText("Reading light profiles from PLC");
            }
            writer.WriteStartElement("Profiles");
            // Slots run from 1 to names.Length, so the names array decides how many profiles are
            // written; with 3 names, files 201, 202 and 203 are read.
            for (int slot = 1; slot <= names.Length; slot++)
            {
                int file = LightProfileFileOffset + slot;
                float[] values = chamber.GetProfileValues(file);
                if (values == null)
                {
                    // A null array fails the whole save instead of writing an empty profile.
                    throw new Exception(string.Format("Error reading light profile {0} from plc.", slot));
                }
                writer.WriteStartElement("Profile");
                writer.WriteAttributeString("index", slot.ToString());
                writer.WriteAttributeString("name", names[slot - 1]);
                int? target = chamber.GetProfileTargetIntensity(file);
                // The attribute is left out when there is no target, and the loader then keeps the
                // PLC's value.
                if (target.HasValue)
                {
                    writer.WriteAttributeString("targetIntensity", target.ToString());
                }
                for (int i = 0; i < values.Length; i++)
                {
                    writer.WriteStartElement("Point");
                    // Point indexes are 0-based, while the Profile index is the 1-based slot.
                    writer.WriteAttributeString("index", i.ToString());
                    // Current culture, as the other floats of the machine parameter file.
                    writer.WriteAttributeString("value", values[i].ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                if (progress != null)
                {
                    progress.Increment(1);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Downloads every Profile element of the file's Profiles section to its PLC slot. Point
        /// indexes must run from 0 to Count-1. A missing name or target intensity keeps the PLC's.
        /// dir is the file's folder; the points are held in the file itself, so it is not read.
        /// </summary>
        public static void loadProfilesFromFile(XmlDocument xmlDoc, Chamber chamber, IProgressCallback progress, string dir)
        {
            // Only Profile elements under a Profiles child of the root are read, so a file without
            // them downloads nothing.
            XmlNodeList profileNodes = xmlDoc.DocumentElement.SelectNodes("./Profiles/Profile");
            if (progress != null)
            {
                progress.Begin(0, profileNodes.Count);
                progress.SetText("Writing light profiles to PLC");
            }
            foreach (XmlNode profileNode in profileNodes)
            {
                // A missing or non-numeric index throws and stops the load at this profile;
                // profiles already downloaded stay written.
                int slot = Int32.Parse(profileNode.Attributes["index"].Value);
                int file = LightProfileFileOffset + slot;
                XmlNodeList pointNodes = profileNode.SelectNodes("./Point");
                // The array is sized by the number of Point elements and filled by their index
                // attributes. With 24 points, an index of 24 or more throws, and a skipped index
                // leaves 0 in its place.
                float[] values = new float[pointNodes.Count];
                foreach (XmlNode pointNode in pointNodes)
                {
                    // float.Parse uses the current culture, matching how writeProfiles formats the
                    // values.
                    values[Int32.Parse(pointNode.Attributes["index"].Value)] = float.Parse(pointNode.Attributes["value"].Value);
                }
                if (profileNode.Attributes["name"] != null)
                {
                    chamber.SetLightProfileName(profileNode.Attributes["name"].Value, slot);
                }
                if (profileNode.Attributes["targetIntensity"] != null)
                {
                    chamber.SetProfileTargetIntensity(file, Int32.Parse(profileNode.Attributes["targetIntensity"].Value));
                }
                // Values are always written, so each listed profile gets its percentages replaced
                // even when its name and target are kept.
                chamber.SetProfileValues(file, values);
                if (progress != null)
                {
                    progress.Increment(1);
                }
            }
        }
    }
}
