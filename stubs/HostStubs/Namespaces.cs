// Stand-in for the host programs' API namespaces (AutoCAD, Advance Steel, Plant 3D): the
// namespaces that the plug-ins name, so that their usings resolve. Not the hosts' code.
namespace Autodesk.AdvanceSteel.Arrangement { }
namespace Autodesk.AdvanceSteel.BuildingStructure { }
namespace Autodesk.AdvanceSteel.CADAccess { }
namespace Autodesk.AdvanceSteel.CADLink { }
namespace Autodesk.AdvanceSteel.Connection { }
namespace Autodesk.AdvanceSteel.ConstructionTypes { }
namespace Autodesk.AdvanceSteel.DocumentManagement { }
namespace Autodesk.AdvanceSteel.DotNetRoots.Milestone.Services { }
namespace Autodesk.AdvanceSteel.Geometry { }
namespace Autodesk.AdvanceSteel.Modeler { }
namespace Autodesk.AdvanceSteel.Modelling { }
namespace Autodesk.AdvanceSteel.Profiles { }
namespace Autodesk.AutoCAD.ApplicationServices.Core { }
namespace Autodesk.AutoCAD.Colors { }
namespace Autodesk.AutoCAD.DatabaseServices { }
namespace Autodesk.AutoCAD.EditorInput { }
namespace Autodesk.AutoCAD.Geometry { }
namespace Autodesk.AutoCAD.Runtime { }
namespace Autodesk.AutoCAD.Windows.Data { }
