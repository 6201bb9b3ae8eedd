namespace EllaVio.DirectMesh { public class TmpX {} }
namespace EllaVio.Views { public class LevelGridView {} }
