using System.Collections.Generic;
using Autodesk.AdvanceSteel.Modeler;
using EllaVio.Models;
using Xunit;
using AsPoint = Autodesk.AdvanceSteel.Geometry.Point3d;

namespace EllaVio.Tests
{
    public class AdvanceSteelBodyTests
    {
        [Fact]
        public void ModelerFaceBecomesPlaneWithItsOpeningAndSkipsUnknownVertices()
        {
            var body = new ModelBody
            {
                vertices = new[]
                {
                    new AsPoint(0, 0, 0), new AsPoint(10, 0, 0), new AsPoint(10, 10, 0), new AsPoint(0, 10, 0),
                    new AsPoint(4, 4, 0), new AsPoint(6, 4, 0), new AsPoint(6, 6, 0),
                },
                faces = new[]
                {
                    new ModelerBody.FaceInfo
                    {
                        OuterContour = new[] { 0, 1, 2, 3 },
                        InnerContours = new[] { new[] { 4, 5, 6, 99 }, new[] { 42 } },
                    },
                },
            };
            var planes = new List<IFCFlatPlane>();
            var brep = new BrepSimpleClone();

            IFCout_AS.HelperClasses.GeneralUtils.AddOneModelBody(body, ref planes, ref brep);

            Assert.Empty(planes);
            IFCFlatPlane plane = Assert.Single(brep._planes);
            Assert.Equal(new[] { 0.0, 10, 10, 0 }, plane._points.ConvertAll(p => p.x));
            // The opening keeps its three known vertices; a contour with none is dropped.
            Assert.Equal(3, Assert.Single(plane._innerpoints).Count);
        }
    }
}
