/*
 * Names the bracing patterns for a frame bay; XBrace has no explicit value, so it is 0 and the
 * default for an unset field.
 */
using System.Xml.Serialization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EllaVio.HelperClasses;
using Autodesk.AutoCAD.ApplicationServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace EllaVio.Models {
    public enum BraceType {
        XBrace,
        VDiagonalBrace,
        AltDiagonalBrace,
        VBrace,
        InvVBrace,
        KBrace
    }
}
