/*
 * Holds the data and view-model types shared by the add-in's selection lists, property panels,
 * bill-of-materials options and material grouping. Most of them derive from ViewModelBase and call
 * RaisePropertyChanged only when a setter gets a value different from the stored one, so assigning
 * the same value raises no notification. Apart from the registry read in Translation, the types
 * only carry ids, names, flags and totals.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using IFCout_AS.HelperClasses;
using IFCout_AS.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http.Headers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO.Compression;
using global::System.Security.Cryptography;
using System.Reflection.Emit;
using Autodesk.AdvanceSteel.Modelling;
using Application = Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AdvanceSteel.CADAccess;
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;
using System.Net.Http;
using EllaVio.Models;

namespace IFCout_AS.Models
{
    /// <summary>
    /// Same behaviour as PropertyMapper.Translation: Symbol stays "en" unless the registry read
    /// succeeds, and any exception from it is swallowed.
    /// </summary>
    public class Translation
    {
        public String Symbol { get; set; } = "en";

        public Translation()
        {
            try
            {
                string lng = "";
                if (GeneralUtils.ReadFromRegistry("Language", "Key", ref lng))
                {
                    Symbol = lng;
                }
            }
            catch
            {
            }

        }
        /// <summary>
        /// name, nativeName and dir are left null by the constructor.
        /// </summary>
        public String name { get; set; }
        public String nativeName { get; set; }
        public String dir { get; set; }
    }

    public class ASEntProperty
    {
        /// <summary>
        /// A property name and its value as a pair of strings, both empty by default.
        /// </summary>
        public String Property { get; set; } = "";
        public String Value { get; set; } = "";
    }

    public class ASEntData : ViewModelBase
    {
        /// <summary>
        /// Backing store for IsSelected, written as a private auto-property; only the public
        /// IsSelected setter raises the notification.
        /// </summary>
        bool _IsSelected { get; set; }

        public bool IsSelected
        {
            get
            { return _IsSelected; }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    RaisePropertyChanged(() => IsSelected);
                }
            }
        }
        /// <summary>
        /// Name and Mark are plain auto-properties with no notification, so a bound view does not
        /// refresh when they change after binding.
        /// </summary>
        public String Name { get; set; } = "";
        public String Mark { get; set; } = "";
        /// <summary>
        /// EID is a field, so unlike Name and Mark it is invisible to property-based binding.
        /// </summary>
        public ObjectId EID = ObjectId.Null;
    }

    public class UserProperties : ViewModelBase
    {
        string _ShortDescription;
        string _LongDescription;
        string _NominalDiameter;
        string _Standard;
        string _Material;
        string _PressureClass;
        string _Specification;
        string _Weight;
        string _Schedule;

        /// <summary>
        /// Every backing field starts as an empty string, so each getter returns "" rather than
        /// null until a setter stores something else.
        /// </summary>
        public UserProperties()
        {
            _ShortDescription = "";
            _LongDescription = "";
            _NominalDiameter = "";
            _Standard = "";
            _Material = "";
            _PressureClass = "";
            _Specification = "";
            _Weight = "";
            _Schedule = "";
        }

        /// <summary>
        /// Property-grid style views read Category and DisplayName; only the first five properties
        /// set them, so PressureClass, Specification, Weight and Schedule fall back to their member
        /// names and the default category.
        /// </summary>
        [System.ComponentModel.Category("ShortDescription")]
        [System.ComponentModel.DisplayName("Short Description")]
        public string ShortDescription
        {
            get
            {
                return _ShortDescription;
            }
            set
            {
                if (_ShortDescription != value)
                {
                    _ShortDescription = value;
                    RaisePropertyChanged(() => ShortDescription);
                }
            }
        }

        [System.ComponentModel.Category("LongDescription")]
        [System.ComponentModel.DisplayName("Long Description")]
        public string LongDescription
        {
            get
            {
                return _LongDescription;
            }
            set
            {
                if (_LongDescription != value)
                {
                    _LongDescription = value;
                    RaisePropertyChanged(() => LongDescription);
                }
            }
        }

        [System.ComponentModel.Category("NominalDiameter")]
        [System.ComponentModel.DisplayName("Nominal Diameter")]
        public string NominalDiameter
        {
            get
            {
                return _NominalDiameter;
            }
            set
            {
                if (_NominalDiameter != value)
                {
                    _NominalDiameter = value;
                    RaisePropertyChanged(() => NominalDiameter);
                }
            }
        }

        [System.ComponentModel.Category("Standard")]
        [System.ComponentModel.DisplayName("Standard")]
        public string Standard
        {
            get
            {
                return _Standard;
            }
            set
            {
                if (_Standard != value)
                {
                    _Standard = value;
                    RaisePropertyChanged(() => this.Standard);
                }
            }
        }
        [System.ComponentModel.Category("Material")]
        [System.ComponentModel.DisplayName("Material")]
        public string Material
        {
            get
            {
                return _Material;
            }
            set
            {
                if (_Material != value)
                {
                    _Material = value;
                    RaisePropertyChanged(() => Material);
                }
            }
        }

        public string PressureClass
        {
            get
            {
                return _PressureClass;
            }
            set
            {
                if (_PressureClass != value)
                {
                    _PressureClass = value;
                    RaisePropertyChanged(() => PressureClass);
                }
            }
        }

        public string Specification
        {
            get
            {
                return _Specification;
            }
            set
            {
                if (_Specification != value)
                {
                    _Specification = value;
                    RaisePropertyChanged(() => Specification);
                }
            }
        }

        /// <summary>
        /// Weight is held as text, like every other value in this class.
        /// </summary>
        public string Weight
        {
            get
            {
                return _Weight;
            }
            set
            {
                if (_Weight != value)
                {
                    _Weight = value;
                    RaisePropertyChanged(() => Weight);
                }
            }
        }

        public string Schedule
        {
            get
            {
                return _Schedule;
            }
            set
            {
                if (_Schedule != value)
                {
                    _Schedule = value;
                    RaisePropertyChanged(() => Schedule);
                }
            }
        }
    }


    /// <summary>
    /// Marked Serializable for .NET serialization; ID defaults to 0 and the three strings to null.
    /// </summary>
    [Serializable]
    public class Linko7Material
    {
        public int ID { get; set; }
        public string Category { get; set; }
        public string Class { get; set; }
        public string Name { get; set; }
    }
    public class BOMOption : ViewModelBase
    {
        /// <summary>
        /// Unlike most classes here, these fields get no initial value, so Name, LocalName and
        /// BOMField read null until set.
        /// </summary>
        private string _Name;
        private string _LocalName;
        private BOMField _BOMField;
        private bool _isSelected;

        /// <summary>
        /// Raises change notification only when the selection actually flips.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(() => IsSelected);
                }
            }
        }
        /// <summary>
        /// Name and LocalName are kept as separate strings, and each setter notifies only its own
        /// property.
        /// </summary>
        public String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }
        public String LocalName
        {
            get
            {
                return _LocalName;
            }
            set
            {
                if (_LocalName != value)
                {
                    _LocalName = value;
                    RaisePropertyChanged(() => LocalName);
                }
            }

        }
        public BOMField BOMField
        {
            get
            {
                return _BOMField;
            }
            set
            {
                if (_BOMField != value)
                {
                    _BOMField = value;
                    RaisePropertyChanged(() => BOMField);
                }
            }
        }
    }

    /// <summary>
    /// Groups MaterialData items; the constructor starts an empty list and zeroes every numeric
    /// total, while Type, MaterialName, Category, Family and StructuralType stay null until set.
    /// </summary>
    public class MaterialDataSingleGroup
    {
        public List<MaterialData> MaterialDataCollection { get; set; }
        /// <summary>
        /// Counts is an int while the other totals are doubles, all starting at zero.
        /// </summary>
        public int Counts { get; set; }
        public double Areas { get; set; }
        public double Lengths { get; set; }
        public double Volumes { get; set; }
        public double Weights { get; set; }
        public double Prices { get; set; }
        public double UnitPrices { get; set; }
        public string Type { get; set; }
        public string MaterialName { get; set; }
        public string Category { get; set; }
        public string Family { get; set; }
        public string StructuralType { get; set; }

        public MaterialDataSingleGroup()
        {
            // The list is created here so items can be added without a null check.
            MaterialDataCollection = new List<MaterialData>();
            Counts = 0;
            Areas = 0.0;
            Lengths = 0.0;
            Volumes = 0.0;
            Weights = 0.0;
            Prices = 0.0;
            UnitPrices = 0.0;
        }
    }

    /// <summary>
    /// Starts with no document, an empty name and path, and an empty selection list; Doc uses the
    /// Application alias, so it is an AutoCAD ApplicationServices Document.
    /// </summary>
    public class BOMFiles
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public Application.Document Doc { get; set; }
        /// <summary>
        /// Holds entity objects rather than ids, and is not null after construction unless
        /// reassigned through the public setter.
        /// </summary>
        public List<Entity> m_SelectedObjects { get; set; }
        public BOMFiles()
        {
            Doc = null;
            Name = "";
            Path = "";
            m_SelectedObjects = new List<Entity>();
        }
    }

}
