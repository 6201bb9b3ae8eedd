/*
 * Collects one value from the user for a caller that presets the public properties, shows the
 * window and then reads OK, Value or IntValue, and bApplyToAll. ModeValue 0 treats the text as a
 * name checked against StringArray; ModeValue 1 parses it as an integer. Window_Loaded copies the
 * preset title, label and value into the controls, so those properties must be set before the
 * window is shown.
 */
using IFCout_AS.HelperClasses;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace IFCout_AS.Views
{
    public partial class EditOneFieldIFC : Window
    {
        /// <summary>
        /// Set by the caller before showing; when false, Window_Loaded collapses the "Apply to all"
        /// box.
        /// </summary>
        public bool bShowApplyToAll;

        /// <summary>
        /// Becomes true only when OK is accepted with the box ticked; nothing here sets it back to
        /// false.
        /// </summary>
        public bool bApplyToAll;

        public bool OK { get; set; }

        public double DblValue { get; set; }

        public int IntValue { get; set; }

        public int ModeValue { get; set; }

        public bool CheckName { get; set; }

        public IList<string> StringArray { get; set; }

        public List<double> DoubleArray { get; set; }

        public string DlgTitle { get; set; } = "";

        public string Value { get; set; } = "";

        public string DlgLabel { get; set; } = "";

        public EditOneFieldIFC()
        {
            InitializeComponent();
            Icon = (ImageSource)EllaVioGV.GetEmbeddedImage("EllaVio.Image.ifcoutnn.png");
            OKButton.Content = EllaVioGV.Translate("OK");
            Cancel.Content = EllaVioGV.Translate("Cancel");
            StringArray = new List<string>();
            DoubleArray = new List<double>();
            CheckName = true;
        }

        private void OKButton_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // The trimmed text drives the empty and duplicate checks, and ModeValue 0 stores
                // it in Value.
                string str = EditValue.Text.Trim();
                if (str.Length == 0)
                {
                    GeneralUtils.DisplayMessage("Name cannot be null");
                    return;
                }
                if (ModeValue == 0 && StringArray.Count > 0)
                {
                    foreach (string text in StringArray)
                    {
                        // The match ignores case under the current culture, so "Beam" in the list
                        // rejects "beam"; with CheckName false no entry is rejected.
                        if (text.Equals(str, StringComparison.CurrentCultureIgnoreCase) && CheckName)
                        {
                            GeneralUtils.DisplayMessage("Name already exists");
                            return;
                        }
                    }
                }
                if (ModeValue == 0)
                {
                    Value = str;
                }
                else if (ModeValue == 1)
                {
                    // A non-numeric entry such as "12a" throws here; the catch shows the message
                    // and the window stays open with OK unchanged.
                    IntValue = Convert.ToInt32(str);
                }
                if (ApplyToAll.IsChecked == true)
                {
                    bApplyToAll = true;
                }
                OK = true;
                Close();
            }
            catch (Exception ex)
            {
                GeneralUtils.DisplayMessage("Error 27: " + ex.Message);
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            OK = false;
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DlgTitle = EllaVioGV.Translate(DlgTitle) + EllaVioGV.CurrentVersion;
            Title = DlgTitle;
            LabelName.Text = DlgLabel;
            // A non-empty preset raises TextChanged, which enables OK; with an empty preset the
            // button stays enabled and the click handler's empty check rejects it.
            EditValue.Text = Value;
            if (!bShowApplyToAll)
            {
                ApplyToAll.Visibility = Visibility.Collapsed;
                return;
            }
            ApplyToAll.Visibility = Visibility.Visible;
            // The title is compared in the same form: translated, with the version suffix.
            if (DlgTitle.Equals(EllaVioGV.Translate("Custom Member Name") + EllaVioGV.CurrentVersion))
            {
                ApplyToAll.Visibility = Visibility.Collapsed;
            }
        }

        private void EditValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (EditValue.Text.Trim().Length > 0)
            {
                OKButton.IsEnabled = true;
                return;
            }
            OKButton.IsEnabled = false;
        }
    }
}
