/*
 * Holds a fixed set of named numeric values as doubles, each starting at 0. It has only a
 * parameterless constructor and no behavior. The class is marked Serializable.
 */
using System;

namespace EllaVio.Models
{
    [Serializable]
    public class BaseValues
    {
        public double B1 { get; set; }
        public double B2 { get; set; }
        public double D1 { get; set; }
        public double D2 { get; set; }
        public double H1 { get; set; }
        public double H2 { get; set; }
        public double L { get; set; }
        public double LS { get; set; }
        public double OF { get; set; }
        public double W1 { get; set; }
        public double W2 { get; set; }
        public double DO { get; set; }
        public double HA { get; set; }
        public double LA { get; set; }
        public double D { get; set; }
        public double DISP { get; set; }
        public double D3 { get; set; }
        public double D4 { get; set; }
        public double L1 { get; set; }
        public double L2 { get; set; }
        public double L3 { get; set; }
        public double L4 { get; set; }
        public double A { get; set; }
        public double R { get; set; }
        public double DA { get; set; }
        /// <summary>
        /// l1 and l2 differ from L1 and L2 only by letter case. C# treats them as separate
        /// properties, so keep the exact case whenever reading or writing them.
        /// </summary>
        public double l1 { get; set; }
        public double l2 { get; set; }
        public BaseValues() { }
    }

}
