/*
 * Holds one material quantity record: counts, lengths, volumes, weights and prices as numbers,
 * several of them again as display strings, plus descriptive text used for grouping and pricing.
 * The default constructor sets Count to 1 and the strings to empty, so Trim and Equals calls on
 * them do not meet null. The copy constructor copies fields one by one. EID is left out of XML
 * serialization.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System;

namespace EllaVio.Models
{
    public class MaterialData
    {
        public int Count { get; set; }
        public double Volume { get; set; }
        public double Price { get; set; }
        public double UnitPrice { get; set; }
        public double LengthD { get; set; }
        public double Weight { get; set; }
        public bool bModified { get; set; }
        public int DocIndex { get; set; }
        public double InsulationThickness { get; set; }

        public string Name { get; set; } = "";
        public string LongDescription { get; set; } = "";
        public string NominalSize { get; set; } = "";
        public string Standard { get; set; } = "";
        public string Schedule { get; set; } = "";
        public string MaterialName { get; set; } = "";
        public string CountS { get; set; } = "";
        public string Category { get; set; } = "";
        public string CostS { get; set; } = "";
        public string Spec { get; set; } = "";
        public string LineNumber { get; set; } = "";
        public string Length { get; set; } = "";
        public string Manufacturer { get; set; } = "";
        public string VolumeS { get; set; } = "";
        public string MaterialUnitWeight { get; set; } = "";
        public string UnitPriceS { get; set; } = "";
        /// <summary>
        /// Starts as CostUnit.Number. PricingXML stores it as the enum's name string.
        /// </summary>
        public CostUnit _CostUnit { get; set; } = CostUnit.Number;
        public string PressureClass { get; set; } = "";
        public string VolumeUnits { get; set; } = "";
        public string WeightUnits { get; set; } = "";
        public string InsulationType { get; set; } = "";
        public string InsulationThicknessS { get; set; } = "";
        public string Tag { get; set; } = "";
        /// <summary>
        /// Copies each listed field from pd. CountS is not among them, so the copy keeps its
        /// initializer value of an empty string.
        /// </summary>
        public MaterialData(MaterialData pd)
        {
            NominalSize = pd.NominalSize;
            Category = pd.Category;
            Tag = pd.Tag;
            InsulationThicknessS = pd.InsulationThicknessS;
            InsulationThickness = pd.InsulationThickness;
            InsulationType = pd.InsulationType;
            Count = pd.Count;
            CostS = pd.CostS;
            Standard = pd.Standard;
            Spec = pd.Spec;
            LineNumber = pd.LineNumber;
            Schedule = pd.Schedule;
            Length = pd.Length;
            Manufacturer = pd.Manufacturer;
            LongDescription = pd.LongDescription;
            MaterialName = pd.MaterialName;
            MaterialUnitWeight = pd.MaterialUnitWeight;
            VolumeUnits = pd.VolumeUnits;
            WeightUnits = pd.WeightUnits;
            Name = pd.Name;
            Price = pd.Price;
            UnitPrice = pd.UnitPrice;
            UnitPriceS = pd.UnitPriceS;
            _CostUnit = pd._CostUnit;
            LengthD = pd.LengthD;
            Volume = pd.Volume;
            VolumeS = pd.VolumeS;
            Weight = pd.Weight;
            EID = pd.EID;
            PressureClass = pd.PressureClass;
            DocIndex = pd.DocIndex;
            bModified = pd.bModified;
            
        }
        /// <summary>
        /// Compares only Name and Category, using case-sensitive ordinal string Equals. Counts,
        /// sizes, prices and EID play no part.
        /// </summary>
        public bool IsEqual(MaterialData pd)
        {
            return pd.Name.Equals(Name) && pd.Category.Equals(Category) && pd.Category.Equals(Category);
        }
        /// <summary>
        /// XmlSerializer neither writes nor reads EID, so a record loaded from XML has the default
        /// ObjectId.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ObjectId EID { get; set; } 
        /// <summary>
        /// Count starts at 1 so a new record stands for one item. UnitPrice and Volume stay 0 until
        /// set.
        /// </summary>
        public MaterialData()
        {
            Schedule = "";
            Standard = "";
            Tag = "";
            InsulationThicknessS = "";
            InsulationThickness = 0.0;
            InsulationType = "";
            Count = 1;
            Category = "";
            Weight = 0.0;
            LengthD = 0.0;
            NominalSize = "";
            Spec = "";
            LineNumber = "";
            Length = "";
            Manufacturer = "";
            DocIndex = 0;
            MaterialName = "";
            MaterialUnitWeight = "";
            Name = "";
            Price = 0.0;
            _CostUnit = CostUnit.Number;

        }
    }
}
