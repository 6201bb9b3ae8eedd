/*
 * Shows one message with an OK button.
 */
using EllaVio.HelperClasses;
using System.Windows;

namespace EllaVio.Views
{
    public partial class MessageView : Window
    {
        public MessageView(string s)
        {
            InitializeComponent();
            MessageText.Text = s;
            OKButton.Content = EllaVioGV.Translate("OK");
        }

        /// <summary>
        /// The two parts are joined with no separator, so any space or line break must already be
        /// inside one of them.
        /// </summary>
        public MessageView(string s, string s2) : this(s + s2)
        {
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
