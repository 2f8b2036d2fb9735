namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Slot layout of a finisher heal giver: the health a finisher kill gives back.
    /// </summary>
    public class Buff_FinisherHpGiver : BuffRun
    {
        public const int ID = 69;

        public const int finisherHealthPerKillFloatParameter = 0;

        public override int floatArrayLength { get { return 1; } }
    }
}
