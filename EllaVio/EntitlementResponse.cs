/*
 * Serializable data holder of user and app identifier strings, a validity flag and a message.
 */
using System;

namespace EllaVio
{
    [Serializable]
    public class EntitlementResponse
    {
        public string UserId { get; set; }
        public string AppId { get; set; }

        public bool IsValid { get; set; }
        public string Message { get; set; }
    }
}
