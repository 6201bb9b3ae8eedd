/*
 * Base for the exported geometry records: an RGB color as three integers, plus Normal and Perp
 * vectors that start as zero vectors rather than null.
 */
using System;

namespace EllaVio.Models
{
    [Serializable]
    public class CECurve
    {
        public int Red { get; set; }
        public int Green { get; set; }
        public int Blue { get; set; }

        public VectorXYZ Normal { get; set; } = new VectorXYZ();
        public VectorXYZ Perp { get; set; } = new VectorXYZ();

        public CECurve() { }
    }
}
