/*
 * Holds one coloured line of text for display; only ForegroundColor raises a change notice, and
 * the parameterless constructor starts it white.
 */
using System.Windows.Media;

namespace IFCout_AS.HelperClasses
{
    public class ResultData : ViewModelBase
    {
        protected Brush foreColor;

        public Brush ForegroundColor
        {
            get { return foreColor; }
            set
            {
                foreColor = value;
                RaisePropertyChanged("ForegroundColor");
            }
        }

        public string LineText { get; set; }

        public ResultData()
        {
            ForegroundColor = Brushes.White;
        }

        public ResultData(string text)
        {
            LineText = text;
        }
    }
}
