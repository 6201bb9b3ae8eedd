/*
 * Classifies plant model parts into piping items and equipment kinds, numbered from Pipe at 0 to
 * Solid3d at 19.
 */
namespace EllaVio.Models {
    public enum Plant3DPartType {
        Pipe = 0,
        Elbow,
        BlindFlange,
        Cap,
        Coupling,
        Cross,
        Flange,
        Olet,
        Plug,
        Reducer,
        Tee,
        Valve,
        Support,
        Instrument,
        Tank,
        Heater,
        Pump,
        Vessel,
        Connector,
        Solid3d
    }
}
