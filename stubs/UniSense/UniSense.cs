// Stand-in for the UniSense DualSense library (not the library): the two output structs its state struct in src holds.
namespace UniSense
{
    public struct DualSenseMotorSpeed
    {
    }

    public struct PlayerLedState
    {
    }
}
