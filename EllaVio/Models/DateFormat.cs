/*
 * Picks the day and month order for dates; mm_dd_yy is the default.
 */
namespace EllaVio.Models
{
    public enum DateFormat
    {
        mm_dd_yy,
        dd_mm_yy
    }
}
