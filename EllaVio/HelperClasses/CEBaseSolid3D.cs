/*
 * Serializable description of one solid part that extends the curve type with a part kind and
 * shape parameters; the trailing comments note which part kinds use each value.
 */
using System;
using System.Collections.Generic;
using EllaVio.Models;

using acApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;


namespace EllaVio.HelperClasses
{
    [Serializable]
    public class CEBaseSolid3D : CECurve
    {
        public Plant3DPartType Plant3DPartType { get; set; }
        public double Radius { get; set; }  // StraightCylinder, Torus, ReducerCylinder, FlangeCylinder
        public double TaperAngle { get; set; }  // StraightCylinder, Torus
        public PointXYZ StartPt { get; set; }      // Cylinders only
        public PointXYZ EndPt { get; set; }  //  Cylinders, Cone
        public VectorXYZ ReferenceAxis { get; set; } //Torus
        /// <summary>
        /// Has no initializer, so it is null until assigned.
        /// </summary>
        public List<PointXYZ> PlaneProfile { get; set; }
    }
}
