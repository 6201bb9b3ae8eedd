/*
 * Plain record of three strings, an ID plus AcadFile and RevitFile, with no change notification.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using System.Xml.Serialization;

using System.Security.Authentication.ExtendedProtection;


namespace EllaVio.HelperClasses
{
    public class ProtocolData
    {
        public string ID { get; set; }
        public string AcadFile { get; set; }
        public string RevitFile { get; set; }
    }
}
