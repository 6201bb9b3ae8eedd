/*
 * Turns single properties of Advance Steel model objects into text, with one static method per
 * property, grouped for AtomicElement parts, AnchorPattern objects and WeldPoint objects. Each
 * method reads one member of the object passed in, or calls one of its getters, and returns the
 * result of a parameterless ToString. The text is therefore whatever that value's type produces,
 * and numeric values follow the current culture, so a half can come out as 0.5 or 0,5. Nothing is
 * cached and nothing is checked: every call reads the object afresh, and a null object or a null
 * member value ends in a NullReferenceException thrown to the caller.
 */
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Modelling;

namespace IFCout_AS.HelperClasses
{
    /// <summary>
    /// Holds no state, so its methods can be called in any order from any place that already has
    /// the element in hand.
    /// </summary>
    public static class SetProperty
    {
        #region Atomic Element
        /// <summary>
        /// Prefix and number come from separate members, so a caller that needs a combined mark has
        /// to join the two strings itself.
        /// </summary>
        public static string SinglePartPrefix(AtomicElement beam)
        {
            return beam.SinglePartPrefix.ToString();
        }

        /// <summary>
        /// The number is turned into text as it is, with no zero padding and no prefix added, so a
        /// number 7 gives "7".
        /// </summary>
        public static string SinglePartNumber(AtomicElement beam)
        {
            return beam.SinglePartNumber.ToString();
        }

        public static string GetName(AtomicElement beam)
        {
            int i;
            // GetName also hands back an integer through its out parameter; that integer is
            // dropped and only the returned name becomes text.
            return beam.GetName(out i).ToString();
        }

        public static string Handle(AtomicElement beam)
        {
            return beam.Handle.ToString();
        }

        public static string MainPartUsedForBOM(AtomicElement beam)
        {
            return beam.MainPartUsedForBOM.ToString();
        }

        public static string MainPartPrefix(AtomicElement beam)
        {
            return beam.MainPartPrefix.ToString();
        }

        public static string MainPartNumber(AtomicElement beam)
        {
            return beam.MainPartNumber.ToString();
        }

        public static string Volume(AtomicElement beam)
        {
            // The value is passed on as the element reports it, with no unit conversion or
            // rounding applied here.
            return beam.Volume.ToString();
        }

        public static string PreliminaryPartPositionNumber(AtomicElement beam)
        {
            return beam.PreliminaryPartPositionNumber.ToString();
        }

        public static string PreliminaryPartNumber(AtomicElement beam)
        {
            return beam.PreliminaryPartNumber.ToString();
        }

        public static string PreliminaryPartPrefix(AtomicElement beam)
        {
            return beam.PreliminaryPartPrefix.ToString();
        }

        public static string HolesUsedForNumbering(AtomicElement beam)
        {
            // This method and the UsedForNumbering, UsedForBOM and UsedForCollisionCheck methods
            // around it each read the one member of the same name; none of them combines or
            // interprets the values.
            return beam.HolesUsedForNumbering.ToString();
        }

        public static string StructuralMember(AtomicElement beam)
        {
            return beam.StructuralMember.ToString();
        }

        public static string MainPartUsedForCollisionCheck(AtomicElement beam)
        {
            return beam.MainPartUsedForCollisionCheck.ToString();
        }

        public static string SinglePartUsedForCollisionCheck(AtomicElement beam)
        {
            return beam.SinglePartUsedForCollisionCheck.ToString();
        }

        public static string SinglePartUsedForBOM(AtomicElement beam)
        {
            return beam.SinglePartUsedForBOM.ToString();
        }

        public static string RoleUsedForNumbering(AtomicElement beam)
        {
            return beam.RoleUsedForNumbering.ToString();
        }

        public static string NoteUsedForNumbering(AtomicElement beam)
        {
            return beam.NoteUsedForNumbering.ToString();
        }

        public static string AssemblyUsedForNumbering(AtomicElement beam)
        {
            return beam.AssemblyUsedForNumbering.ToString();
        }

        public static string ItemNumberUsedForNumbering(AtomicElement beam)
        {
            return beam.ItemNumberUsedForNumbering.ToString();
        }

        public static string DennotationUsedForNumbering(AtomicElement beam)
        {
            return beam.DennotationUsedForNumbering.ToString();
        }

        public static string CoatingUsedForNumbering(AtomicElement beam)
        {
            return beam.CoatingUsedForNumbering.ToString();
        }

        public static string MaterialUsedForNumbering(AtomicElement beam)
        {
            return beam.MaterialUsedForNumbering.ToString();
        }

        public static string MainPartUsedForNumbering(AtomicElement beam)
        {
            return beam.MainPartUsedForNumbering.ToString();
        }

        public static string SinglePartUsedForNumbering(AtomicElement beam)
        {
            return beam.SinglePartUsedForNumbering.ToString();
        }

        public static string ExplicitQuantity(AtomicElement beam)
        {
            // ExplicitQuantity and NumberOfHoles are read as stored on the element; this class
            // neither counts holes nor derives a quantity.
            return beam.ExplicitQuantity.ToString();
        }

        public static string NumberOfHoles(AtomicElement beam)
        {
            return beam.NumberOfHoles.ToString();
        }

        public static string SpecificGravity(AtomicElement beam)
        {
            return beam.SpecificGravity.ToString();
        }

        public static string ItemNumber(AtomicElement beam)
        {
            return beam.ItemNumber.ToString();
        }

        public static string Note(AtomicElement beam)
        {
            // If Note is null, ToString throws rather than yielding an empty string; a non-null
            // string comes back unchanged.
            return beam.Note.ToString();
        }

