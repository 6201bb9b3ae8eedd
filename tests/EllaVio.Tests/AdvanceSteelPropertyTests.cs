using System.Collections.Generic;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using ExportedPropertyMode = EllaVio.HelperClasses.ExportedPropertyMode;
using EllaVio.Models;
using IFCout_AS.HelperClasses;
using IFCout_AS.Models;
using Xunit;
using AsDatabaseManager = Autodesk.AdvanceSteel.CADAccess.DatabaseManager;
using AsObjectId = Autodesk.AdvanceSteel.CADLink.Database.ObjectId;
using EllaVioGV = IFCout_AS.HelperClasses.EllaVioGV;

namespace EllaVio.Tests
{
    [Collection("Host")]
    public class AdvanceSteelPropertyTests
    {
        private static string ValueOf(RootADSObject o, string name) => o.propValues[o.PropNames.IndexOf(name)];

        private static string ValueOf(Plant3DPartData p, string name) => p.PropValues[p.PropNames.IndexOf(name)];

        [Fact]
        public void PartMarksAndAnchorSizeAreExportedAsTheirRealValues()
        {
            var anchor = new AnchorPattern { SinglePartPrefix = "A", SinglePartNumber = "12", Radius = 8, Name = "Anchor", MainPartUsedForBOM = true };

            var wrapped = new ADSAnchorPattern(anchor);

            Assert.Equal("12", ValueOf(wrapped, "Single part mark"));
            Assert.Equal("16", ValueOf(wrapped, "Diameter"));
            Assert.Equal("True", SetProperty.MainPartUsedForBOM(anchor));
        }

        [Fact]
        public void EachPartInsideASelectedBlockIsReadFromItself()
        {
            Database db = new Database(true, false);
            ObjectId definition, child;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var blocks = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
                var frame = new BlockTableRecord() { Name = "Frame" };
                definition = blocks.Add(frame);
                child = frame.AppendEntity(new Line() { Layer = "Beams" });
                tr.Commit();
            }
            ObjectId block = ExportJobTests.AddToModelSpace(db, new BlockReference(Autodesk.AutoCAD.Geometry.Point3d.Origin, definition));
            AsDatabaseManager.Add(new AsObjectId(child.OldIdPtr), new AtomicElement());
            var dbs = new DatabaseIds();

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                GeneralUtils.SetSelectionData(ref dbs, tr, block, false);
            }

            Plant3DPartData entry = Assert.Single(dbs._Plants);
            Assert.Equal("Beams", entry.LayerName);
        }

        [Fact]
        public void AGridTurnedOffTheWorldAxesKeepsItsDirection()
        {
            Database db = new Database(true, false);
            ObjectId axis = ExportJobTests.AddToModelSpace(db, new Line());
            // Turned 30 degrees about Z.
            var grid = new Grid1D { CS = new Autodesk.AdvanceSteel.Geometry.Matrix3d(new[] { 0.866, -0.5, 0, 0, 0.5, 0.866, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 }) };
            AsDatabaseManager.Add(new AsObjectId(axis.OldIdPtr), grid);
            var plnt = new Plant3DPartData();
            var grids = new IFCoutGrid();

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                GeneralUtils.GetASData(axis, ref plnt, tr, ref grids);
            }

            Assert.Equal(new[] { 0.9, 0.5, 0 }, new[] { plnt.Normal.x, plnt.Normal.y, plnt.Normal.z });
        }

        [Fact]
        public void EachPropertyValueStaysBesideItsName()
        {
            Database db = new Database(true, false);
            Color byBlock = Color.FromColorIndex(ColorMethod.ByBlock, 0);
            ObjectId part = ExportJobTests.AddToModelSpace(db, new Line() { Layer = "Steel", Color = byBlock });
            ObjectId weld = ExportJobTests.AddToModelSpace(db, new Line());
            AsDatabaseManager.Add(new AsObjectId(part.OldIdPtr), new AtomicElement());
            var weldPoint = new WeldPoint();
            weldPoint.FaceShapes[WeldPattern.eSeamPosition.kMain] = "Flat";
            weldPoint.FaceShapes[WeldPattern.eSeamPosition.kOpposite] = "Convex";
            AsDatabaseManager.Add(new AsObjectId(weld.OldIdPtr), weldPoint);
            EllaVioGV._ExportedPropertyMode = ExportedPropertyMode.Tabbed;
            EllaVioGV._customProps = new List<CustomizedProps> { new CustomizedProps { _PropData = { new PropData { Property = "Surfcae Shape" } } } };
            var partData = new Plant3DPartData();
            var weldData = new Plant3DPartData();
            try
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    GeneralUtils.GetASDataNoGeom(part, ref partData, tr);
                    GeneralUtils.GetASDataNoGeom(weld, ref weldData, tr);
                }
            }
            finally
            {
                EllaVioGV._ExportedPropertyMode = ExportedPropertyMode.Standard;
                EllaVioGV._customProps.Clear();
            }

            Assert.Equal(byBlock.ToString(), ValueOf(partData, "Color"));
            Assert.Equal("Steel", ValueOf(partData, "LAYER"));
            Assert.Equal("Flat | Convex", ValueOf(weldData, "Surfcae Shape"));
        }
    }
}
