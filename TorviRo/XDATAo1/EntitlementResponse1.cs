/*
 * Serializable data holder with the same four members as EllaVio.EntitlementResponse.
 */
using System;

namespace TorviRo.XDATAo1
{
    [Serializable]
    public class EntitlementResponse1
    {
        public string UserId { get; set; }
        public string AppId { get; set; }

        public bool IsValid { get; set; }
        public string Message { get; set; }
    }
}