        public static string Assembly(AtomicElement beam)
        {
            return beam.Assembly.ToString();
        }

        public static string Denotation(AtomicElement beam)
        {
            return beam.Denotation.ToString();
        }

        public static string UnwindStartFactor(AtomicElement beam)
        {
            return beam.UnwindStartFactor.ToString();
        }

        /// <summary>
        /// CoatingDescription and Coating, like the two material methods below, are separate reads;
        /// neither text is derived from the other in this class.
        /// </summary>
        public static string CoatingDescription(AtomicElement beam)
        {
            return beam.CoatingDescription.ToString();
        }

        public static string Coating(AtomicElement beam)
        {
            return beam.Coating.ToString();
        }

        public static string MaterialDescription(AtomicElement beam)
        {
            return beam.MaterialDescription.ToString();
        }

        public static string Material(AtomicElement beam)
        {
            // Material and MaterialDescription are separate reads, and the description is not
            // derived from the material here.
            return beam.Material.ToString();
        }

        public static string Name(AtomicElement beam)
        {
            int num;
            return beam.GetName(out num).ToString();
        }

        public static string DSTVName(AtomicElement beam)
        {
            int num;
            // Like GetName, GetDSTVName fills an out integer that is thrown away.
            return beam.GetDSTVName(out num).ToString();
        }

        #endregion

        #region Anchor Pattern

        public static string MaxBottomDiameter(AnchorPattern beam)
        {
            return beam.MaxBottomDiameter.ToString();
        }

        public static string MaxTopDiameter(AnchorPattern beam)
        {
            return beam.MaxTopDiameter.ToString();
        }

        public static string AnchorPartName(AnchorPattern beam)
        {
            return beam.AnchorPartName.ToString();
        }

        public static string Wy(AnchorPattern beam)
        {
            return beam.Wy.ToString();
        }

        public static string Wx(AnchorPattern beam)
        {
            return beam.Wx.ToString();
        }

        public static string AnchorUnfoldedLength(AnchorPattern beam)
        {
            return beam.AnchorUnfoldedLength.ToString();
        }

        public static string ThreadLength(AnchorPattern beam)
        {
            return beam.ThreadLength.ToString();
        }

        public static string Radius(AnchorPattern beam)
        {
            return beam.Radius.ToString();
        }

        public static string NumberOfScrews(AnchorPattern beam)
        {
            return beam.NumberOfScrews.ToString();
        }

        public static string Dy(AnchorPattern beam)
        {
            return beam.Dy.ToString();
        }

        public static string Dx(AnchorPattern beam)
        {
            return beam.Dx.ToString();
        }

        public static string Height(AnchorPattern beam)
        {
            return beam.Height.ToString();
        }

        /// <summary>
        /// Length is overloaded with the WeldPoint version further down. Which one runs is decided
        /// by the compile-time type of the argument, not by the object at run time.
        /// </summary>
        public static string Length(AnchorPattern beam)
        {
            return beam.Length.ToString();
        }

        public static string Ny(AnchorPattern beam)
        {
            return beam.Ny.ToString();
        }

        public static string Nx(AnchorPattern beam)
        {
            return beam.Nx.ToString();
        }

        public static string Weight(AnchorPattern beam)
        {
            // This is the only anchor pattern value that is read through a method, GetWeight,
            // rather than through a property.
            return beam.GetWeight().ToString();
        }

        #endregion

        #region Weld Point

        /// <summary>
        /// Each weld point method reads either a Main or a Double member and returns one side only,
        /// so callers that want both must call the paired methods.
        /// </summary>
        public static string Prefix(WeldPoint beam)
        {
            return beam.Prefix.ToString();
        }

        public static string DoublePreparationDepth(WeldPoint beam)
        {
            return beam.DoublePreparationDepth.ToString();
        }

        public static string MainPreparationDepth(WeldPoint beam)
        {
            return beam.MainPreparationDepth.ToString();
        }

        public static string DoubleEffectiveThroat(WeldPoint beam)
        {
            return beam.DoubleEffectiveThroat.ToString();
        }

        public static string MainEffectiveThroat(WeldPoint beam)
        {
            return beam.MainEffectiveThroat.ToString();
        }

        public static string DoubleRootOpening(WeldPoint beam)
        {
            return beam.DoubleRootOpening.ToString();
        }

        public static string MainRootOpening(WeldPoint beam)
        {
            return beam.MainRootOpening.ToString();
        }

        public static string DoubleWeldText(WeldPoint beam)
        {
            return beam.DoubleWeldText.ToString();
        }

        public static string MainWeldText(WeldPoint beam)
        {
            return beam.MainWeldText.ToString();
        }

        public static string Pitch(WeldPoint beam)
        {
            return beam.Pitch.ToString();
        }

        /// <summary>
        /// AdditionalData is converted the same way; if its type does not override ToString, the
        /// result is the type name rather than its contents.
        /// </summary>
        public static string AdditionalData(WeldPoint beam)
        {
            return beam.AdditionalData.ToString();
        }

        public static string SingleSeamLength(WeldPoint beam)
        {
            return beam.SingleSeamLength.ToString();
        }

        public static string SeamDistance(WeldPoint beam)
        {
            return beam.SeamDistance.ToString();
        }

        public static string Length(WeldPoint beam)
        {
            // The WeldPoint overload of Length; see the AnchorPattern version for how the two are
            // told apart.
            return beam.Length.ToString();
        }

        public static string Thickness(WeldPoint beam)
        {
            return beam.Thickness.ToString();
        }

        #endregion
    }
}
