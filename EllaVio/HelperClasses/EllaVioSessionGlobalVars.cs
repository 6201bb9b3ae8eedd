/*
 * Keeps process-wide settings in static fields: two XML file names, a conversion factor between a
 * chosen length unit and the IFC output unit, and a table of per-document state. SetUnitMultiplier
 * reads _IFCUnits and the chosen unit index and stores the factor that UnitMultiplier and
 * MultiplierIndex later return, so _IFCUnits has to be set before it is called. Update finds or
 * creates the state entry for a document by its name, makes it the current _savedState and records
 * the document in EllaVioGV.Doc.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
namespace EllaVio.HelperClasses
{
    public static class EllaVioSessionGlobalVars
    {
        public static string RevitFamiliesFileName = "RevitFamilies.xml";
        public static string AutocadModelFileName = "AutoCADModel.xml";
    }

    public static class EllaVioCurrentGlobalVars
    {
        /// <summary>
        /// Positions of the length units that the index refers to; SetUnitMultiplier compares its
        /// argument against these five values only.
        /// </summary>
        private const int MetersIndex = 0;
        private const int CentimetersIndex = 1;
        private const int MillimetersIndex = 2;
        private const int FeetIndex = 3;
        private const int InchesIndex = 4;

        public static bool _bUnitsSet = false;
        /// <summary>
        /// Target unit read by SetUnitMultiplier; changing it later does not recompute the stored
        /// factor, so SetUnitMultiplier must be called again after any change.
        /// </summary>
        public static IFCUnits _IFCUnits = IFCUnits.Millimetre;

        /// <summary>
        /// Starts as Centimeters while the factor below stays -1.0, so until SetUnitMultiplier runs
        /// MultiplierIndex reports 1 but UnitMultiplier reports -1.0.
        /// </summary>
        private static int _iMultiplierIndex = CentimetersIndex; //default Centimeters
        private static double _dUnitrMultiplier = -1.0;
        /// <summary>
        /// Keyed by Document.Name and created on the first Update call; two documents with the same
        /// name share one entry.
        /// </summary>
        public static Dictionary<string, EllaVioGlobalVars> SavedStates;
        public static bool DonotaskAgain = false;
        public static EllaVioGlobalVars _savedState = null;
        public static EllaVioGlobalVars _savedStateBackup = new EllaVioGlobalVars();


        public static double UnitMultiplier()
        {
            return _dUnitrMultiplier;
        }
        public static int MultiplierIndex()
        {
            return _iMultiplierIndex;
        }
        /// <summary>
        /// Stores how many IFC units make one unit of the chosen index, e.g. index 3 (feet) with
        /// _IFCUnits Millimetre gives 304.8 because 1 ft = 304.8 mm, and index 0 (meters) with Inch
        /// gives 39.3701. A negative index changes nothing; an index above 4 updates the stored
        /// index but keeps the old factor, as does an _IFCUnits value other than the five handled.
        /// </summary>
        public static void SetUnitMultiplier(int index)
        {
            if (index < 0) return;
            _iMultiplierIndex = index;
            if (index == MetersIndex)
            {
                if (_IFCUnits == IFCUnits.Metre)
                {
                    _dUnitrMultiplier = 1.0;
                }
                else if (_IFCUnits == IFCUnits.Centimetre)
                {
                    _dUnitrMultiplier = 100.0;
                }
                else if (_IFCUnits == IFCUnits.Millimetre)
                {
                    _dUnitrMultiplier = 1000.0;
                }
                else if (_IFCUnits == IFCUnits.Foot)
                {
                    _dUnitrMultiplier = 3.28084;
                }
                else if (_IFCUnits == IFCUnits.Inch)
                {
                    _dUnitrMultiplier = 39.3701;
                }
            }
            else if (index == CentimetersIndex)
            {
                if (_IFCUnits == IFCUnits.Centimetre)
                {
                    _dUnitrMultiplier = 1.0;
                }
                else if (_IFCUnits == IFCUnits.Metre)
                {
                    _dUnitrMultiplier = 0.01;
                }
                else if (_IFCUnits == IFCUnits.Millimetre)
                {
                    _dUnitrMultiplier = 10;
                }
                else if (_IFCUnits == IFCUnits.Foot)
                {
                    _dUnitrMultiplier = 0.0328084;
                }
                else if (_IFCUnits == IFCUnits.Inch)
                {
                    _dUnitrMultiplier = 0.393701;
                }
            }
            else if (index == MillimetersIndex)
            {
                if (_IFCUnits == IFCUnits.Millimetre)
                {
                    _dUnitrMultiplier = 1.0;
                }
                else if (_IFCUnits == IFCUnits.Metre)
                {
                    _dUnitrMultiplier = 0.001;
                }
                else if (_IFCUnits == IFCUnits.Centimetre)
                {
                    _dUnitrMultiplier = 0.1;
                }
                else if (_IFCUnits == IFCUnits.Foot)
                {
                    _dUnitrMultiplier = 0.00328084;
                }
                else if (_IFCUnits == IFCUnits.Inch)
                {
                    _dUnitrMultiplier = 0.0393701;
                }
            }
            else if (index == FeetIndex)
            {
                if (_IFCUnits == IFCUnits.Foot)
                {
                    _dUnitrMultiplier = 1.0;
                }
                else if (_IFCUnits == IFCUnits.Metre)
                {
                    _dUnitrMultiplier = 0.3048;
                }
                else if (_IFCUnits == IFCUnits.Centimetre)
                {
                    _dUnitrMultiplier = 30.48;
                }
                else if (_IFCUnits == IFCUnits.Millimetre)
                {
                    _dUnitrMultiplier = 304.8;
                }
                else if (_IFCUnits == IFCUnits.Inch)
                {
                    _dUnitrMultiplier = 12;
                }
            }
            else if (index == InchesIndex)
            {
                if (_IFCUnits == IFCUnits.Inch)
                {
                    _dUnitrMultiplier = 1.0;
                }
                else if (_IFCUnits == IFCUnits.Metre)
                {
                    _dUnitrMultiplier = 0.0254;
                }
                else if (_IFCUnits == IFCUnits.Centimetre)
                {
                    _dUnitrMultiplier = 2.54;
                }
                else if (_IFCUnits == IFCUnits.Millimetre)
                {
                    _dUnitrMultiplier = 25.4;
                }
                else if (_IFCUnits == IFCUnits.Foot)
                {
                    _dUnitrMultiplier = 0.0833333;
                }
            }

        }

        /// <summary>
        /// Throws on a null doc because every branch reads doc.Name; each branch ends by pointing
        /// EllaVioGV.Doc at the given document.
        /// </summary>
        public static void Update(Document doc)
        {
            // First call: build the table and give this document a fresh state.
            if (SavedStates == null)
            {
                SavedStates = new Dictionary<string, EllaVioGlobalVars>();
                _savedState = new EllaVioGlobalVars();
                SavedStates.Add(doc.Name, _savedState);
                EllaVioGV.Doc = doc;
                return;
            }
            else if (SavedStates.ContainsKey(doc.Name))
            {
                // Known name: reuse the stored state object instead of creating a new one.
                _savedState = SavedStates[doc.Name];
                EllaVioGV.Doc = doc;
                return;
            }
            else
            {
                // Unseen name: add a fresh state, so the table grows by one entry per distinct
                // document name.
                _savedState = new EllaVioGlobalVars();
                SavedStates.Add(doc.Name, _savedState);
                EllaVioGV.Doc = doc;
                return;
            }

        }

    }
    public class EllaVioGlobalVars
    {
        public Document Doc;

    }
}
