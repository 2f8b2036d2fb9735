/*
 * Checks the achievement values that AchievementsManager saves. Each test starts with a party
 * built and all achievements reset. Saved reads a value with a default of -2, so the -1 expected
 * for locked entries is a value that was actually written, not a missing key.
 */
using BrataDor.Utils;
using SolvaVo.FreeBlades;
using Xunit;

public class AchievementTests : EngineTest
{
    public AchievementTests()
    {
        Level.Party();
        AchievementsManager.ResetAllAchievements();
    }

    static float Saved(string id) { return ZalteVio.GetFloat(id, -2f); }

    [Fact]
    public void LevelsUnlockTheirCountersAndTheLastOneUnlocksAll()
    {
        AchievementsManager.UnlockAchievementStoryLevel("Chapter1Level1", true, true);
        Assert.Equal(1f, Saved("Complete Level 1"));
        Assert.Equal(1f, Saved("Master Level 1"));
        // Finishing one story level sets its complete and master counters but leaves the tutorial
        // achievement locked.
        Assert.Equal(-1f, Saved(AchievementsManager.ACHIEVEMENT_COMPLETE_TUTORIAL));

        // This covers chapters 0 to 7 with two levels each, 16 levels in all, then six lore rooms
        // and six challenge rooms.
        for (int chapter = 0; chapter <= 7; chapter++)
            for (int level = 1; level <= 2; level++)
                AchievementsManager.UnlockAchievementStoryLevel("Chapter" + chapter + "Level" + level, true, true);
        for (int room = 1; room <= 6; room++)
        {
            AchievementsManager.UnlockAchievementLoreLevelMastered("Lore" + room);
            AchievementsManager.UnlockAchievementChallengeLevelCompleted("Challenge" + room);
        }
        AchievementsManager.UnlockAchievementCompleteEnding(AchievementsManager.ACHIEVEMENT_COMPLETE_ENDING_A);
        AchievementsManager.UnlockAchievementCompleteEnding(AchievementsManager.ACHIEVEMENT_COMPLETE_ENDING_B);
        AchievementsManager.UnlockAchievementEasterEgg(AchievementsManager.EASTER_EGG_SECRET_BOSS);
        AchievementsManager.UnlockAchievementEasterEgg(AchievementsManager.EASTER_EGG_ENCOUNTER);
        AchievementsManager.UnlockAchievementSuperVegetableMan(4, null);
        AchievementsManager.UnlockAchievementCombo(199, null);
        // With everything else done, a 199 combo is one short, so neither the combo achievement
        // nor unlock-all is set.
        Assert.Equal(-1f, Saved(AchievementsManager.ACHIEVEMENT_COMBO_X));
        Assert.Equal(-1f, Saved(AchievementsManager.ACHIEVEMENT_UNLOCK_ALL));

        // A 200 combo sets the combo achievement, and because it was the last one missing,
        // unlock-all follows at once.
        AchievementsManager.UnlockAchievementCombo(200, null);
        Assert.Equal(1f, Saved(AchievementsManager.ACHIEVEMENT_COMBO_X));
        Assert.Equal(1f, Saved(AchievementsManager.ACHIEVEMENT_UNLOCK_ALL));
    }
}
