using System.Windows.Forms;
using Fenmelin.Properties;

namespace Fenmelin.UI
{
    /// <summary>
    ///   The main window's tab control: one SystemsTabPage per chamber.
    /// </summary>
    public class SystemsTabControl : TabControl
    {
        private MainForm _mainForm;

        public void AttachMainForm(MainForm mainForm)
        {
            _mainForm = mainForm;
            // A page shows the icon at index 0 while its chamber reports an error.
            mainForm.UserMainImages.Images.Add("StopSign", Resources.StopSign);
            ImageList = mainForm.UserMainImages;
        }

        public void AddChamber(Chamber chamber, bool allowChannelDisabling, bool enableAutomaticDutIdPopulation,
            bool enableRecipeLooping, string databaseConnectionString)
        {
            var page = new SystemsTabPage(chamber, _mainForm, allowChannelDisabling, enableAutomaticDutIdPopulation,
                databaseConnectionString, enableRecipeLooping);
            // The chamber's recipe loop waits for this page before it builds its state machine.
            chamber.SystemsTabPage = page;
            TabPages.Add(page);
        }

        public void UpdateRecipeLists()
        {
            foreach (SystemsTabPage page in TabPages)
                page.UpdateRecipeList();
        }
    }
}
