/*
 * Tests the settings helpers in both GeneralUtils classes. It checks that a malformed settings
 * file is refused and its handle released, that relative paths pass when allowed, and that a
 * deleted settings section can no longer be read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EllaVio.HelperClasses;
using Xunit;
using AsUtils = IFCout_AS.HelperClasses.GeneralUtils;
using Utils = EllaVio.HelperClasses.GeneralUtils;

namespace EllaVio.Tests
{
    /// <summary>
    /// Sharing the Host collection makes xUnit run these tests one at a time with the tree tests,
    /// which change XDG_CONFIG_HOME and shared settings state.
    /// </summary>
    [Collection("Host")]
    public class SettingsFileTests
    {
        /// <summary>
        /// FileShare.None throws while any other handle is still open, so success shows the
        /// preceding call let go of the file.
        /// </summary>
        private static void AssertNotLocked(string path)
        {
            new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }

        [Fact]
        public void AMalformedSettingsFileIsRejectedAndLeftUnlocked()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<not-the-groups/>");
            var topics = new List<Topic>();

            Assert.False(Utils.SetGroups(path, false));
            AssertNotLocked(path);
            Utils.SetSTDProps(path, ref topics);
            AssertNotLocked(path);
            Assert.False(AsUtils.SetGroups(path, false));
            AssertNotLocked(path);

            // A new folder holds only the bad file under IFCoutADS, and SetInitialProp is expected
            // to throw when run against it.
            string home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string tree = Path.Combine(home, "IFCoutADS", IFCout_AS.HelperClasses.EllaVioGV.sFile);
            Directory.CreateDirectory(Path.GetDirectoryName(tree));
            File.Copy(path, tree);
            SettingsTreeTests.WithConfigHome(home, () => Assert.ThrowsAny<Exception>(() => AsUtils.SetInitialProp()));
            AssertNotLocked(tree);
        }

        [Fact]
        public void ARelativePathIsValidWhenRelativePathsAreAllowed()
        {
            Assert.True(Utils.IsValidPath(Path.Combine("out", "a.ifc"), true));
            Assert.True(AsUtils.IsValidPath(Path.Combine("out", "a.ifc"), true));
        }

        [Fact]
        public void DeletingASettingsSectionRemovesWhatWasWritten()
        {
            string value = "";
            AsUtils.WriteToRegistry("DeleteTest", "Key", "1");
            // Reading must succeed here, so the later false result shows deletion rather than a
            // failed write.
            Assert.True(AsUtils.ReadFromRegistry("DeleteTest", "Key", ref value));

            AsUtils.DeleteRegistry("DeleteTest");

            Assert.False(AsUtils.ReadFromRegistry("DeleteTest", "Key", ref value));
        }
    }
}
