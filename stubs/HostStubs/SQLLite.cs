// Stand-in for the licence module's SQLLite helper, whose encryption serves licence generation.
// It is not rebuilt: every call refuses, so nothing licence-related is stored. Not the module's
// code.
using System;

public static class SQLLite
{
    public static string EncryptString(string text, string key) => throw new NotSupportedException("No licence module here.");
    public static string Base64Encode(string text) => throw new NotSupportedException("No licence module here.");
}
