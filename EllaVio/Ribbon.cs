/*
 * Builds the IFCout tab on the AutoCAD ribbon: an Export panel with the Units, Settings, View,
 * Export, Export All and Manual buttons and a Help panel with the Language and Help buttons and the
 * version text. CreateLINKo7RibbonTab stops early if a tab named IFCout is already present. Each
 * button carries its command string, which ButtonCmdHandler sends to the active document after
 * cancelling running commands.
 */
using Autodesk.Windows;
using EllaVio.HelperClasses;
using System;
using System.Windows.Input;

namespace EllaVio
{
    public class Ribbon
    {
        private static RibbonButton NewButton(string text, string toolTip, string image, string command)
        {
            return new RibbonButton()
            {
                Orientation = System.Windows.Controls.Orientation.Vertical,
                Text = EllaVioGV.Translate(text),
                ToolTip = EllaVioGV.Translate(toolTip),
                Size = RibbonItemSize.Large,
                Image = EllaVioGV.GetEmbeddedImage("EllaVio.Image." + image),
                LargeImage = EllaVioGV.GetEmbeddedImage("EllaVio.Image." + image),
                ShowText = true,
                CommandParameter = command,
                CommandHandler = new ButtonCmdHandler()
            };
        }

        public void CreateLINKo7RibbonTab(RibbonControl ribbonControl)
        {
            try
            {
                foreach (RibbonTab rt in ribbonControl.Tabs)
                {
                    if (rt.AutomationName.Equals("IFCout", StringComparison.CurrentCultureIgnoreCase))
                        return;
                }
                RibbonTab tab = new RibbonTab() { Title = "IFCout", Name = "IFCoutTab", Id = "IFCoutTab" };
                ribbonControl.Tabs.Add(tab);

                RibbonPanelSource srcPanelModeling = new RibbonPanelSource() { Title = EllaVioGV.Translate("Export"), Name = "IFCOutExport" };
                srcPanelModeling.Items.Add(NewButton("Units", "Setup drawing linear units", "units.png", "._EllaVioUnits "));
                srcPanelModeling.Items.Add(NewButton("Settings", "Select specific entity types to export to IFC format ", "settings.png", "._EllaVioSettings "));
                srcPanelModeling.Items.Add(NewButton("View", "Manage visibility of entities", "view.png", "._EllaVioView "));
                srcPanelModeling.Items.Add(NewButton("Export", "Export current drawing to a file with an IFCout format", "ifcoutn.png", "._EllaVioExport "));
                srcPanelModeling.Items.Add(NewButton("Export All", "Export selected project drawings to a file with an IFCout format", "exportall.png", "._EllaVioExportAll "));
                srcPanelModeling.Items.Add(NewButton("Manual", "Manual Export to IFC", "manualexport.png", "._MDCIFCManualExport "));
                tab.Panels.Add(new RibbonPanel() { Source = srcPanelModeling });

                RibbonPanelSource srcPanelHelp = new RibbonPanelSource() { Title = EllaVioGV.Translate("Help"), Name = "IFCOutExportHelp" };
                srcPanelHelp.Items.Add(NewButton("Language", "Change to local Language", "language.png", "._MDCIFCLanguage "));
                srcPanelHelp.Items.Add(NewButton("Help", "View tutorial videos", "Help.png", "._EllaVioHelp "));
                EllaVioGV.textbox.Text = TorviRo.XDATAo1.TerrainView.CurrentVersion("IFCout") + (EllaVioGV.isquazi ? "-A" : "");
                srcPanelHelp.Items.Add(EllaVioGV.textbox);
                tab.Panels.Add(new RibbonPanel() { Source = srcPanelHelp });
            }
            catch (Exception e)
            {
                GeneralUtils.DisplayMessage("Error IFCout: 202" + e.Message);
            }
        }
    }

    public class ButtonCmdHandler : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {

            // Only a RibbonButton parameter has an effect; any other value is ignored without
            // error.
            if (parameter is RibbonButton)
            {
                string str = "";
                // CMDNAMES lists the active commands separated by apostrophes, one piece per
                // nested command. For example, "LINE'ZOOM" splits into 2 pieces, so two Ctrl+C
                // characters (code 3) are put in front to cancel both before the button's command.
                // An empty value adds no cancel prefix.
                string strCmdA = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("CMDNAMES") as string;
                if (strCmdA.Length > 0)
                {
                    int lenA = strCmdA.Split('\'').Length;
                    for (int i = 0; i < lenA; i++)
                    {
                        str += Convert.ToChar(3);
                    }
                }
                RibbonButton item = parameter as RibbonButton;
                // The cancel prefix and the command go in one string, so they run in that order.
                // The flags activate the document, do not wrap up inactive documents and do not
                // echo the command.
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute(str + item.CommandParameter?.ToString(), true, false, false);
            }
        }
    }
}
