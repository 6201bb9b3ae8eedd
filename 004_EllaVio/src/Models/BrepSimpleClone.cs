/*
 * The geometry of one exported part: its planes, primitive solids, curves, NURBS surfaces,
 * tessellations and texts, the part data it came from and its RGB colour. The AddTo… methods
 * append to the matching list.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace EllaVio.Models
{
    public class BrepSimpleClone
    {
    }
}
