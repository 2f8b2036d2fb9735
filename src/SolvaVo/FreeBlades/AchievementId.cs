namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Easter-egg ids for AchievementsManager.UnlockAchievementEasterEgg.
    /// </summary>
    public static class AchievementId
    {
        public const int ChickenChasersAchievement = AchievementsManager.EASTER_EGG_ENCOUNTER;
    }
}
