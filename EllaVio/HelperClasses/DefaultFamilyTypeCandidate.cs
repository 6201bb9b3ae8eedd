/*
 * Named candidate with its Id and CateogryId. ToString returns Name, so list controls that show
 * items through ToString display the name.
 */
using System;
using System.Security.Authentication.ExtendedProtection;
using System.Security.Policy;

namespace EllaVio.HelperClasses
{
    //Default Family Type Candidate
    public class DefaultFamilyTypeCandidate
    {
        public string Name { get; set; }
        public int Id { get; set; }
        public int CateogryId { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
