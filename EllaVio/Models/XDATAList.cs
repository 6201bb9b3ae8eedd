/*
 * Holds the extended data read for one block: the block name, the application name and the values
 * as strings, all initialized empty.
 */
using System.Collections.Generic;

namespace EllaVio.Models
{
    public class XDATAList
    {
        public string BlockName { get; set; } = "";
        public string AppName { get; set; } = "";
        public List<string> PropValues { get; set; } = new List<string>();
    }
}
