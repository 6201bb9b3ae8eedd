/*
 * Records whether a surface is a void and its surface type, which starts as SurfaceType.None.
 */
namespace EllaVio.Models
{
    public class IFCSurface
    {
        public bool bIsVoid { get; set; }
        public SurfaceType _surfaceType { get; set; } = SurfaceType.None;
            
    }
}
