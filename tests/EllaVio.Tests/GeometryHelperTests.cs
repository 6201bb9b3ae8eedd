using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using EllaVio.HelperClasses;
using EllaVio.Models;
using Xunit;

namespace EllaVio.Tests
{
    public class GeometryHelperTests
    {
        [Fact]
        public void PointsWithinToleranceCollapseInAHashSet()
        {
            var set = new HashSet<Point3d>(new Point3dComparer(1e-3))
            {
                new Point3d(1, 2, 3),
                new Point3d(1.0001, 2, 3),
                new Point3d(1.5, 2, 3),
                // Within the tolerance, on either side of a rounding step.
                new Point3d(2.0004, 0, 0),
                new Point3d(2.0006, 0, 0),
            };

            Assert.Equal(3, set.Count);
        }

        [Fact]
        public void UnorderedEdgesAreWalkedIntoOneRun()
        {
            var a = new PointXYZ(0, 0, 0);
            var b = new PointXYZ(1, 0, 0);
            var c = new PointXYZ(1, 1, 0);
            var d = new PointXYZ(0, 1, 0);
            var edges = new List<PolygonReconstructor.Edge>
            {
                new PolygonReconstructor.Edge { Start = a, End = b },
                new PolygonReconstructor.Edge { Start = c, End = d },
                // A nearly equal copy of b snaps onto b.
                new PolygonReconstructor.Edge { Start = new PointXYZ(1.0000001, 0, 0), End = c },
            };

            var run = PolygonReconstructor.GetOrderedPoints(edges);

            Assert.Equal(new[] { a, b, c, d }, run);
        }

        [Fact]
        public void NoEdgesGiveNoPoints()
        {
            Assert.Empty(PolygonReconstructor.GetOrderedPoints(new List<PolygonReconstructor.Edge>()));
        }
    }
}
