using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.Geometry;
using EllaVio.Models;
using Xunit;

namespace EllaVio.Tests
{
    public class IfcWriterTests
    {
        private static BrepSimpleClone Box()
        {
            var part = new Plant3DPartData { PnPClassName = "Box", LayerName = "Steel" };
            part.PropNames.AddRange(new[] { "Size", "Spec" });
            part.PropValues.AddRange(new[] { "4\"", "" });
            var box = new BrepSimpleClone { _plnt = part, RED = 255, GREEN = 0, BLUE = 0 };
            double[][] corners = { new double[] { 0, 0 }, new double[] { 10, 0 }, new double[] { 10, 10 }, new double[] { 0, 10 } };
            foreach (double z in new double[] { 0, 10 })
                box.AddToPlanes(new IFCFlatPlane { _points = corners.Select(c => new PointXYZ(c[0], c[1], z)).ToList() });
            box.AddToCylinders(new IFCCylinder { startPt = new Point3d(5, 5, 0), endPt = new Point3d(5, 5, 10), Radius = 2, bIsVoid = true });
            return box;
        }

        private static string[] Write(IFCoutCommon.ExportedPropertyMode mode, bool isQuazi, params BrepSimpleClone[] parts)
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ifc");
            // As StartupSplash.GenerateIFC hands the parts on.
            var writer = new IFCoutCommon.EntryPoint(0, file, IFCoutCommon.IFCVersion.IFC2x3, true);
            writer.SetNumOFEntities(parts.Length);
            writer.SetExportLayer(true);
            writer.SetExportedPropertyMode(mode);
            writer.SetExportWithValueOnly(true);
            writer.SetGroupTabName("Standard");
            writer.SetcustomProps(new List<IFCoutCommon.CustomizedProps>
            {
                new IFCoutCommon.CustomizedProps { Name = "Piping", OrignalName = "Box", _PropData = { new IFCoutCommon.PropData { Property = "Size", ModifiedProperty = "Nominal size" } } },
                new IFCoutCommon.CustomizedProps { Name = "Valves", OrignalName = "Valve", _PropData = { new IFCoutCommon.PropData { Property = "Size" } } },
            });
            writer.SetComponentSpecific(true);
            foreach (BrepSimpleClone part in parts)
                writer.GenerateIFCModel(part, isQuazi);
            Assert.True(writer.CreateTheIFCFile());
            Assert.Equal(parts.Length, writer.Count());
            string[] lines = File.ReadAllLines(file);
            File.Delete(file);
            return lines;
        }

        [Fact]
        public void PartsAreWrittenAsStepWithGeometryColourLayerAndProperties()
        {
            var pipe = new BrepSimpleClone { _plnt = new Plant3DPartData { PnPClassName = "Pipe" } };
            pipe.AddToCylinders(new IFCCylinder { startPt = Point3d.Origin, endPt = new Point3d(0, 0, 100), Radius = 25 });

            string[] lines = Write(IFCoutCommon.ExportedPropertyMode.Standard, false, Box(), pipe);

            Assert.Equal("ISO-10303-21;", lines[0]);
            Assert.Contains("FILE_SCHEMA(('IFC2X3'));", lines);
            Assert.Equal("END-ISO-10303-21;", lines.Last());
            string[] data = lines.SkipWhile(l => l != "DATA;").Skip(1).TakeWhile(l => l != "ENDSEC;").ToArray();
            Assert.All(data, l => Assert.Matches(@"^#\d+=[A-Z0-9]+\(.*\);$", l));
            // Every reference points at an entity of the file.
            var ids = new HashSet<string>(data.Select(l => l.Substring(0, l.IndexOf('='))));
            Assert.All(data.SelectMany(l => Regex.Matches(l.Substring(l.IndexOf('=')), @"#\d+").Cast<Match>()), m => Assert.Contains(m.Value, ids));

            Assert.Single(data, l => l.Contains("=IFCBUILDINGSTOREY("));
            Assert.Equal(2, data.Count(l => l.Contains("=IFCBUILDINGELEMENTPROXY(")));
            Assert.Equal(2, data.Count(l => l.Contains("=IFCFACE(")));
            Assert.Single(data, l => l.Contains("=IFCFACETEDBREP("));
            Assert.Equal(2, data.Count(l => l.Contains("=IFCRIGHTCIRCULARCYLINDER(")));
            // The box's void cylinder is an opening in it.
            Assert.Single(data, l => l.Contains("=IFCOPENINGELEMENT("));
            Assert.Single(data, l => l.Contains("=IFCRELVOIDSELEMENT("));
            Assert.Single(data, l => l.Contains("=IFCCOLOURRGB($,1.0,0.0,0.0)"));
            Assert.Single(data, l => l.Contains("=IFCPRESENTATIONLAYERASSIGNMENT('Steel'"));
            Assert.Single(data, l => l.Contains("=IFCPROPERTYSET(") && l.Contains("'Standard'"));
            Assert.Single(data, l => l.Contains("IFCPROPERTYSINGLEVALUE('Size',$,IFCLABEL('4\"'),$)"));
            // The empty value is left out with value-only export.
            Assert.DoesNotContain(data, l => l.Contains("'Spec'"));
        }

