/*
 * Declares a public helper class that has no members.
 */
namespace EllaVio.HelperClasses
{
    public class ExportBySelection
    {
    }
}
