/*
 * Builds an IFCout tab on the AutoCAD ribbon and turns button clicks into typed commands.
 * CreateLINKo7RibbonTab stops early if a tab named IFCout is already present. Otherwise it adds
 * the tab, fills an Export panel through the Add…Button helpers, which share the srcPanelModeling
 * source, and builds a Help panel with a language button, a help button and a shared version text
 * box. Each button carries a command string in CommandParameter and a ButtonCmdHandler, which
 * cancels running commands and sends that string to the active document. NotifyingTextBox and
 * TextboxCommandHandler supply a fixed-width ribbon text box that a command can clear.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Windows;
using EllaVio;
using IFCout_AS.HelperClasses;
using IFCout_AS.Models;
using TorviRo;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IFCout_AS
{
    public class Ribbon
    {
        /// <summary>
        /// Static, so one tab reference is shared by every Ribbon instance, and each call to
        /// CreateLINKo7RibbonTab replaces it.
        /// </summary>
        static RibbonTab tab;
        RibbonControl ribbonControl;
        RibbonPanelSource srcPanelLevel;
        /// <summary>
        /// Panel source that the Add…Button helpers append to; it is created inside
        /// CreateLINKo7RibbonTab, so the helpers must run only after that point or they meet a null
        /// reference.
        /// </summary>
        RibbonPanelSource srcPanelModeling;

        /// <summary>
        /// Each helper builds one large vertical button with translated text and tooltip, an
        /// embedded image and a command string, then appends it to the Export panel, so the call
        /// order decides the left-to-right order of the buttons.
        /// </summary>
        private void AddUnitsButton()
        {
            RibbonButton btnInd = new RibbonButton();
            btnInd.Orientation = System.Windows.Controls.Orientation.Vertical;
            btnInd.Text = EllaVioGV.Translate("Units");
            btnInd.ToolTip = EllaVioGV.Translate("Setup drawing linear units");
            btnInd.Size = RibbonItemSize.Large;
            btnInd.Image = EllaVioGV.GetEmbeddedImage("IFCout_AS.Image.units.png");
            btnInd.LargeImage = EllaVioGV.GetEmbeddedImage("IFCout_AS.Image.units.png");
            btnInd.ShowText = true;
            // The leading "._" calls the command by its global, undefined-proof name, and the
            // trailing space acts as Enter, so the command runs as soon as the string is sent.
            btnInd.CommandParameter = "._EllaVioASUnits ";
            btnInd.CommandHandler = new ButtonCmdHandler();
            srcPanelModeling.Items.Add(btnInd);
        }

        private void AddProjectSettingsButton()
        {
            RibbonButton btnProjectSetting = new RibbonButton();
            btnProjectSetting.Orientation = System.Windows.Controls.Orientation.Vertical;
            btnProjectSetting.Text = EllaVioGV.Translate("Settings");
            btnProjectSetting.ToolTip = EllaVioGV.Translate("Select specific entity types to export to IFC format ");
            btnProjectSetting.Size = RibbonItemSize.Large;
            btnProjectSetting.Image = EllaVioGV.GetEmbeddedImage("IFCout_AS.Image.settings.png");
            btnProjectSetting.LargeImage = EllaVioGV.GetEmbeddedImage("IFCout_AS.Image.settings.png");
            btnProjectSetting.ShowText = true;
            btnProjectSetting.CommandParameter = "._EllaVioASSettings ";
            btnProjectSetting.CommandHandler = new ButtonCmdHandler();
            srcPanelModeling.Items.Add(btnProjectSetting);
        }

        private void AddExportButton()
        {
            RibbonButton btnInd = new RibbonButton();
            btnInd.Orientation = System.Windows.Controls.Orientation.Vertical;
            btnInd.Text = EllaVioGV.Translate("Export");
            btnInd.ToolTip = EllaVioGV.Translate("Export current drawing to a file with an IFCout format");
            btnInd.Size = RibbonItemSize.Large;
            btnInd.Image = EllaVioGV.GetEmbeddedImage("IFCout_AS.Image.ifcoutn.png");
            btnInd.LargeImage = EllaVioGV.GetEmbeddedImage("IFCout_AS.Image.ifcoutn.png");
            btnInd.ShowText = true;
            btnInd.CommandParameter = "._EllaVioASExport ";
            btnInd.CommandHandler = new ButtonCmdHandler();
            srcPanelModeling.Items.Add(btnInd);
        }


        /// <summary>
        /// Adds the Export All button to the Export panel in the same way as the other helpers.
        /// </summary>
        private void AddExportAllButton()
        {
            RibbonButton btnInd = new RibbonButton();
            btnInd.Orientation = System.Windows.Controls.Orientation.Vertical;
            btnInd.Text = EllaVioGV.Translate("Export All");
            btnInd.ToolTip = "Export selected project drawings to a file with an IFCout format";
            btnInd.Size = RibbonItemSize.Large;
            btnInd.Image = EllaVioGV.GetEmbeddedImage("IFCout_AS.Image.exportall.png");
            btnInd.LargeImage = EllaVioGV.GetEmbeddedImage("IFCout_AS.Image.exportall.png");
            btnInd.ShowText = true;
            btnInd.CommandParameter = "._EllaVioASExportAll ";
            btnInd.CommandHandler = new ButtonCmdHandler();
            srcPanelModeling.Items.Add(btnInd);

            RibbonButton btnExport = new RibbonButton()
            {
                Orientation = System.Windows.Controls.Orientation.Vertical,
                Text = EllaVioGV.Translate("Manual"),
                ToolTip = EllaVioGV.Translate("Manual Export to IFC"),
                Size = RibbonItemSize.Large,
                Image = EllaVioGV.GetEmbeddedImage("IFCout_AS.Image.manualexport.png"),
                LargeImage = EllaVioGV.GetEmbeddedImage("IFCout_AS.Image.manualexport.png"),
                ShowText = true,
                CommandParameter = "._MDCIFCManualExport ",
                CommandHandler = new ButtonCmdHandler()
            };

        }

        private void AddViewLevelButton()
        {
            RibbonButton btnInd = new RibbonButton();
            btnInd.Orientation = System.Windows.Controls.Orientation.Vertical;
            btnInd.Text = EllaVioGV.Translate("View");
            btnInd.ToolTip = EllaVioGV.Translate("Manage visibility of entities");
            btnInd.Size = RibbonItemSize.Large;
            btnInd.Image = EllaVioGV.GetEmbeddedImage("IFCout_AS.Image.view.png");
            btnInd.LargeImage = EllaVioGV.GetEmbeddedImage("IFCout_AS.Image.view.png");
            btnInd.ShowText = true;
            btnInd.CommandParameter = "._EllaVioASView ";
            btnInd.CommandHandler = new ButtonCmdHandler();
            srcPanelModeling.Items.Add(btnInd);
        }


        /// <summary>
        /// Receives the live RibbonControl and builds the whole tab. It must run before any
        /// Add…Button helper, because it creates the panel source they write into.
        /// </summary>
        public void CreateLINKo7RibbonTab(RibbonControl ribbonControl)
        {
            try
            {
                string defaultlang = "";
                EllaVioGV.ReadLangRegistry("Language", "Key", ref defaultlang);
                this.ribbonControl = ribbonControl;

                // Set tab properties
                tab = new RibbonTab();
                tab.Title = "IFCout";
                tab.Name = "IFCoutTab";
                tab.Id = "IFCoutTab";
                // Check whether the tab already exists
                bool exists = false;
                // Matches existing tabs by AutomationName, ignoring case, so a second call does
                // not add a duplicate IFCout tab.
                foreach (RibbonTab rt in ribbonControl.Tabs)
                {
                    if (rt.AutomationName.Equals("IFCout", StringComparison.CurrentCultureIgnoreCase))
                    {
                        exists = true;
                        break;
                    }
                }

                if (exists == true)
                {
                    return;
                }
                // Add tab with button to ribbon control
                ribbonControl.Tabs.Add(tab);

                var pnl_Modeler = new RibbonPanel();
                this.srcPanelModeling = new RibbonPanelSource();
                this.srcPanelModeling.Title = EllaVioGV.Translate("Export");
                this.srcPanelModeling.Name = "IFCOutExportHelp";

                // Button order here sets the panel layout: Units, Settings, View, Export.
                this.AddUnitsButton();

                this.AddProjectSettingsButton();

                this.AddViewLevelButton();

                this.AddExportButton();

                pnl_Modeler.Source = this.srcPanelModeling;
                tab.Panels.Add(pnl_Modeler);


                var pnl_Help = new RibbonPanel();
                var srcPanelHelp = new RibbonPanelSource();
                srcPanelHelp.Title = EllaVioGV.Translate("Help");
                srcPanelHelp.Name = "IFCOutExportHelp";


                RibbonButton language = new RibbonButton();
                language.Orientation = System.Windows.Controls.Orientation.Vertical;
                language.Text = EllaVioGV.Translate("Language");
                language.ToolTip = EllaVioGV.Translate("Change to local Language");
                language.Size = RibbonItemSize.Large;
                language.Image = EllaVioGV.GetEmbeddedImage("IFCout_AS.Image.language.png");
                language.LargeImage = EllaVioGV.GetEmbeddedImage("IFCout_AS.Image.language.png");
                language.ShowText = true;
                language.CommandParameter = "._MDCIFCLanguage ";
                language.CommandHandler = new ButtonCmdHandler();
                srcPanelHelp.Items.Add(language);


                RibbonButton btnHelp = new RibbonButton();
                btnHelp.Orientation = System.Windows.Controls.Orientation.Vertical;
                btnHelp.Text = EllaVioGV.Translate("Help");
                btnHelp.ToolTip = EllaVioGV.Translate("View tutorial videos");
                btnHelp.Size = RibbonItemSize.Large;
                btnHelp.Image = EllaVioGV.GetEmbeddedImage("IFCout_AS.Image.Help.png");
                btnHelp.LargeImage = EllaVioGV.GetEmbeddedImage("IFCout_AS.Image.Help.png");
                btnHelp.ShowText = true;
                btnHelp.CommandParameter = "._EllaVioASHelp ";
                btnHelp.CommandHandler = new ButtonCmdHandler();
                srcPanelHelp.Items.Add(btnHelp);

                // Shows the version text for IFCout, with "-A" appended when isquazi is true; for
                // example, a version text V becomes "V-A". The text box is a shared object held by
                // EllaVioGV.
                EllaVioGV.textbox.Text = TorviRo.XDATAo1.TerrainView.CurrentVersion("IFCout") + (EllaVioGV.isquazi ? "-A" : "");
                srcPanelHelp.Items.Add(EllaVioGV.textbox);

                pnl_Help.Source = srcPanelHelp;
                tab.Panels.Add(pnl_Help);
            }
            catch (Exception e)
            {
                GeneralUtils.DisplayMessage("Error IFCout: 202" + e.Message);
            }


        }

    }

    /// <summary>
    /// Ribbon text box whose Width and MinWidth are both fixed to the width given at construction.
    /// </summary>
    public class NotifyingTextBox : RibbonTextBox
    {
        public NotifyingTextBox(double width)
        {
            Width = width;
            MinWidth = width;
        }

        static NotifyingTextBox()
        {
            // Class handlers apply to every WPF TextBox in the application, not only this one, so
            // the pair is registered once for the class.
            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.GotKeyboardFocusEvent,
                      new RoutedEventHandler(OnGotFocus));
            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.LostKeyboardFocusEvent,
                      new RoutedEventHandler(OnLostFocus));
        }

        /// <summary>
        /// Called by TextboxCommandHandler to empty the box.
        /// </summary>
        public void ClearText()
        {
            this.TextValue = "";
        }

        static void OnGotFocus(object sender, RoutedEventArgs e)
        { OnFocusChange(sender, e, "\nTextbox got focus :)\n"); }

        static void OnLostFocus(object sender, RoutedEventArgs e)
        { OnFocusChange(sender, e, "\nTextbox lost focus :(\n"); }

        /// <summary>
        /// Checks in turn that the event and its source exist and that the source is a TextBox,
        /// then reads that TextBox's DataContext as a NotifyingTextBox; the result is null when the
        /// context is of any other type.
        /// </summary>
        static void OnFocusChange(object sender, RoutedEventArgs e, string msg)
        {
            if (e != null)
            {
                if (e.Source != null)
                {
                    if (e.Source is TextBox current)
                    {
                        var model = current.DataContext as NotifyingTextBox;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Command attached to every ribbon button; CanExecute returns true, so the buttons are never
    /// disabled.
    /// </summary>
    public class TextboxCommandHandler : ICommand
    {
        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // Any parameter other than a NotifyingTextBox, including null, is ignored.
            NotifyingTextBox text = parameter as NotifyingTextBox;
            if (text != null)
            {
                text.ClearText();
            }
        }
    }
}
