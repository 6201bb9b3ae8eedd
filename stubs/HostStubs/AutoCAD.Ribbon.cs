// Stand-in for the AutoCAD host's ribbon (Autodesk.Windows and Autodesk.AutoCAD.Ribbon): tabs,
// panels and items kept as plain objects; nothing is drawn. Not the host's code.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

namespace Autodesk.Windows
{
    public enum RibbonItemSize { Standard = 0, Large = 1 }

    public class RibbonItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public object ToolTip { get; set; }
        public RibbonItemSize Size { get; set; }
        public object Image { get; set; }
        public object LargeImage { get; set; }
        public bool ShowText { get; set; }
        public double Width { get; set; }
        public double MinWidth { get; set; }
    }

    public class RibbonButton : RibbonItem
    {
        public Orientation Orientation { get; set; }
        public object CommandParameter { get; set; }
        /// <summary>
        /// Nothing here ever calls CommandHandler, unlike AutoCAD, which executes it when the
        /// button is pressed.
        /// </summary>
        public ICommand CommandHandler { get; set; }
    }

    public class RibbonLabel : RibbonItem { }

    public class RibbonTextBox : RibbonItem
    {
        public object TextValue { get; set; }
    }

    public class RibbonPanelSource
    {
        public string Title { get; set; }
        public string Name { get; set; }
        public List<RibbonItem> Items { get; } = new List<RibbonItem>();
    }

    public class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; }
    }

    public class RibbonTab
    {
        public string Title { get; set; }
        public string Name { get; set; }
        public string Id { get; set; }
        public bool IsActive { get; set; }
        public string AutomationName => Title;
        public List<RibbonPanel> Panels { get; } = new List<RibbonPanel>();
    }

    public class RibbonControl
    {
        public List<RibbonTab> Tabs { get; } = new List<RibbonTab>();
    }

    public static class ComponentManager
    {
        /// <summary>
        /// Settable here and null until CreateRibbonPaletteSet runs; in AutoCAD it is read-only and
        /// filled by the host.
        /// </summary>
        public static RibbonControl Ribbon { get; set; }
    }
}

namespace Autodesk.AutoCAD.Ribbon
{
    public class RibbonPaletteSet : Autodesk.AutoCAD.Windows.PaletteSet
    {
        public RibbonPaletteSet() : base("Ribbon", Guid.Empty) { }
        public Autodesk.Windows.RibbonControl RibbonControl { get; } = new Autodesk.Windows.RibbonControl();
        public event EventHandler WorkspaceLoaded;
        public void LoadWorkspace() => WorkspaceLoaded?.Invoke(this, EventArgs.Empty);
    }

    public static class RibbonServices
    {
        public static RibbonPaletteSet RibbonPaletteSet { get; private set; }
        public static event EventHandler RibbonPaletteSetCreated;

        public static void CreateRibbonPaletteSet()
        {
            RibbonPaletteSet = new RibbonPaletteSet();
            Autodesk.Windows.ComponentManager.Ribbon = RibbonPaletteSet.RibbonControl;
            RibbonPaletteSetCreated?.Invoke(RibbonPaletteSet, EventArgs.Empty);
        }
    }
}
