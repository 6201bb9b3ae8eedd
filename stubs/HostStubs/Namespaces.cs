// Stand-in for the host programs' API namespaces (AutoCAD, Advance Steel, Plant 3D): the
// namespaces that the plug-ins name, so that their usings resolve. Not the hosts' code.
namespace Autodesk.AutoCAD.ApplicationServices.Core { }
namespace Autodesk.AutoCAD.Colors { }
namespace Autodesk.AutoCAD.DatabaseServices { }
namespace Autodesk.AutoCAD.EditorInput { }
namespace Autodesk.AutoCAD.Geometry { }
namespace Autodesk.AutoCAD.Runtime { }
namespace Autodesk.AutoCAD.Windows.Data { }
