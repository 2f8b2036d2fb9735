namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Slot layout of a finisher heal receiver, the same as its giver's.
    /// </summary>
    public class Buff_FinisherHpReceiver : BuffRun
    {
        public const int ID = 70;

        public const int finisherHealthPerKillFloatParameter = Buff_FinisherHpGiver.finisherHealthPerKillFloatParameter;

        public override int floatArrayLength { get { return 1; } }
    }
}
