/*
 * Bundles a text identifier, an AutoCAD drawing database and the Plant 3D part data collected for
 * it.
 */
using System.Collections.Generic;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;

using acadApp = Autodesk.AutoCAD.ApplicationServices.Application;

using System.Windows.Media.Media3D;
using EllaVio.Models;
using EllaVio.HelperClasses;
using System.Security.Authentication.ExtendedProtection;
using System.Runtime.CompilerServices;

using AcWind = Autodesk.AutoCAD.Windows;

namespace EllaVio.HelperClasses
{
    public class DatabaseIds
    {
        public string FileName { get; set; } = "";  //this is the internal Identifier
        /// <summary>
        /// Public field with no initializer, so it is null until a caller assigns a database.
        /// </summary>
        public Database db;
        /// <summary>
        /// Starts as an empty list, so callers can add parts without a null check.
        /// </summary>
        public List<Plant3DPartData> _Plants = new List<Plant3DPartData>();

    }
}
