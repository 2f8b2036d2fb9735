/*
 * Records achievement progress in the ZalteVio float store and reports it to the local party from
 * MassPartyManager. The public entry points turn a game event into an achievement key, either
 * through the static lookup tables or a threshold, and pass it to TryUnlockAchievement or its
 * per-member variant. Those methods store the value only when it reaches 1 or more, then recheck
 * every key from GetListOfAllAchievements to decide whether to grant the unlock-all achievement.
 * ResetAllAchievements and AchievementProgressiveReset write -1 back without reporting anything.
 */
using BrataDor.Utils;
using SolvaVo.Networking;
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Tracks achievement progress in ZalteVio under the achievement's display string as
    /// key, so renaming a constant orphans any progress already saved under the old name. A stored
    /// -1 means not started, and 1 or more means unlocked.
    /// </summary>
    public static class AchievementsManager {

        /// <summary>
        /// Thresholds for the counter-based achievements, read through GetAchievementRequirements.
        /// The keys are display strings, so the combo achievement needs 200 and the powerup
        /// achievement needs 4; any achievement not listed here gets 0.
        /// </summary>
        static Dictionary<string, int> ACHIEVEMENTS_REQUIREMENTS = new Dictionary<string, int>(1) {
            { ACHIEVEMENT_COMBO_X, 200 },
            { ACHIEVEMENT_SUPER_VEGETABLE_MAN, 4 }
        };

        public const string ACHIEVEMENT_COMPLETE_TUTORIAL = "Complete the tutorial";
        /// <summary>
        /// Constants containing {0} are filled by string.Format, and the ones ending in a space are
        /// prefixes joined to a number. The stored keys are therefore built values such as
        /// "Complete Level 3" or "Master Level 7", not these constants themselves.
        /// </summary>
        public const string ACHIEVEMENT_COMPLETE_STORY = "Complete Level ";
        public const string ACHIEVEMENT_COMPLETE_LORE = "Complete the {0} lore room";
        public const string ACHIEVEMENT_COMPLETE_CHALLANGE = "Complete the {0} challenge room";
        public const string ACHIEVEMENT_STORY_MAX_SCORE = "Master Level ";
        public const string ACHIEVEMENT_BOSS_MAX_SCORE = "Get the Gold Coin for boss ";
        public const string ACHIEVEMENT_COMPLETE_ENDING_A = "Finish the story";
        public const string ACHIEVEMENT_COMPLETE_ENDING_B = "Finish the story (Alternative Ending)";
        public const string ACHIEVEMENT_FIND_ENCOUNTER = "Find a hidden encounter";
        public const string ACHIEVEMENT_SECRET_BOSS = "Fight a secret boss";
        public const string ACHIEVEMENT_COMPLETE_BOSS = "Beat the {0} boss";
        public const string ACHIEVEMENT_COMBO_X = "Achieve a 200 hit combo";
        public const string ACHIEVEMENT_SUPER_VEGETABLE_MAN = "Have 4 powerups on a single character";
        public const string ACHIEVEMENT_UNLOCK_ALL = "Unlock all Shing Trophies";

        /// <summary>
        /// Ids accepted by UnlockAchievementEasterEgg; any id other than 0 ends in the hidden
        /// encounter achievement.
        /// </summary>
        public const int EASTER_EGG_ENCOUNTER = 1;
        public const int EASTER_EGG_SECRET_BOSS = 0;

        public const string SECRET_CHAPTER = "Secret5";

        /// <summary>
        /// Maps a story level id to the achievement for completing it. A chapter's Level1 gives the
        /// numbered level achievement and its Level2 the boss one; for example, "Chapter3Level2"
        /// becomes string.Format("Beat the {0} boss", "3rd"), which is "Beat the 3rd boss".
        /// </summary>
        static Dictionary<string, string> ACHIEVEMENTS_STORY_COMPLETED_DICT = new Dictionary<string, string>() {
            { "Chapter0Level1", ACHIEVEMENT_COMPLETE_TUTORIAL },
            { "Chapter1Level1", ACHIEVEMENT_COMPLETE_STORY + "1" },
            { "Chapter1Level2", string.Format(ACHIEVEMENT_COMPLETE_BOSS, "1st") },
            { "Chapter2Level1", ACHIEVEMENT_COMPLETE_STORY + "2" },
            { "Chapter2Level2", string.Format(ACHIEVEMENT_COMPLETE_BOSS, "2nd") },
            { "Chapter3Level1", ACHIEVEMENT_COMPLETE_STORY + "3" },
            { "Chapter3Level2", string.Format(ACHIEVEMENT_COMPLETE_BOSS, "3rd") },
            { "Chapter4Level1", ACHIEVEMENT_COMPLETE_STORY + "4" },
            { "Chapter4Level2", string.Format(ACHIEVEMENT_COMPLETE_BOSS, "4th") },
            { "Chapter5Level1", ACHIEVEMENT_COMPLETE_STORY + "5" },
            { "Chapter5Level2", string.Format(ACHIEVEMENT_COMPLETE_BOSS, "5th") },
            { "Chapter6Level1", ACHIEVEMENT_COMPLETE_STORY + "6" },
            { "Chapter6Level2", string.Format(ACHIEVEMENT_COMPLETE_BOSS, "6th") },
            { "Chapter7Level1", ACHIEVEMENT_COMPLETE_STORY + "7" },
            { "Chapter7Level2", string.Format(ACHIEVEMENT_COMPLETE_BOSS, "final") }
        };

        /// <summary>
        /// Mastery lookup over the same level ids. It has no Chapter0Level1 entry, so mastering
        /// that level grants nothing; "Chapter4Level2" maps to "Get the Gold Coin for boss 4".
        /// </summary>
        static Dictionary<string, string> ACHIEVEMENTS_STORY_MASTERED_DICT = new Dictionary<string, string>() {
            { "Chapter1Level1", ACHIEVEMENT_STORY_MAX_SCORE + "1" },
            { "Chapter1Level2", ACHIEVEMENT_BOSS_MAX_SCORE + "1" },
            { "Chapter2Level1", ACHIEVEMENT_STORY_MAX_SCORE + "2" },
            { "Chapter2Level2", ACHIEVEMENT_BOSS_MAX_SCORE + "2" },
            { "Chapter3Level1", ACHIEVEMENT_STORY_MAX_SCORE + "3" },
            { "Chapter3Level2", ACHIEVEMENT_BOSS_MAX_SCORE + "3" },
            { "Chapter4Level1", ACHIEVEMENT_STORY_MAX_SCORE + "4" },
            { "Chapter4Level2", ACHIEVEMENT_BOSS_MAX_SCORE + "4" },
            { "Chapter5Level1", ACHIEVEMENT_STORY_MAX_SCORE + "5" },
            { "Chapter5Level2", ACHIEVEMENT_BOSS_MAX_SCORE + "5" },
            { "Chapter6Level1", ACHIEVEMENT_STORY_MAX_SCORE + "6" },
            { "Chapter6Level2", ACHIEVEMENT_BOSS_MAX_SCORE + "6" },
            { "Chapter7Level1", ACHIEVEMENT_STORY_MAX_SCORE + "7" },
            { "Chapter7Level2", ACHIEVEMENT_BOSS_MAX_SCORE + "7" }
        };

        static Dictionary<string, string> ACHIEVEMENTS_CHALLENGE_DICT = new Dictionary<string, string>() {
            { "Challenge1", string.Format(ACHIEVEMENT_COMPLETE_CHALLANGE, "1st") },
            { "Challenge2", string.Format(ACHIEVEMENT_COMPLETE_CHALLANGE, "2nd") },
            { "Challenge3", string.Format(ACHIEVEMENT_COMPLETE_CHALLANGE, "3rd") },
            { "Challenge4", string.Format(ACHIEVEMENT_COMPLETE_CHALLANGE, "4th") },
            { "Challenge5", string.Format(ACHIEVEMENT_COMPLETE_CHALLANGE, "5th") },
            { "Challenge6", string.Format(ACHIEVEMENT_COMPLETE_CHALLANGE, "6th") }
        };

        /// <summary>
        /// Lore room ids to their achievements, used by UnlockAchievementLoreLevelMastered; for
        /// example, "Lore5" becomes "Complete the 5th lore room".
        /// </summary>
        static Dictionary<string, string> ACHIEVEMENTS_LORE_DICT = new Dictionary<string, string>() {
            { "Lore1", string.Format(ACHIEVEMENT_COMPLETE_LORE, "1st") },
            { "Lore2", string.Format(ACHIEVEMENT_COMPLETE_LORE, "2nd") },
            { "Lore3", string.Format(ACHIEVEMENT_COMPLETE_LORE, "3rd") },
            { "Lore4", string.Format(ACHIEVEMENT_COMPLETE_LORE, "4th") },
            { "Lore5", string.Format(ACHIEVEMENT_COMPLETE_LORE, "5th") },
            { "Lore6", string.Format(ACHIEVEMENT_COMPLETE_LORE, "6th") }
        };

        /// <summary>
        /// Builds a new list on each call from the fixed achievements and the values of all four
        /// lookup tables. ResetAllAchievements and CheckIfAllPossibleAchievementsCompleted both
        /// walk this list, so a key that is not reachable from here is neither reset nor required
        /// for unlock-all. The list also holds ACHIEVEMENT_UNLOCK_ALL, which the completion check
        /// skips.
        /// </summary>
        static List<string> GetListOfAllAchievements() {
            List<string> achievements = new List<string>();
            achievements.Add(ACHIEVEMENT_COMPLETE_TUTORIAL);
            foreach (string key in ACHIEVEMENTS_STORY_COMPLETED_DICT.Keys) {
                achievements.Add(ACHIEVEMENTS_STORY_COMPLETED_DICT[key]);
            }
            foreach (string key in ACHIEVEMENTS_LORE_DICT.Keys) {
                achievements.Add(ACHIEVEMENTS_LORE_DICT[key]);
            }
            foreach (string key in ACHIEVEMENTS_CHALLENGE_DICT.Keys) {
                achievements.Add(ACHIEVEMENTS_CHALLENGE_DICT[key]);
            }
            foreach (string key in ACHIEVEMENTS_STORY_MASTERED_DICT.Keys) {
                achievements.Add(ACHIEVEMENTS_STORY_MASTERED_DICT[key]);
            }
            achievements.Add(ACHIEVEMENT_COMPLETE_ENDING_A);
            achievements.Add(ACHIEVEMENT_COMPLETE_ENDING_B);
            achievements.Add(ACHIEVEMENT_FIND_ENCOUNTER);
            achievements.Add(ACHIEVEMENT_SECRET_BOSS);
            achievements.Add(ACHIEVEMENT_COMBO_X);
            achievements.Add(ACHIEVEMENT_SUPER_VEGETABLE_MAN);
            achievements.Add(ACHIEVEMENT_UNLOCK_ALL);
            return achievements;
        }

        /// <summary>
        /// Writes -1, the not-started value, for every listed key including unlock-all. It changes
        /// only the local store and reports nothing to the party.
        /// </summary>
        public static void ResetAllAchievements() {
            foreach (string achievementId in GetListOfAllAchievements()) {
                BrataDor.Utils.ZalteVio.SetFloat(achievementId, -1f);
            }
        }

        public static void AchievementProgressiveReset(string achievementId) {
            BrataDor.Utils.ZalteVio.SetFloat(achievementId, -1f);
        }

        /// <summary>
        /// Progress of 0 or less does nothing. Progress between 0 and 1 is reported but never
        /// stored. At 1 or more, the stored value is raised if it is lower, the unlock-all check
        /// runs, and the achievement is reported last, even when nothing new was stored.
        /// </summary>
        private static void TryUnlockAchievement(string achievementId, float progress = 1.0f, float progressMax = 1.0f) {
            // An absent key reads as -1, so the first progress of 1 always beats it.
            float scoreValue = BrataDor.Utils.ZalteVio.GetFloat(achievementId, -1f);

            if (progress > 0f) {
                Party localParty = MassPartyManager.GetLocalParty();

                if (progress >= 1.0f) {
                    // Keeps the highest value seen: with a stored 1 and progress 1 nothing is
                    // written, while with a stored -1 and progress 1 the value 1 is written.
                    if (progress > scoreValue) {
                        BrataDor.Utils.ZalteVio.SetFloat(achievementId, progress);
                    }

                    // Runs after the write so that this achievement already counts. Once every
                    // achievement is done, it passes on each later unlock, so unlock-all can be
                    // written and reported again.
                    if (CheckIfAllPossibleAchievementsCompleted()) {
                        BrataDor.Utils.ZalteVio.SetFloat(ACHIEVEMENT_UNLOCK_ALL, 1.0f);
                        localParty.ReportAchievementProgress(ACHIEVEMENT_UNLOCK_ALL, 1.0f, 1.0f);
                    }
                }
                localParty.ReportAchievementProgress(achievementId, progress, progressMax);
            }
        }

        /// <summary>
        /// Behaves like TryUnlockAchievement, but reports through the given party member. The saved
        /// value stays shared in ZalteVio and is not kept per member.
        /// </summary>
        private static void TryUnlockAchievementForPartyMember(int partyMemberNumber, string achievementId, float progress = 1.0f, float progressMax = 1.0f) {
            float scoreValue = BrataDor.Utils.ZalteVio.GetFloat(achievementId, -1f);

            if (progress > 0f) {
                Party localParty = MassPartyManager.GetLocalParty();

                if (progress >= 1.0f) {
                    if (progress > scoreValue) {
                        BrataDor.Utils.ZalteVio.SetFloat(achievementId, progress);
                    }

                    if (CheckIfAllPossibleAchievementsCompleted()) {
                        BrataDor.Utils.ZalteVio.SetFloat(ACHIEVEMENT_UNLOCK_ALL, 1.0f);
                        // Unlock-all is reported through the same party member that triggered this
                        // call.
                        localParty.ReportAchievementProgressForMember(partyMemberNumber, ACHIEVEMENT_UNLOCK_ALL, 1.0f, 1.0f);
                    }
                }
                localParty.ReportAchievementProgressForMember(partyMemberNumber, achievementId, progress, progressMax);
            }
        }

        /// <summary>
        /// Returns false at the first key whose stored value is below 1; keys that were never set
        /// read as -1. ACHIEVEMENT_UNLOCK_ALL is skipped so that it cannot block itself.
        /// </summary>
        public static bool CheckIfAllPossibleAchievementsCompleted() {
            foreach (string achievementId in GetListOfAllAchievements()) {
                if (achievementId != ACHIEVEMENT_UNLOCK_ALL) {
                    if (BrataDor.Utils.ZalteVio.GetFloat(achievementId, -1f) < 1.0f) {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the threshold from ACHIEVEMENTS_REQUIREMENTS, or 0 for any other key, so for an
        /// unlisted achievement any counter of 0 or more passes.
        /// </summary>
        public static float GetAchievementRequirements(string achievementId) {
            if (ACHIEVEMENTS_REQUIREMENTS.ContainsKey(achievementId)) {
                return ACHIEVEMENTS_REQUIREMENTS[achievementId];
            }

            return 0f;
        }

        /// <summary>
        /// EASTER_EGG_ENCOUNTER shares the default branch, so an unknown id also grants the
        /// encounter achievement.
        /// </summary>
        public static void UnlockAchievementEasterEgg(int easterEggId) {
            switch (easterEggId) {
                case EASTER_EGG_SECRET_BOSS:
                    TryUnlockAchievement(AchievementsManager.ACHIEVEMENT_SECRET_BOSS, 1f, 1f);
                    break;
                case EASTER_EGG_ENCOUNTER:
                default:
                    TryUnlockAchievement(AchievementsManager.ACHIEVEMENT_FIND_ENCOUNTER, 1f, 1f);
                    break;
            }
        }

        /// <summary>
        /// The int counter is compared with the threshold of 4. A count of 3 does nothing; a count
        /// of 4 or more unlocks the achievement for the party member that owns gameCharacter.
        /// </summary>
        public static void UnlockAchievementSuperVegetableMan(int buffCounter, GameCharacter gameCharacter) {
            if (buffCounter >= GetAchievementRequirements(AchievementsManager.ACHIEVEMENT_SUPER_VEGETABLE_MAN)) {
                int gamePlayerPartyNumber = GamePlayer.GetGamePlayerPartyNumber(gameCharacter);

                TryUnlockAchievementForPartyMember(gamePlayerPartyNumber, AchievementsManager.ACHIEVEMENT_SUPER_VEGETABLE_MAN, 1f, 1f);
            }
        }

        /// <summary>
        /// Follows the same pattern with a threshold of 200: a combo of 199 is ignored, and 200
        /// unlocks the achievement for the owning party member.
        /// </summary>
        public static void UnlockAchievementCombo(int comboCounter, GameCharacter gameCharacter) {
            if (comboCounter >= GetAchievementRequirements(AchievementsManager.ACHIEVEMENT_COMBO_X)) {
                int gamePlayerPartyNumber = GamePlayer.GetGamePlayerPartyNumber(gameCharacter);

                TryUnlockAchievementForPartyMember(gamePlayerPartyNumber, AchievementsManager.ACHIEVEMENT_COMBO_X, 1f, 1f);
            }
        }

        /// <summary>
        /// endingId is used directly as the achievement key, so it counts toward unlock-all only
        /// when it equals ACHIEVEMENT_COMPLETE_ENDING_A or ACHIEVEMENT_COMPLETE_ENDING_B.
        /// </summary>
        public static void UnlockAchievementCompleteEnding(string endingId) {
            TryUnlockAchievement(endingId, 1f, 1f);
        }

        /// <summary>
        /// The two flags are independent; when both are true, the completion and mastery
        /// achievements are each tried.
        /// </summary>
        public static void UnlockAchievementStoryLevel(string levelId, bool completed, bool mastered) {
            if (completed) {
                UnlockAchievementStoryLevelCompleted(levelId);
            }
            if (mastered) {
                UnlockAchievementStoryLevelMastered(levelId);
            }
        }

        /// <summary>
        /// Level ids missing from the table are ignored without error, and the same holds for the
        /// mastery, challenge and lore lookups below.
        /// </summary>
        private static void UnlockAchievementStoryLevelCompleted(string levelId) {
            string achievementId;
            if (ACHIEVEMENTS_STORY_COMPLETED_DICT.TryGetValue(levelId, out achievementId)) {
                TryUnlockAchievement(achievementId, 1f, 1f);
            }
        }

        private static void UnlockAchievementStoryLevelMastered(string levelId) {
            string achievementId;
            if (ACHIEVEMENTS_STORY_MASTERED_DICT.TryGetValue(levelId, out achievementId)) {
                TryUnlockAchievement(achievementId, 1f, 1f);
            }
        }

        public static void UnlockAchievementChallengeLevelCompleted(string levelId) {
            string achievementId;
            if (ACHIEVEMENTS_CHALLENGE_DICT.TryGetValue(levelId, out achievementId)) {
                TryUnlockAchievement(achievementId, 1f, 1f);
            }
        }

        public static void UnlockAchievementLoreLevelMastered(string levelId) {
            string achievementId;
            if (ACHIEVEMENTS_LORE_DICT.TryGetValue(levelId, out achievementId)) {
                TryUnlockAchievement(achievementId, 1f, 1f);
            }
        }

        /// <summary>
        /// Scores of 0 or below are dropped before they reach the party; positive scores are passed
        /// on unchanged.
        /// </summary>
        public static void ReportLeaderboardScore(string leaderboardId, long score) {
            if (score <= 0L) {
                return;
            }

            SolvaVo.Networking.MassPartyManager.GetLocalParty().ReportLeaderboardScore(leaderboardId, score);
        }
    }
}
