/*
 * Asks one question; OK is true only when the user confirms.
 */
using EllaVio.HelperClasses;
using System.Windows;

namespace EllaVio.Views
{
    public partial class MessageConfirmView : Window
    {
        /// <summary>
        /// Stays false when the user clicks No or closes the window another way, so callers can
        /// treat only true as consent.
        /// </summary>
        public bool OK { get; set; }

        public MessageConfirmView(string s)
        {
            InitializeComponent();
            MessageText.Text = s;
            OKButton.Content = EllaVioGV.Translate("Yes");
            Cancel.Content = EllaVioGV.Translate("No");
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Set before Close, so the caller reads it once ShowDialog returns.
            OK = true;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
