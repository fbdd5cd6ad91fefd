using System;
using System.Drawing;
using System.Windows.Forms;
using Fenmelin.Database;

namespace Fenmelin.Modcal_Reporter
{
    /// <summary>
    /// Edits the rows of one table in a DataWindow: rows are added in the grid's new row and
    /// deleted with the Delete key; File ▸ Save writes the changes.
    /// </summary>
    public class TableEditor : Form
    {
        public DataWindow dwTable = new DataWindow { Dock = DockStyle.Fill };

        public TableEditor(BaseDb dl, string title, string query, string idColumn, string table)
        {
            Text = title;
            ClientSize = new Size(760, 320);
            var menu = new MenuStrip();
            var file = new ToolStripMenuItem("File");
            file.DropDownItems.Add("Save", null, (s, e) =>
            {
                try
                {
                    dwTable.Save();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error saving: " + ex.Message);
                }
            });
            file.DropDownItems.Add("Exit", null, (s, e) => Close());
            menu.Items.Add(file);
            Controls.Add(dwTable);
            Controls.Add(menu);
            MainMenuStrip = menu;

            dwTable.Initialize(dl, query);
            dwTable.HideColumns(idColumn);
            dwTable.SetPrimaryKey(idColumn);
            dwTable.SetUpdateTable(table);
            dwTable.Retrieve();
        }
    }

    /// <summary>
    /// The module types with their temperature coefficients; IS_DUT and IS_REF (1 or 0) put a
    /// type in the DUT and reference lists.
    /// </summary>
    public class EditModuleTypes : TableEditor
    {
        public EditModuleTypes(BaseDb dl)
            : base(dl, "Module Types",
                "select MODULE_TYPE_ID, MODULE_TYPE_NAME, ISC_TEMP_COEFFICIENT, VOC_TEMP_COEFFICIENT, PMAX_TEMP_COEFFICIENT, IS_DUT, IS_REF from MODULE_TYPE",
                "MODULE_TYPE_ID", "MODULE_TYPE")
        {
        }
    }

    /// <summary>
    /// The spectral mismatch factors the measured Isc is divided by.
    /// </summary>
    public class EditSpectralMismatchTypes : TableEditor
    {
        public EditSpectralMismatchTypes(BaseDb dl)
            : base(dl, "Spectral Mismatches",
                "select SPECTRAL_MISMATCH_ID, SPECTRAL_MISMATCH_NAME, SPECTRAL_MISMATCH_VALUE from SPECTRAL_MISMATCH",
                "SPECTRAL_MISMATCH_ID", "SPECTRAL_MISMATCH")
        {
        }
    }
}
