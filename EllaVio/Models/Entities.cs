/*
 * An entity picked for export with its transform, and an entity's display data in the selection
 * lists. EntityData raises change notification for Name only.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;

namespace EllaVio.Models
{
    public class SelectedEntity
    {
        /// <summary>
        /// Defaults to ObjectId.Null and the identity matrix, so an unset entry refers to no object
        /// and applies no transform.
        /// </summary>
        public ObjectId Id { get; set; } = ObjectId.Null;
        public Matrix3d Mat { get; set; } = Matrix3d.Identity;
        public bool IsBlock { get; set; }
    }

    public class EntityData : ViewModelBase
    {
        /// <summary>
        /// Only Name raises change notification; plnt and the other members are public fields,
        /// which WPF data binding cannot bind to and which raise nothing when changed.
        /// </summary>
        public Plant3DPartData plnt;
        /// <summary>
        /// Setting the same string again is ignored; a new value is stored and then announced as
        /// Name.
        /// </summary>
        public String Name
        {
            get { return _Name; }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }
        String _Name = "";

        public String LongDescription = "";
        public String Category = "";
        public String Mark = "";
        public String LineNumber = "";
        public ObjectId EID = ObjectId.Null;
    }
}
