/*
 * Asset holding mastery targets for each difficulty level: group score, damage taken and time.
 * Every getter indexes difficultyConfig by StoryData.GetLevelDiffculty(), so that value must fall
 * inside the array, which defaults to four entries.
 */
using System;
using SolvaVo.Collections;
using SolvaVo.FreeBlades;
using UnityEngine;

[CreateAssetMenu(menuName = "Gameplay/Score/LevelScoreboardConfig")]
public class LevelScoreboardConfig : ScriptableObject
{
    [Tooltip("Konfig jest zdisablowany")]
    public bool disableScore;

    [Tooltip("Konfigi masterowania dla kolejnych poziomów trudności")]
    public DifficultyConfig[] difficultyConfig = new DifficultyConfig[4];

    [Serializable]
    public class DifficultyConfig
    {
        [Tooltip("Group Score do masterowania")]
        public int groupScore;
        [Tooltip("Damage taken do masterowania")]
        public int damageTaken;
        [Tooltip("Time do masterowania")]
        public int time;
    }

    public int GroupScore()
    {
        return difficultyConfig[StoryData.GetLevelDiffculty()].groupScore;
    }
    public int DamageTaken()
    {
        return difficultyConfig[StoryData.GetLevelDiffculty()].damageTaken;
    }

    public int Time()
    {
        return difficultyConfig[StoryData.GetLevelDiffculty()].time;
    }

    public bool IsValid()
    {
        // && binds tighter than ||. A disabled config is always valid. Otherwise both time and
        // group score must be positive, and damage taken is not checked.
        return disableScore || Time() > 0 && GroupScore() > 0;
    }

}
