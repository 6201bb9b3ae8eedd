/*
 * Groups a category name with its candidate list and chosen default; neither has an initializer,
 * so both are null until set.
 */
using System.Collections.Generic;
using System.Security.Authentication.ExtendedProtection;

namespace EllaVio.HelperClasses
{
    public class FamilyTypeRecord
    {
        public string CategoryName { get; set; }
        public List<DefaultFamilyTypeCandidate> DefaultFamilyTypeCandidates { get; set; }
        public DefaultFamilyTypeCandidate DefaultFamilyType { get; set; }
    }
}
