/*
 * Popup menu that supplies its title, its button label and one line of text for each unlocked
 * element type, each read from a MassTextId field.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class UnlockMenu : PopupMenu
    {
        /// <summary>
        /// Each of these fields matches one unlock type in UnlockText; titleText and buttonText
        /// serve the two other getters.
        /// </summary>
        public MassTextId titleText;
        public MassTextId skinTetsuoText;
        public MassTextId skinAikoText;
        public MassTextId skinBichikoText;
        public MassTextId skinWilhelmText;
        public MassTextId loreText;
        public MassTextId challengeText;
        public MassTextId timeAttackText;
        public MassTextId survivalText;

        public MassTextId buttonText;

        public string TilteText()
        {
            // Init is called before every Text read, here and in the other getters.
            titleText.Init();
            return titleText.Text();
        }

        public string ButtonText()
        {
            buttonText.Init();
            return buttonText.Text();
        }

        /// <summary>
        /// Maps each of the eight listed StoryData.UnlockedElementType cases to its own field,
        /// calling Init on that field before reading its Text.
        /// </summary>
        public string UnlockText(StoryData.UnlockedElementType unlockElementType)
        {
            switch (unlockElementType)
            {
                case StoryData.UnlockedElementType.SkinTetsuo:
                    skinTetsuoText.Init();
                    return skinTetsuoText.Text();
                case StoryData.UnlockedElementType.SkinAiko:
                    skinAikoText.Init();
                    return skinAikoText.Text();
                case StoryData.UnlockedElementType.SkinBichiko:
                    skinBichikoText.Init();
                    return skinBichikoText.Text();
                case StoryData.UnlockedElementType.SkinWilhelm:
                    skinWilhelmText.Init();
                    return skinWilhelmText.Text();
                case StoryData.UnlockedElementType.Lore:
                    loreText.Init();
                    return loreText.Text();
                case StoryData.UnlockedElementType.Challenge:
                    challengeText.Init();
                    return challengeText.Text();
                case StoryData.UnlockedElementType.TimeAttack:
                    timeAttackText.Init();
                    return timeAttackText.Text();
                case StoryData.UnlockedElementType.Survival:
                    survivalText.Init();
                    return survivalText.Text();
                // Any value not listed gets this fixed fallback string instead of text from a
                // field.
                default:
                    return "Unlock Invalid";
            }
        }
    }
}
