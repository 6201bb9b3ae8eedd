// Stand-in for the AutoCAD host's colour API (Autodesk.AutoCAD.Colors): a colour by layer, by
// block, by index or by true colour value. Not the host's code.
namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod { ByLayer = 192, ByBlock = 193, ByColor = 194, ByAci = 195, None = 200 }

    public class Color
    {
        // The first nine entries of the host's colour index table; others map to white.
        private static readonly System.Drawing.Color[] _aci =
        {
            System.Drawing.Color.Black, System.Drawing.Color.Red, System.Drawing.Color.Yellow, System.Drawing.Color.Lime,
            System.Drawing.Color.Cyan, System.Drawing.Color.Blue, System.Drawing.Color.Magenta, System.Drawing.Color.White,
            System.Drawing.Color.Gray,
        };

        private Color(ColorMethod method, short index, System.Drawing.Color value) { ColorMethod = method; ColorIndex = index; _value = value; }
        private readonly System.Drawing.Color _value;
        public ColorMethod ColorMethod { get; }
        public short ColorIndex { get; }
        public bool IsByAci => ColorMethod == ColorMethod.ByAci;
        public bool IsByLayer => ColorMethod == ColorMethod.ByLayer;
        public bool IsByBlock => ColorMethod == ColorMethod.ByBlock;
        public System.Drawing.Color ColorValue => ColorMethod == ColorMethod.ByColor ? _value
            : ColorIndex >= 0 && ColorIndex < _aci.Length ? _aci[ColorIndex] : System.Drawing.Color.White;
        public static Color FromColorIndex(ColorMethod method, short index) => new Color(method, index, System.Drawing.Color.Empty);
        public static Color FromRgb(byte r, byte g, byte b) => new Color(ColorMethod.ByColor, -1, System.Drawing.Color.FromArgb(r, g, b));
        public override string ToString() => ColorMethod == ColorMethod.ByColor ? $"{_value.R},{_value.G},{_value.B}" : ColorIndex.ToString();
    }
}