        [Fact]
        public void PropertyModesDecideTheSets()
        {
            Assert.DoesNotContain(Write(IFCoutCommon.ExportedPropertyMode.None, false, Box()), l => l.Contains("IFCPROPERTYSET("));

            // Component-specific tabs go only to parts of their component type, with the modified names.
            string[] tabbed = Write(IFCoutCommon.ExportedPropertyMode.Tabbed, false, Box());
            Assert.Single(tabbed, l => l.Contains("=IFCPROPERTYSET("));
            Assert.Single(tabbed, l => l.Contains("=IFCPROPERTYSET(") && l.Contains("'Piping'"));
            Assert.Contains(tabbed, l => l.Contains("IFCPROPERTYSINGLEVALUE('Nominal size',$,IFCLABEL('4\"'),$)"));

            // In the trial only every second part keeps its colour and its data.
            string[] trial = Write(IFCoutCommon.ExportedPropertyMode.Standard, true, Box(), Box(), Box());
            Assert.Equal(2, trial.Count(l => l.Contains("=IFCPROPERTYSET(")));
            Assert.Equal(2, trial.Count(l => l.Contains("=IFCCOLOURRGB(")));
        }

        [Fact]
        public void WithNoFileNothingIsWritten()
        {
            Assert.False(new IFCoutCommon.EntryPoint(0, Path.Combine(Path.GetTempPath(), "missing", "x.ifc"), IFCoutCommon.IFCVersion.IFC4, false).CreateTheIFCFile());
        }
    }
}

namespace EllaVio.Tests
{
    [Collection("Host")]
    public class LanguageTests
    {
        [Fact]
        public void TheLanguageChosenOnTheCommandLineTranslatesTexts()
        {
            var doc = new Autodesk.AutoCAD.ApplicationServices.Document("Lang.dwg", new Autodesk.AutoCAD.DatabaseServices.Database(true, false));
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.Add(doc);
            var writer = new IFCoutCommon.EntryPoint();
            try
            {
                doc.Editor.TypedKeyword = "deutsch";
                writer.SetLanguage();
                Assert.Contains("[English/Deutsch]", doc.Editor.Output.ToString());
                Assert.Equal("Schließen", writer.Translate("Close"));
                Assert.Equal("Unknown", writer.Translate("Unknown"));
                string stored = "";
                Assert.True(IFCout_AS.HelperClasses.EllaVioGV.ReadLangRegistry("Language", "Key", ref stored));
                Assert.Equal("Deutsch", stored);
            }
            finally
            {
                doc.Editor.TypedKeyword = "English";
                writer.SetLanguage();
            }
            Assert.Equal("Close", writer.Translate("Close"));
            string english = "";
            Assert.False(IFCout_AS.HelperClasses.EllaVioGV.ReadLangRegistry("Language", "Key", ref english));
            Assert.Equal("en", english);
        }
    }
}
