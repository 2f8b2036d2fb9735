namespace SolvaVo.FreeBlades
{
    // Wilhelm's finisher kinds. They are not in the BuffElement table and are never saved, so
    // only their kind ids exist; the ids follow the table's last kind.

    public static class Buff_FinisherWilhelmBerserkerMode
    {
        public const int staticType = 177;
    }

    public static class Buff_FinisherWilhelmStunGrenade
    {
        public const int staticType = 178;
    }

    public static class Buff_FinisherWilhelmSyringe
    {
        public const int staticType = 179;
    }
}
