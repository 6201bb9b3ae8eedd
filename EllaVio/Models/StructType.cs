/*
 * Tells column, beam and connection members apart; Column is 0.
 */
namespace EllaVio.Models {
    public enum StructType {
        Column,
        Beam,
        Connection
    }
}
