/*
 * Modal WPF dialog that edits a single value. The caller sets DlgTitle, DlgLabel, Value,
 * ModeValue, StringArray and the apply-to-all flags before showing it, then reads OK, Value or
 * IntValue, and bApplyToAll after it closes. The OK button accepts the trimmed text only when it
 * is not empty and, in mode 0 with CheckName on, does not match an existing name regardless of
 * case.
 */
using EllaVio.HelperClasses;
using System;
using System.Collections.Generic;
using System.Windows;

namespace EllaVio.Views
{
    public partial class EditOneFieldIFC : Window
    {
        public bool OK { get; set; }
        public string Value { get; set; } = "";
        public double DblValue { get; set; }
        public int IntValue { get; set; }
        public int ModeValue { get; set; }

        public string DlgTitle { get; set; } = "";

        public string DlgLabel { get; set; } = "";

        /// <summary>
        /// Read in Window_Loaded, so it has to be set before the window is shown.
        /// </summary>
        public bool bShowApplyToAll = false;

        /// <summary>
        /// Only ever set to true, when OK succeeds with the box checked; the dialog never resets it
        /// to false.
        /// </summary>
        public bool bApplyToAll = false;

        public bool CheckName { get; set; }

        public IList<string> StringArray { get; set; }

        public List<double> DoubleArray { get; set; }

        public EditOneFieldIFC()
        {
            InitializeComponent();


            Icon = EllaVioGV.GetEmbeddedImage("EllaVio.Image.ifcout.png");
            OKButton.Content = EllaVioGV.Translate("OK");
            Cancel.Content = EllaVioGV.Translate("Cancel");
            ApplyToAll.Content = EllaVioGV.Translate("Component Specific Tabs?");
            StringArray = new List<string>();
            DoubleArray = new List<double>();
            CheckName = true;
        }


        private void OKButton_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                string s1 = EditValue.Text.Trim();
                if (s1.Length == 0)
                {
                    GeneralUtils.DisplayMessage("Name cannot be null");
                    return;
                }

                // For example, with StringArray ["Beam"], typing " beam " trims to "beam", matches
                // ignoring case, and is rejected while the dialog stays open.
                if (ModeValue == 0 && StringArray.Count > 0)
                {
                    foreach (string s in StringArray)
                    {
                        if (s.Equals(s1, StringComparison.CurrentCultureIgnoreCase) && CheckName)
                        {
                            GeneralUtils.DisplayMessage("Name already exists");
                            return;
                        }
                    }
                }
                // Mode 0 stores the trimmed text. Mode 1 parses the trimmed text, and a
                // non-integer throws into the catch below, so the dialog stays open. Other modes
                // set neither value.
                if (ModeValue == 0)
                    Value = s1;
                else if (ModeValue == 1)
                    IntValue = Convert.ToInt32(s1);

                if (ApplyToAll.IsChecked == true)
                    this.bApplyToAll = true;

                OK = true;
                Close();
            }
            catch (System.Exception ex)
            {
                GeneralUtils.DisplayMessage("Error 27: " + ex.Message);
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // The OK flag is false on cancel, so the caller ignores Value and IntValue.
            OK = false;
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The title is translated here, so callers pass the untranslated text.
            DlgTitle = EllaVioGV.Translate(DlgTitle);
            this.Title = DlgTitle;
            LabelName.Text = DlgLabel;
            EditValue.Text = Value;

            if (!this.bShowApplyToAll)
                this.ApplyToAll.Visibility = Visibility.Hidden;
            else
                this.ApplyToAll.Visibility = Visibility.Visible;

            // The translated title is compared with the translated name.
            if (DlgTitle.Equals(EllaVioGV.Translate("Custom Member Name")))
                this.ApplyToAll.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Keeps OK disabled for empty or whitespace-only text. Setting EditValue.Text in
        /// Window_Loaded also raises this event, so the initial state follows the initial Value.
        /// </summary>
        private void EditValue_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (EditValue.Text.Trim().Length > 0)
                OKButton.IsEnabled = true;
            else
                OKButton.IsEnabled = false;
        }

    }
}
