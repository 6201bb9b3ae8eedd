using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Modelling;
using IFCout_AS.HelperClasses;
using IFCout_AS.Models;
using Xunit;

namespace EllaVio.Tests
{
    public class AdvanceSteelPropertyTests
    {
        private static string ValueOf(RootADSObject o, string name) => o.propValues[o.PropNames.IndexOf(name)];

        [Fact]
        public void PartMarksAndAnchorSizeAreExportedAsTheirRealValues()
        {
            var anchor = new AnchorPattern { SinglePartPrefix = "A", SinglePartNumber = "12", Radius = 8, Name = "Anchor", MainPartUsedForBOM = true };

            var wrapped = new ADSAnchorPattern(anchor);

            Assert.Equal("12", ValueOf(wrapped, "Single part mark"));
            Assert.Equal("16", ValueOf(wrapped, "Diameter"));
            Assert.Equal("True", SetProperty.MainPartUsedForBOM(anchor));
        }
    }
}
