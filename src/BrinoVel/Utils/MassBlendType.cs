/*
 * Lists five blend kinds as enum values, Linear first at 0.
 */
namespace BrinoVel.Utils
{
    public enum MassBlendType
    {
        Linear,
        EasyIn,
        EasyOut,
        EasyInOut,
        SmoothStep
    }
}
