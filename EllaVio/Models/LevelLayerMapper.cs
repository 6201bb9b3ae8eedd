/*
 * Pairs a level name and elevation with a drawing layer name, with no defaults or checks.
 */
namespace EllaVio.Models
{
    public class LevelLayerMapper
    {
        public string LevelName { get; set; }
        public double LevelElevation { get; set; }   
        public string AcadLayer { get; set; }
        

    }
}
