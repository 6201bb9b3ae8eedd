/*
 * Chooses what a cost is measured per; Length is the default.
 */
using System.Windows.Media.Media3D;
using EllaVio.HelperClasses;

namespace EllaVio.Models
{
    public enum CostUnit
    {
        Length,
        Volume,
        Weight,
        Number
    }
}
