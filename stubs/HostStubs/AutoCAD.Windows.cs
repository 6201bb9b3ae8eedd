// Stand-in for the AutoCAD host's palette windows (Autodesk.AutoCAD.Windows): a palette set that
// keeps its visuals and visibility; nothing is drawn. Not the host's code.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Windows
{
    [Flags]
    public enum DockSides { None = 0, Left = 0x1000, Right = 0x2000, Top = 0x4000, Bottom = 0x8000 }

    public class Window { }

    public class PalettePersistEventArgs : EventArgs { }

    public delegate void PalettePersistEventHandler(object sender, PalettePersistEventArgs e);

    public class PaletteActivatedEventArgs : EventArgs { }

    public delegate void PaletteActivatedEventHandler(object sender, PaletteActivatedEventArgs e);

    public class PaletteSet
    {
        public PaletteSet(string name, Guid toolId) { Name = name; ToolId = toolId; }
        public string Name { get; }
        public Guid ToolId { get; }
        public bool Visible { get; set; }
        public System.Drawing.Size Size { get; set; }
        public DockSides DockEnabled { get; set; }
        public event PalettePersistEventHandler Load;
        public event PalettePersistEventHandler Save;
        public event PaletteActivatedEventHandler PaletteActivated;
        public Dictionary<string, object> Visuals { get; } = new Dictionary<string, object>();
        public void AddVisual(string name, object control) => Visuals[name] = control;
        public void Activate(int index) => PaletteActivated?.Invoke(this, new PaletteActivatedEventArgs());
    }

    /// <summary>The host's colour picker; with no one to pick, it is cancelled.</summary>
    public class ColorDialog
    {
        public Autodesk.AutoCAD.Colors.Color Color { get; set; }
        public System.Windows.Forms.DialogResult ShowDialog() => System.Windows.Forms.DialogResult.Cancel;
    }
}
