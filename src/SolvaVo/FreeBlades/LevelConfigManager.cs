/*
 * A scene-wide singleton that holds the shared player attack and combo configs. Awake sets the
 * static instance and OnDestroy clears it. InitGameCharacterConfigs gives these configs to
 * characters that lack them.
 */
using SolvaVo.AssetsManager;
using Mirror;
using SFX;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

namespace SolvaVo.FreeBlades
{
    public class LevelConfigManager : MonoBehaviour
    {
        public AttacksConfig PlayerAttackConfig;
        public ComboConfig PlayerComboConfig;
        public GameInput[] PlayerGameInputs;
        public GameObject[] PlayerPrefabs;

        static LevelConfigManager instance;

        public static LevelConfigManager Instance {
            get { return instance; }
        }

        void Awake () {
            instance = this;
        }

        void OnDestroy () {
            instance = null;
        }
        



        /// <summary>
        /// If either config is missing, both are replaced, so a character that had only one set
        /// loses it.
        /// </summary>
        public void InitGameCharacterConfigs (GameCharacter gameCharacter) {

            if (gameCharacter.AttacksKonfig == null || gameCharacter.ComboKonfig == null) {
                gameCharacter.AttacksKonfig = PlayerAttackConfig;
                gameCharacter.ComboKonfig = PlayerComboConfig;
            }


        }

        public GameCharacter SpawnPlayer (int prefabId, int inputId) {
            return null;
        }

    }
}
