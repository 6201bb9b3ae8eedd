/*
 * Lists steel section families by short designation; W comes first without a value, so it is 0.
 */
namespace EllaVio.Models {
    public enum SteelShapeType
    {
        W,
        C,
        WT,
        S,
        ST,
        L,
        LU,
        M,
        MC,
        MT,
        PIPE,
        HSSREC,
        HSSROUND,
        HSSSQUARE,
        HP
    }
}
