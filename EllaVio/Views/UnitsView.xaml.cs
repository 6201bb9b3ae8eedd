/*
 * Lets the user give the drawing's length unit. OK sets the unit multiplier for the session and
 * stores it, with the do-not-ask choice, under "Settings" for GeneralUtils.SetUnits.
 */
using EllaVio.HelperClasses;
using System.Windows;

namespace EllaVio.Views
{
    public partial class UnitsView : Window
    {
        public bool OK { get; set; }

        public UnitsView()
        {
            InitializeComponent();
            UnitsLabel.Text = EllaVioGV.Translate("Drawing units");
            // The order matches the indexes of EllaVioCurrentGlobalVars.SetUnitMultiplier.
            foreach (string s in new[] { "Meters", "Centimeters", "Millimeters", "Feet", "Inches" })
                UnitsCombo.Items.Add(EllaVioGV.Translate(s));
            UnitsCombo.SelectedIndex = EllaVioCurrentGlobalVars.MultiplierIndex();
            DoNotAsk.Content = EllaVioGV.Translate("Do not ask again");
            DoNotAsk.IsChecked = EllaVioCurrentGlobalVars.DonotaskAgain;
            OKButton.Content = EllaVioGV.Translate("OK");
            Cancel.Content = EllaVioGV.Translate("Cancel");
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            EllaVioCurrentGlobalVars.SetUnitMultiplier(UnitsCombo.SelectedIndex);
            EllaVioCurrentGlobalVars.DonotaskAgain = DoNotAsk.IsChecked == true;
            EllaVioCurrentGlobalVars._bUnitsSet = true;
            GeneralUtils.WriteToRegistry("Settings", "UNITSMULTIPLIER", UnitsCombo.SelectedIndex.ToString());
            GeneralUtils.WriteToRegistry("Settings", "UNITSDONOTASK", EllaVioCurrentGlobalVars.DonotaskAgain ? "YES" : "NO");
            OK = true;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
