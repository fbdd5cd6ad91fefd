using System.Windows.Forms;

namespace Fenmelin
{
    /// <summary>
    ///   The tasks of the chamber's current recipe, one row each: status image, description, time
    ///   running, planned run time and UV dose threshold. SystemsTabPage fills the cells.
    /// </summary>
    public class RecipeHolder : DataGridView
    {
        public RecipeHolder(Chamber chamber)
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            ReadOnly = true;
            RowHeadersVisible = false;
            BackgroundColor = System.Drawing.Color.White;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;

            // No image yet shows an empty cell instead of the missing-image cross.
            var status = new DataGridViewImageColumn {HeaderText = "", ImageLayout = DataGridViewImageCellLayout.Zoom, FillWeight = 20};
            status.DefaultCellStyle.NullValue = null;
            Columns.Add(status);
            Columns.Add(new DataGridViewTextBoxColumn {HeaderText = "Step", FillWeight = 60});
            Columns.Add(new DataGridViewTextBoxColumn {HeaderText = "Running", FillWeight = 40, Visible = false});
            Columns.Add(new DataGridViewTextBoxColumn {HeaderText = "Run Time", FillWeight = 40});
            // The end threshold of a task is a UV accumulation.
            Columns.Add(new DataGridViewTextBoxColumn {HeaderText = "UV Dose", FillWeight = 40, Visible = chamber.HasUvInformation});
        }
    }
}
