/*
 * Tests the property tree built when no settings have been saved. WithConfigHome points
 * XDG_CONFIG_HOME at a chosen folder for one action, so that tests can run against an empty or
 * prepared config folder.
 */
using System;
using System.IO;
using System.Linq;
using IFCout_AS.HelperClasses;
using Xunit;

namespace EllaVio.Tests
{
    [Collection("Host")]
    public class SettingsTreeTests
    {
        /// <summary>Runs action with the application-data folder pointed at home.</summary>
        internal static void WithConfigHome(string home, Action action)
        {
            string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            try
            {
                action();
            }
            finally
            {
                // Restoring in finally puts the old value back even when the action throws; a null
                // old value unsets the variable.
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            }
        }

        [Fact]
        public void WithNoSavedFileTheTreeHoldsEveryGroupWithItsPropertiesChecked()
        {
            // A fresh unused folder leaves no saved file, so the single root should mirror every
            // ADSPropertyTree group and property, all checked.
            WithConfigHome(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()), GeneralUtils.SetInitialProp);
            TreeViewModel root = Assert.Single(EllaVioGV._treeModels);
            var groups = new ADSPropertyTree().GetTreeItems();
            Assert.Equal(groups.Select(g => g.Name), root.Children.Select(g => g.Name));
            Assert.Equal(groups.SelectMany(g => g.Children.Select(p => g.Name + "/" + p.Name)),
                root.Children.SelectMany(g => g.Children.Select(p => p.ParentName + "/" + p.Name)));
            Assert.All(root.Children.SelectMany(g => g.Children), p => Assert.True(p._isChecked));
        }
    }
}
