/*
 * Adds nothing to ShooterShield and inherits all of its behaviour.
 */
namespace SolvaVo.FreeBlades
{
    public class ShooterShieldC : ShooterShield
    {
    }
}
