/*
 * Lists the bill-of-material columns that can be picked, numbered from Category at 0 up to
 * NominalSize at 18, each one above the one before.
 */
using System.ComponentModel;

namespace EllaVio.Models {
    public enum BOMField {
        Category = 0,
        Cost,
        Count,
        Volume,
        Spec,
        LineNumber,
        LongDescription,
        Length,
        Manufacturer,
        Insulation,
        Standard,
        Schedule,
        MaterialName,
        MaterialUnitWeight,
        Tag,
        Name,
        UnitPrice,
        PressureClass,
        NominalSize
    }
}
