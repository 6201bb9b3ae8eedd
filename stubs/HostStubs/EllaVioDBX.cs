namespace EllaVioDBX.ExplodedSolids
{
    public class MgExplodedSolids { }
}
