/*
 * A lore choice button that registers with LoreButtonManager while enabled, is filled in by Set,
 * and on press raises two synchronized action flags from the server side. Set prefixes the used id
 * with the current level name, so the used marker and its flag are tracked per level.
 */
namespace SolvaVo.FreeBlades
{
    using UnityEngine;
    using UnityEngine.UI;

    public class LoreButton : MonoBehaviour
    {
        [Tooltip("Lore Id dla buttonu")]
        public string loreId;
        [Tooltip("Lore used Id dla buttonu; czy został już użyty")]
        public string loreIdUsed;
        [Tooltip("Button do wyboru lore")]
        public EnchancedButton button;
        [Tooltip("tekst dla buttona")]
        public MassTextMeshProUpdate buttonText;
        [Tooltip("GameObject enablowany jak jest used")]
        public GameObject usedGameObject;

        protected void OnEnable()
        {
            LoreButtonManager.RegisterButton(this);
        }

        protected void OnDisable()
        {
            LoreButtonManager.UnregisterButton(this);
        }

        public void Press()
        {
            // Client-only peers do nothing here, because both flags are set with FromServerOnly
            // synchronization.
            if (Networking.MassPartyManager.IsClientOnly())
                return;
            FreeBladesNetworkPlayer.SetAction(SynchronizationType.FromServerOnly, loreId, true);
            FreeBladesNetworkPlayer.SetAction(SynchronizationType.FromServerOnly, loreIdUsed, true);
        }

        public void StateChanged(EnchancedButton enchancedButton, EnchancedButton.ForcedSelectionState state, bool forcing)
        {

        }

        void RefreshUsed()
        {
            // With no used id, the used marker keeps whatever active state it already had.
            if (!string.IsNullOrEmpty(loreIdUsed))
            {
                MassUtils.SetActive(usedGameObject, QuestManager.GetAction(loreIdUsed));
            }
        }

        public void Set(string loreId, string loreIdUsed, string packId, string textId)
        {
            button.interactable = true;
            this.loreId = loreId;
            // Only the used id gets the level prefix. Press sets this prefixed flag and
            // RefreshUsed reads it back, while loreId stays as passed.
            this.loreIdUsed = LevelFlowConfig.GetCurrentLevelName() + loreIdUsed;

            if (buttonText != null)
            {
                buttonText.massText.CopyFrom(packId, textId);
                buttonText.ForceUpdate();
            }

            RefreshUsed();
        }
    }
}
