/*
 * Groups material records and lists of their attribute values, holds selectable element rows for a
 * bound view, and keeps a unit-price table in parallel lists. PricingXML stores each price entry
 * at the same index in all nine of its lists. AddItem appends to every list together, and SetPrice
 * depends on that alignment to read and overwrite a row. SetPrice finds a row by category plus
 * nominal size and one more shared field, or by name when either of those is blank. It then either
 * updates that row's price and cost type or appends a new row.
 */
using EllaVio.HelperClasses;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace EllaVio.Models
{
    public class MaterialDataMultiGroup
    {
        public List<MaterialData> _MaterialDataArray { get; set; }

        public List<BuiltInCategory> CategoryRvts { get; set; }
        public List<string> Types { get; set; }
        public List<string> MaterialNames { get; set; }
        public List<string> Categories { get; set; }
        public List<string> Families { get; set; }
        public List<string> StructuralTypes { get; set; }
        public List<MaterialDataSingleGroup> MaterialDataSingleCollection { get; set; }
        public int NumberOfBolts { get; set; }

        /// <summary>
        /// This initializer runs during construction, so the global saved state and its Doc must
        /// already be set before any MaterialDataMultiGroup is created.
        /// </summary>
        public string ProjectFile = EllaVioCurrentGlobalVars._savedState.Doc.Name;

        /// <summary>
        /// Creates every list empty so callers can Add right away without null checks.
        /// </summary>
        public MaterialDataMultiGroup()
        {
            CategoryRvts = new List<BuiltInCategory>();
            MaterialDataSingleCollection = new List<MaterialDataSingleGroup>();
            _MaterialDataArray = new List<MaterialData>();

            Types = new List<string>();
            MaterialNames = new List<string>();
            Categories = new List<string>();
            Families = new List<string>();
            StructuralTypes = new List<string>();
        }
    }

    public class MaterialDataSingleGroup
    {
        public List<string> Names { get; set; }
    }
    /// <summary>
    /// A selectable row for one element, keyed for comparison by name, category and object id.
    /// </summary>
    public class FamilyInstancedata:ViewModelBase
    {
        public string Name { get; set; }
        public string Category { get; set; }
        public string Level {  get; set; }
        public string UserData { get; set; }
        bool _IsSelected;
        public string FamilyType { get; set; }
        public string Material { get; set; }

        public Autodesk.AutoCAD.DatabaseServices.ObjectId Eid { get; set; }
     
        public int Index { get; set; }
        public ElementData ElementData {  get; set; }
        /// <summary>
        /// Strings start as empty rather than null so the Equals calls in IsEqualTo work on this
        /// side. Eid starts as ObjectId.Null.
        /// </summary>
        public FamilyInstancedata()
        {
            this.Name = "";
            this.Level = "";
            this.Category = "";
            this.FamilyType = "";
            this.Material = "";
            this.Eid = Autodesk.AutoCAD.DatabaseServices.ObjectId.Null;
            this._IsSelected = false;
            this.UserData = "";
        }

        /// <summary>
        /// Returns true only when Name and Category match with case-sensitive ordinal string Equals
        /// and Eid is the same. Level, FamilyType, Material, UserData and Index are not compared.
        /// </summary>
        public bool IsEqualTo(FamilyInstancedata fm)
        {
            if (this.Name.Equals(fm.Name) && this.Category.Equals(fm.Category) && this.Eid == fm.Eid)
            {
                return true;
            }

            return false;
        }

        public bool IsSelected
        {
            get
            {
                return this._IsSelected;
            }
            set
            {
                // Raises the change notification only on a real change, so setting the same value
                // again does not trigger a UI update.
                if (this._IsSelected != value)
                {
                    this._IsSelected = value;
                    RaisePropertyChanged(() => IsSelected);
                }
            }
        }
    }

    /// <summary>
    /// Each price entry is spread across these lists at one shared index, so every list must grow
    /// together.
    /// </summary>
    public class PricingXML
    {
        public string XMLFileName { get; set; } = "";

        public List<string> Name { get; set; }= new List<string>();

        public List<string> Category { get; set; }= new List<string>();
        public List<string> NominalSize { get; set; }= new List<string>();
        public List<string> LongDescription { get; set; }= new List<string>();
        public List<string> Standard { get; set; }= new List<string>();
        public List<string> Schedule { get; set; }= new List<string>();
        public List<string > Material { get; set; }= new List<string>();
        public List<string> UnitPrice { get; set; }= new List<string>();
        public List<string> CostType { get; set; }= new List<string>();

        /// <summary>
        /// Appends one value to each of the nine lists in a single call, which keeps the indices
        /// aligned. UnitPrice is stored with one decimal, so 12.36 becomes "12.4". The cost unit is
        /// stored as its enum name.
        /// </summary>
        private void AddItem( MaterialData MatData)
        {
            this.Category.Add(MatData.Category);
            this.NominalSize.Add(MatData.NominalSize);
            this.LongDescription.Add(MatData.LongDescription);
            this.Standard.Add(MatData.Standard);
            this.Schedule.Add(MatData.Schedule);
            this.Material.Add(MatData.MaterialName);
            this.UnitPrice.Add(MatData.UnitPrice.ToString("0.0"));
            this.CostType.Add(MatData._CostUnit.ToString());
            this.Name.Add(MatData.Name);

        }
        public void SetPrice(MaterialData MatData)
        {
            int i = 0;
            bool bFound = false;
            // i counts the rows visited. A break leaves it on the matching row, and when nothing
            // matches the row is appended instead.
            foreach (string s in Category)
            {
                // When both category and size are non-blank, they decide the match together with
                // one more non-blank field that the row shares. Name is tried only otherwise:
                // Category "Pipe" with a blank NominalSize falls to name matching.
                if (MatData.Category.Trim().Length > 0 && MatData.NominalSize.Trim().Length > 0)
                {
                    if (MatData.Category.Equals(s) && MatData.NominalSize.Equals(NominalSize[i])
                        && ((MatData.LongDescription.Trim().Length > 0 && LongDescription[i].Equals(MatData.LongDescription))
                        || (MatData.Standard.Trim().Length > 0 && Standard[i].Equals(MatData.Standard))
                        || (MatData.Schedule.Trim().Length > 0 && Schedule[i].Equals(MatData.Schedule))
                        || (MatData.MaterialName.Trim().Length > 0 && Material[i].Equals(MatData.MaterialName))))
                    {
                        bFound = true;
                        break;
                    }
                }
                else if (MatData.Name.Trim().Length > 0 && MatData.Name.Equals(Name[i]))
                {
                    bFound = true;
                    break;
                }

                i++;
                
            }
            // No matching row, so the record becomes a new row.
            if(!bFound)
            {
                AddItem(MatData);
                return;
            }
            
            // Counts how many of five fields, each non-blank on the input, equal the stored row.
            // After a category-and-size match the size check adds 1, so one more agreeing field is
            // enough. For example, same Standard but different Schedule gives 2 and an update,
            // while only the size agreeing gives 1 and a new row.
            int iCounter = 0;
            if (MatData.LongDescription.Trim().Length > 0 && LongDescription[i].Equals(MatData.LongDescription))
            {
                iCounter++;
            }
            if (MatData.Standard.Trim().Length > 0 && Standard[i].Equals(MatData.Standard))
            {
                iCounter++;
            }
            if (MatData.Schedule.Trim().Length > 0 && Schedule[i].Equals(MatData.Schedule))
            {
                iCounter++;
            }
            if (MatData.MaterialName.Trim().Length > 0 && Material[i].Equals(MatData.MaterialName))
            {
                iCounter++;
            }
            if (MatData.NominalSize.Trim().Length > 0 && NominalSize[i].Equals(MatData.NominalSize))
            {
                iCounter++;
            }
            // Overwrites only price and cost type in place. The description, standard, schedule,
            // material and size columns keep their stored text.
            if (iCounter > 1)
            {
                UnitPrice[i] = MatData.UnitPrice.ToString("0.0");
                CostType[i] = MatData._CostUnit.ToString();
            }
            else
            {
                //add it to the list
                AddItem(MatData);
            }
        
        }
}
}
