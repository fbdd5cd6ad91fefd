/*
 * Lets the user view and edit the ten recipe-name slots of one chamber's PLC. The constructor
 * fills all ten combo boxes with the same list from Recipe.GetRecipeNames. Upload copies the
 * chamber's current names into the boxes in slot order, and Download sends the ten box texts back
 * in that order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Fenmelin {
  public partial class RecipeSettingsForm : Form {
    private Chamber chamber;
    /// <summary>
    /// Index 0 is comboBoxRecipe1. Both handlers walk this array in order, so position i is the
    /// chamber's i-th name.
    /// </summary>
    private ComboBox[] recipeNames;

    #region constructor

    public RecipeSettingsForm(Chamber chamber) {
      this.chamber = chamber;
      InitializeComponent();
      Text += " - " + chamber.Name;
      int numRecipeNames = 10;
      recipeNames = new ComboBox[numRecipeNames];
      recipeNames[0] = comboBoxRecipe1;
      recipeNames[1] = comboBoxRecipe2;
      recipeNames[2] = comboBoxRecipe3;
      recipeNames[3] = comboBoxRecipe4;
      recipeNames[4] = comboBoxRecipe5;
      recipeNames[5] = comboBoxRecipe6;
      recipeNames[6] = comboBoxRecipe7;
      recipeNames[7] = comboBoxRecipe8;
      recipeNames[8] = comboBoxRecipe9;
      recipeNames[9] = comboBoxRecipe10;
      List<string> availableRecipes = Recipe.GetRecipeNames(chamber.Dl, true, true);
      foreach (ComboBox comboBox in recipeNames) {
        foreach (string recipeName in availableRecipes) {
          // Every box gets the same items. Download reads each box's Text rather than its selected
          // item.
          comboBox.Items.Add(recipeName);
        }
      }
    }

    #endregion constructor
    #region event handlers

    private void buttonUpload_Click(object sender, EventArgs e) {
      try {
        Cursor = Cursors.WaitCursor;
        IEnumerable<string> systemRecipeNames = chamber.GetSystemRecipeNames();
        int i = 0;
        foreach (string recipeName in systemRecipeNames) {
          // Slots fill from the first. If fewer names come back, the later boxes keep their
          // previous text.
          recipeNames[i++].Text = recipeName;
        }
        Cursor = Cursors.Default;
      } catch (Exception ex) {
        new FenmelinException(ex);
        // The cursor is reset here as well, because the reset inside try is skipped when a call
        // throws.
        Cursor = Cursors.Default;
        MessageBox.Show("Error Communicating with PLC, check RSLinx");
      }
    }

    private void buttonClose_Click(object sender, EventArgs e) {
      Close();
    }

    private void buttonDownload_Click(object sender, EventArgs e) {
      try {
        Cursor = Cursors.WaitCursor;
        List<string> recipeNamesList = new List<string>();
        foreach (ComboBox comboBox in recipeNames) {
          // Empty boxes still add an entry, so the list always holds ten strings in slot order.
          recipeNamesList.Add(comboBox.Text);
        }
        chamber.SetSystemRecipeNames(recipeNamesList);
        Cursor = Cursors.Default;
      } catch (Exception ex) {
        new FenmelinException(ex);
        Cursor = Cursors.Default;
        MessageBox.Show("Error Communicating with PLC, check RSLinx");
      }
    }

    #endregion event handlers
  }
}
