/*
 * Designer half of MainForm: declares the menu items and tab control, builds a menu strip with
 * File, Settings, Recipes and View menus, and hooks each item's Click to a handler in the events
 * half. The constructor runs InitializeComponent first, and LoadSystems, the permission pass and
 * HideChamberSpecificActions then rewrite the visibility of most items set here.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Drawing;
using log4net;
using log4net.Config;
using Fenmelin.Database;
using Fenmelin.Custom.Bravavex;
using Fenmelin.UI;
namespace Fenmelin.UI
{
    partial class MainForm
    {
        /// <summary>
        /// Owns the components created with it, here the image list, so Dispose releases them
        /// together.
        /// </summary>
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.ImageList UserMainImages;
        /// <summary>
        /// Its Height feeds MainFormResize, and HideChamberSpecificActions walks its top items to
        /// hide any menu left with no usable entries.
        /// </summary>
        private System.Windows.Forms.MenuStrip menuStripMainMenu;
        /// <summary>
        /// One tab page per chamber. SelectedTabChanged reads the chamber and view state from the
        /// selected page.
        /// </summary>
        private SystemsTabControl tabControl;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loginToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemLogout;
        private System.Windows.Forms.ToolStripMenuItem generateBravavexCsvReportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem chamberViewToolStripMenuItem;
        /// <summary>
        /// Kept opposite to chamberViewToolStripMenuItem, and its check is stored on the tab page
        /// as that page's DUT view flag.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem DutViewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem monitorBallastsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem settingsMenuItem;
        /// <summary>
        /// Sits in the Settings menu, not File, and is shown only when MANAGE_LOGINS is permitted.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem manageLoginsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem programRecipeStartTimeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem thermocoupleCalibrationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem reloadLastDUTIDsToolStripMenuItem;
        /// <summary>
        /// Starts checked, is shown only with two or more RSLinx chambers and lamp control, and its
        /// check is reloaded from the page on each tab change.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem systemEnabledToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem createProfilesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem downloadMachineParametersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uploadMachineParametersToolStripMenuItem;
        /// <summary>
        /// Needs its permission, lamp control and an IV system together, unlike the IV engineering
        /// item, which needs only the IV system.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem iVSystemIPAddressToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sensorsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem temperatureConfigurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem IVEngModetoolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ballastAddressesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pIDSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lightProfilesToolStripMenuItem;
        /// <summary>
        /// Groups the PLC dialogs such as ballast addresses and PID settings, and is shown only on
        /// chambers with lamp control.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem chamberSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem recipesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem manageRecipesToolStripMenuItem;
        /// <summary>
        /// Lives under Recipes and opens the recipe names dialog through the
        /// communication-interrupting path.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem recipesOnChamberToolStripMenuItem;
        /// <summary>
        /// Starts hidden and runs the same RecipeDownloadForm flow as
        /// downloadRecipeToolStripMenuItem, which is the item the Recipes menu shows.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDownloadRecipe;
        private System.Windows.Forms.ToolStripMenuItem downloadRecipeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem refreshRecipeNamesToolStripMenuItem;
        /// <summary>
        /// Every exception from disposing the container or the base form is swallowed, so a failure
        /// while closing never reaches the caller.
        /// </summary>
        protected override void Dispose(bool disposing) {
            try {
                // components is null until InitializeComponent has run, so this check lets a
                // partly built form still dispose.
                if (disposing && (components != null)) {
                    this.components.Dispose();
                }
                base.Dispose(disposing);
            } catch {}
        }
        /// <summary>
        /// The tab control's location and size set here are only placeholders. MainFormResize later
        /// moves it below the menu and stretches it over the client area. The visibility of many
        /// menu items is also overwritten afterwards by LoadSystems and the permission logic.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.UserMainImages = new System.Windows.Forms.ImageList(this.components);
            this.menuStripMainMenu = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loginToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.manageLoginsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemLogout = new System.Windows.Forms.ToolStripMenuItem();
            this.recipesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createProfilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.manageRecipesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshRecipeNamesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.programRecipeStartTimeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chamberSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ballastAddressesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pIDSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lightProfilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.recipesOnChamberToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDownloadRecipe = new System.Windows.Forms.ToolStripMenuItem();
            this.iVSystemIPAddressToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.thermocoupleCalibrationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sensorsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.temperatureConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.IVEngModetoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadRecipeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadMachineParametersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uploadMachineParametersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.monitorBallastsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.generateBravavexCsvReportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reloadLastDUTIDsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.systemEnabledToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControl = new Fenmelin.UI.SystemsTabControl();
            this.chamberViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DutViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStripMainMenu.SuspendLayout();
            this.SuspendLayout();
            //
            // UserMainImages
            //
            this.UserMainImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.UserMainImages.ImageSize = new System.Drawing.Size(16, 16);
            this.UserMainImages.TransparentColor = System.Drawing.Color.Transparent;
            //
            // menuStripMainMenu
            //
            this.menuStripMainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.settingsMenuItem,
            this.recipesToolStripMenuItem,
            this.viewToolStripMenuItem});
            this.menuStripMainMenu.Location = new System.Drawing.Point(0, 0);
            this.menuStripMainMenu.Name = "menuStripMainMenu";
            this.menuStripMainMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.menuStripMainMenu.Size = new System.Drawing.Size(1284, 24);
            this.menuStripMainMenu.TabIndex = 29;
            this.menuStripMainMenu.Text = "menuStrip1";
            //
            // fileToolStripMenuItem
            //
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loginToolStripMenuItem,
            this.toolStripMenuItemLogout,
            new System.Windows.Forms.ToolStripSeparator(),
            this.generateBravavexCsvReportToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
            this.fileToolStripMenuItem.Text = "File";
            //
            // exitToolStripMenuItem
            //
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.ExitToolStripMenuItemClick);
            //
            // loginToolStripMenuItem
            //
            this.loginToolStripMenuItem.Name = "loginToolStripMenuItem";
            this.loginToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.loginToolStripMenuItem.Text = "Login";
            this.loginToolStripMenuItem.Click += new System.EventHandler(this.LoginToolStripMenuItemClick);
            //
            // manageLoginsToolStripMenuItem
            //
            this.manageLoginsToolStripMenuItem.Name = "manageLoginsToolStripMenuItem";
            this.manageLoginsToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.manageLoginsToolStripMenuItem.Text = "Manage Logins";
            this.manageLoginsToolStripMenuItem.Click += new System.EventHandler(this.ManageLoginsToolStripMenuItemClick);
            //
            // toolStripMenuItemLogout
            //
            this.toolStripMenuItemLogout.Name = "toolStripMenuItemLogout";
            this.toolStripMenuItemLogout.Size = new System.Drawing.Size(156, 22);
            this.toolStripMenuItemLogout.Text = "Logout";
            this.toolStripMenuItemLogout.Click += new System.EventHandler(this.ToolStripMenuItemLogoutClick);
            //
            // recipesToolStripMenuItem
            //
            this.recipesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.createProfilesToolStripMenuItem,
            this.manageRecipesToolStripMenuItem,
            this.recipesOnChamberToolStripMenuItem,
            this.downloadRecipeToolStripMenuItem,
            this.refreshRecipeNamesToolStripMenuItem,
            this.programRecipeStartTimeToolStripMenuItem});
            this.recipesToolStripMenuItem.Name = "recipesToolStripMenuItem";
            this.recipesToolStripMenuItem.Size = new System.Drawing.Size(56, 20);
            this.recipesToolStripMenuItem.Text = "Recipes";
            //
            // createProfilesToolStripMenuItem
            //
            this.createProfilesToolStripMenuItem.Name = "createProfilesToolStripMenuItem";
            this.createProfilesToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.createProfilesToolStripMenuItem.Text = "Create/Edit Recipes";
            this.createProfilesToolStripMenuItem.Click += new System.EventHandler(this.CreateNewRecipeClick);
            //
            // manageRecipesToolStripMenuItem
            //
            this.manageRecipesToolStripMenuItem.Name = "manageRecipesToolStripMenuItem";
            this.manageRecipesToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.manageRecipesToolStripMenuItem.Text = "Archive Recipes";
            this.manageRecipesToolStripMenuItem.Click += new System.EventHandler(this.ManageRecipesToolStripMenuItemClick);
            //
            // refreshRecipeNamesToolStripMenuItem
            //
            this.refreshRecipeNamesToolStripMenuItem.Name = "refreshRecipeNamesToolStripMenuItem";
            this.refreshRecipeNamesToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.refreshRecipeNamesToolStripMenuItem.Text = "Refresh Recipe Names";
            this.refreshRecipeNamesToolStripMenuItem.Click += new System.EventHandler(this.RefreshRecipeNamesToolStripMenuItemClick);
            //
            // programRecipeStartTimeToolStripMenuItem
            //
            this.programRecipeStartTimeToolStripMenuItem.Name = "programRecipeStartTimeToolStripMenuItem";
            this.programRecipeStartTimeToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.programRecipeStartTimeToolStripMenuItem.Text = "Program Recipe Start Time";
            this.programRecipeStartTimeToolStripMenuItem.Click += new System.EventHandler(this.programRecipeStartTimeToolStripMenuItem_Click);
            //
            // viewToolStripMenuItem
            //
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.monitorBallastsToolStripMenuItem,
            this.chamberViewToolStripMenuItem,
            this.DutViewToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.ShowShortcutKeys = false;
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(41, 20);
            this.viewToolStripMenuItem.Text = "View";
            //
            // settingsMenuItem
            //
            this.settingsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.chamberSettingsToolStripMenuItem,
            this.sensorsToolStripMenuItem,
            this.temperatureConfigurationToolStripMenuItem,
            this.reloadLastDUTIDsToolStripMenuItem,
            this.manageLoginsToolStripMenuItem,
            this.IVEngModetoolStripMenuItem,
            this.downloadMachineParametersToolStripMenuItem,
            this.uploadMachineParametersToolStripMenuItem,
            this.systemEnabledToolStripMenuItem});
            this.settingsMenuItem.Name = "settingsMenuItem";
            this.settingsMenuItem.ShowShortcutKeys = false;
            this.settingsMenuItem.Size = new System.Drawing.Size(41, 20);
            this.settingsMenuItem.Text = "Settings";
            //
            // chamberSettingsToolStripMenuItem
            //
            this.chamberSettingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ballastAddressesToolStripMenuItem,
            this.lightProfilesToolStripMenuItem,
            this.toolStripMenuItemDownloadRecipe,
            this.iVSystemIPAddressToolStripMenuItem,
            this.thermocoupleCalibrationToolStripMenuItem,
            this.pIDSettingsToolStripMenuItem});
            this.chamberSettingsToolStripMenuItem.Name = "engineeringModeToolStripMenuItem";
            this.chamberSettingsToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.chamberSettingsToolStripMenuItem.Text = "Chamber Settings";
            //
            // ballastAddressesToolStripMenuItem
            //
            this.ballastAddressesToolStripMenuItem.Name = "ballastAddressesToolStripMenuItem";
            this.ballastAddressesToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.ballastAddressesToolStripMenuItem.Text = "Ballast Addresses";
            this.ballastAddressesToolStripMenuItem.Click += new System.EventHandler(this.BallastAddressesToolStripMenuItemClick);
            //
            // pIDSettingsToolStripMenuItem
            //
            this.pIDSettingsToolStripMenuItem.Name = "pIDSettingsToolStripMenuItem";
            this.pIDSettingsToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.pIDSettingsToolStripMenuItem.Text = "PID Settings";
            this.pIDSettingsToolStripMenuItem.Click += new System.EventHandler(this.PIdSettingsToolStripMenuItemClick);
            //
            // lightProfilesToolStripMenuItem
            //
            this.lightProfilesToolStripMenuItem.Name = "lightProfilesToolStripMenuItem";
            this.lightProfilesToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.lightProfilesToolStripMenuItem.Text = "Light Profiles";
            this.lightProfilesToolStripMenuItem.Click += new System.EventHandler(this.LightProfilesToolStripMenuItemClick);
            //
            // recipeSettingsToolStripMenuItem
            //
            this.recipesOnChamberToolStripMenuItem.Name = "recipeSettingsToolStripMenuItem";
            this.recipesOnChamberToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.recipesOnChamberToolStripMenuItem.Text = "Recipe Names on Chamber";
            this.recipesOnChamberToolStripMenuItem.Click += new System.EventHandler(this.RecipeSettingsToolStripMenuItemClick);
            //
            // toolStripMenuItemDownloadRecipe
            //
            this.toolStripMenuItemDownloadRecipe.Name = "toolStripMenuItemDownloadRecipe";
            this.toolStripMenuItemDownloadRecipe.Size = new System.Drawing.Size(206, 22);
            this.toolStripMenuItemDownloadRecipe.Text = "Download Recipe";
            this.toolStripMenuItemDownloadRecipe.Visible = false;
            this.toolStripMenuItemDownloadRecipe.Click += new System.EventHandler(this.DownloadRecipeToolStripMenuItemClick);
            //
            // iVSystemIPAddressToolStripMenuItem
            //
            this.iVSystemIPAddressToolStripMenuItem.Name = "iVSystemIPAddressToolStripMenuItem";
            this.iVSystemIPAddressToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.iVSystemIPAddressToolStripMenuItem.Text = "IV System IP Address";
            this.iVSystemIPAddressToolStripMenuItem.Click += new System.EventHandler(this.IvSystemIpAddressToolStripMenuItemClick);
            //
            // thermocoupleCalibrationToolStripMenuItem
            //
            this.thermocoupleCalibrationToolStripMenuItem.Name = "thermocoupleCalibrationToolStripMenuItem";
            this.thermocoupleCalibrationToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.thermocoupleCalibrationToolStripMenuItem.Text = "Thermocouple Calibration";
            this.thermocoupleCalibrationToolStripMenuItem.Click += new System.EventHandler(this.thermocoupleCalibrationToolStripMenuItem_Click);
            //
            // sensorsToolStripMenuItem
            //
            this.sensorsToolStripMenuItem.Name = "sensorsToolStripMenuItem";
            this.sensorsToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.sensorsToolStripMenuItem.Text = "Sensors";
            this.sensorsToolStripMenuItem.Visible = false;
            //
            // temperatureConfigurationToolStripMenuItem
            //
            this.temperatureConfigurationToolStripMenuItem.Enabled = false;
            this.temperatureConfigurationToolStripMenuItem.Name = "temperatureConfigurationToolStripMenuItem";
            this.temperatureConfigurationToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.temperatureConfigurationToolStripMenuItem.Text = "Temperature Configuration";
            this.temperatureConfigurationToolStripMenuItem.Visible = false;
            //
            // IVEngModetoolStripMenuItem
            //
            this.IVEngModetoolStripMenuItem.Name = "IVEngModetoolStripMenuItem";
            this.IVEngModetoolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.IVEngModetoolStripMenuItem.Text = "IV Engineering ";
            this.IVEngModetoolStripMenuItem.Click += new System.EventHandler(this.IvEngModetoolStripMenuItemClick);
            //
            // downloadRecipeToolStripMenuItem
            //
            this.downloadRecipeToolStripMenuItem.Name = "downloadRecipeToolStripMenuItem";
            this.downloadRecipeToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.downloadRecipeToolStripMenuItem.Text = "Download Recipe to Chamber";
            this.downloadRecipeToolStripMenuItem.Click += new System.EventHandler(this.DownloadRecipeToolStripMenuItemClick1);
            //
            // downloadMachineParametersToolStripMenuItem
            //
            this.downloadMachineParametersToolStripMenuItem.Name = "downloadMachineParametersToolStripMenuItem";
            this.downloadMachineParametersToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.downloadMachineParametersToolStripMenuItem.Text = "Download Chamber Parameters to PLC";
            this.downloadMachineParametersToolStripMenuItem.Click += new System.EventHandler(this.DownloadMachineParametersToolStripMenuItemClick);
            //
            // uploadMachineParametersToolStripMenuItem
            //
            this.uploadMachineParametersToolStripMenuItem.Name = "uploadMachineParametersToolStripMenuItem";
            this.uploadMachineParametersToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.uploadMachineParametersToolStripMenuItem.Text = "Upload Machine Parameters from PLC";
            this.uploadMachineParametersToolStripMenuItem.Click += new System.EventHandler(this.UploadMachineParametersToolStripMenuItemClick);
            //
            // monitorBallastsToolStripMenuItem
            //
            this.monitorBallastsToolStripMenuItem.Name = "monitorBallastsToolStripMenuItem";
            this.monitorBallastsToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.monitorBallastsToolStripMenuItem.Text = "Monitor Ballasts";
            this.monitorBallastsToolStripMenuItem.Click += new System.EventHandler(this.monitorBallastsToolStripMenuItem_Click);
            //
            // generateBravavexCsvReportToolStripMenuItem
            //
            this.generateBravavexCsvReportToolStripMenuItem.Name = "generateBravavexCsvReportToolStripMenuItem";
            this.generateBravavexCsvReportToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.generateBravavexCsvReportToolStripMenuItem.Text = "Generate CSV Report";
            this.generateBravavexCsvReportToolStripMenuItem.Click += new System.EventHandler(this.GenerateBravavexCsvReportToolStripMenuItemClick);
            //
            // reloadLastDUTIDsToolStripMenuItem
            //
            this.reloadLastDUTIDsToolStripMenuItem.Name = "reloadLastDUTIDsToolStripMenuItem";
            this.reloadLastDUTIDsToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.reloadLastDUTIDsToolStripMenuItem.Text = "Reload Last DUT IDs";
            this.reloadLastDUTIDsToolStripMenuItem.Click += new System.EventHandler(this.reloadLastDUTIDsToolStripMenuItem_Click);
            //
            // systemEnabledToolStripMenuItem
            //
            this.systemEnabledToolStripMenuItem.Checked = true;
            this.systemEnabledToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.systemEnabledToolStripMenuItem.Name = "systemEnabledToolStripMenuItem";
            this.systemEnabledToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.systemEnabledToolStripMenuItem.Text = "System Enabled";
            this.systemEnabledToolStripMenuItem.Click += new System.EventHandler(this.systemEnabledToolStripMenuItem_Click);
            //
            // tabControl
            //
            this.tabControl.Location = new System.Drawing.Point(186, 133);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(200, 100);
            this.tabControl.TabIndex = 0;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.SelectedTabChanged);
            //
            // chamberViewToolStripMenuItem
            //
            this.chamberViewToolStripMenuItem.Name = "chamberViewToolStripMenuItem";
            this.chamberViewToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.chamberViewToolStripMenuItem.Text = "Chamber View";
            this.chamberViewToolStripMenuItem.Click += new System.EventHandler(this.chamberViewToolStripMenuItem_Click);
            //
            // DutViewToolStripMenuItem
            //
            this.DutViewToolStripMenuItem.Name = "DutViewToolStripMenuItem";
            this.DutViewToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.DutViewToolStripMenuItem.Text = "DUT View";
            this.DutViewToolStripMenuItem.Click += new System.EventHandler(this.DutViewToolStripMenuItem_Click);
            //
            // MainForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1284, 1000);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.menuStripMainMenu);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(8000, 8000);
            this.Name = "MainForm";
            this.Text = "Fenmelin Command Center";
            this.Resize += new System.EventHandler(this.MainFormResize);
            this.menuStripMainMenu.ResumeLayout(false);
            this.menuStripMainMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
