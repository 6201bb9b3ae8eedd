/*
 * Tests that PricingXML keeps a separate row for each material of the same category and size, and
 * that setting an existing record again overwrites its price in place.
 */
using EllaVio.Models;
using Xunit;

namespace EllaVio.Tests
{
    public class MaterialPricingTests
    {
        [Fact]
        public void RecordsOfOneSizeInTwoMaterialsKeepOneRowEach()
        {
            var prices = new PricingXML();
            var steel = new MaterialData { Category = "Pipe", NominalSize = "4", MaterialName = "CS", UnitPrice = 10 };
            var stainless = new MaterialData { Category = "Pipe", NominalSize = "4", MaterialName = "SS", UnitPrice = 30 };

            prices.SetPrice(steel);
            prices.SetPrice(stainless);
            // Re-setting SS at 35 must replace its 30, so the prices read 10.0 and 35.0.
            stainless.UnitPrice = 35;
            prices.SetPrice(stainless);

            Assert.Equal(new[] { "CS", "SS" }, prices.Material);
            Assert.Equal(new[] { "10.0", "35.0" }, prices.UnitPrice);
        }
    }
}
