/*
 * Holds one SkinConfig per player character, indexed by the PlayerName value. The selected skin is
 * kept in the local party through MassPartyManager, not here. Whether a skin can be used combines
 * a runtime flag with a mastered-coin cost read from StoryData. Tutorial levels lock skin 0 of
 * Bichiko and Wilhelm and move their selections; outside the tutorial, leftover locks are cleared
 * and selections reset to 0. SetCustomPrefabs registers a Mirror spawn handler for each skin
 * asset, and that handler returns an existing player character instead of creating one.
 */
using System;
using System.Collections.Generic;
using SolvaVo.AssetsManager;
using SolvaVo.Networking;
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [CreateAssetMenu(menuName = "Gameplay/Config/Game Skin COnfig")]
    public class GameSkinConfig : ScriptableObject {
        [Serializable]
        public class Skin {
            [Tooltip("Addressable i prefab dla skinu postaci")]
            public NetworkGameObjectAssetReference asset;

            /// <summary>
            /// A runtime flag that is not saved with the asset. It starts true and changes only
            /// through SetUnlocked and SetUnlockedAll.
            /// </summary>
            [NonSerialized]
            public bool unlocked;

            [Tooltip("ilość monetek do masterowania do odblokowania skina")]
            public int unlockCost;

            [Tooltip("Sprite dla avatara w lobby wyboru postaci (aktywna, do wyboru)")]
            public Sprite chooseSkinAvatarSelected;
            [Tooltip("Sprite dla avatara w lobby wyboru postaci (nieaktywna, do wyboru)")]
            public Sprite chooseSkinAvatarUnselected;
            [Tooltip("Sprite dla avatara w lobby wyboru postaci (zablokowana)")]
            public Sprite chooseSkinAvatarLocked;

            public Skin() {
                unlocked = true;
            }
        }

        [Serializable]
        public class SkinConfig {
            [SerializeField]
            public Skin[] skins = new Skin[0];

            /// <summary>
            /// -1 means nothing has been recorded. Only GetLoaded and SetLoaded touch it.
            /// </summary>
            [NonSerialized]
            int loaded = -1;

            /// <summary>
            /// Out-of-range ids fall back to skin 0. An empty skins array throws
            /// IndexOutOfRangeException.
            /// </summary>
            public Skin GetSkin(int skinId) {
                if (skinId < 0 || skinId >= skins.Length) {
                    return skins[0];
                }

                return skins[skinId];
            }

            public int GetSelected(GamePlayer.PlayerName playerName) {
                return MassPartyManager.GetLocalParty().GetSkinId(playerName);
            }

            public int GetLoaded() {
                return loaded;
            }

            public void SetLoaded(int loaded) {
                this.loaded = loaded;
            }

            /// <summary>
            /// Wraps the index with modulo before the byte cast, so with 3 skins a request for 4
            /// stores 1.
            /// </summary>
            public void SetSelected(GamePlayer.PlayerName playerName, int _selected) {
                int value = _selected;
                value = value % skins.Length;
                MassPartyManager.GetLocalParty().SetSkinId(playerName, (byte)value);
            }

            /// <summary>
            /// Out-of-range ids count as unlocked. A skin is locked if its flag is cleared or its
            /// cost is above the current mastered count.
            /// </summary>
            public bool IsUnlocked(int skinId) {
                if(skinId < 0 || skinId >= skins.Length) {
                    return true;
                }

                if (skins[skinId].unlocked == false || skins[skinId].unlockCost > StoryData.GetMasteredCountCurrent()) {
                    return false;
                }

                return true;
            }

            public void SetUnlocked(int skinId, bool _unlocked)
            {
                if (skinId < 0 || skinId >= skins.Length)
                {
                    return;
                }

                skins[skinId].unlocked = _unlocked;
            }



            public void SetUnlockedAll(bool _unlocked) {
                int _1, _2;
                for (_1 = 0, _2 = skins.Length; _1 < _2; ++_1)
                {
                    skins[_1].unlocked = _unlocked;
                }
            }

            /// <summary>
            /// Steps forward with wrap-around and checks at most skins.Length candidates. With 4
            /// skins, current 1 and skin 2 locked, it checks 2 and then picks 3. If every skin is
            /// locked, it ends back at (current + 1) % Length.
            /// </summary>
            public int SetNextSelected(GamePlayer.PlayerName playerName) {
                SolvaVo.Networking.Party party = MassPartyManager.GetLocalParty();

                int value = party.GetSkinId(playerName);
                ++value;
                value = value % skins.Length;
                for (int i = 0, _2 = skins.Length; i < _2; ++i) {
                    if (IsUnlocked(value)) {
                        break;
                    }
                    ++value;
                    value = value % skins.Length;
                }

                party.SetSkinId(playerName, (byte)value);
                return value;
            }

            /// <summary>
            /// Adding Length - 1 and taking the modulo steps back one without going negative, so
            /// with 4 skins, index 0 becomes 3.
            /// </summary>
            public int SetPreviousSelected (GamePlayer.PlayerName playerName) {
                SolvaVo.Networking.Party party = MassPartyManager.GetLocalParty();

                int value = party.GetSkinId(playerName);
                value += skins.Length - 1;
                value = value % skins.Length;

                for (int i = 0, _2 = skins.Length; i < _2; ++i) {
                    if (IsUnlocked(value)) {
                        break;
                    }
                    value += skins.Length - 1;
                    value = value % skins.Length;
                }

                party.SetSkinId(playerName, (byte)value);

                return value;
            }
        }

        [SerializeField]
        SkinConfig[] skinConfigs = new SkinConfig[0];

        /// <summary>
        /// Queues one unlock entry for each skin whose cost falls in (previous, current]. With
        /// previous 5 and current 8, cost 8 is queued and cost 5 is not. playerId follows the array
        /// position, so skinConfigs must be in PlayerName order, and positions past the four named
        /// players queue nothing.
        /// </summary>
        public void UnlockSkinsWithMasteredCount(System.Collections.Generic.Queue<StoryData.UnlockedElement> list, int masteredCountPrevious, int masteredCountCurrent) {
            int unlockCost;

            int playerId = 0;

            foreach(SkinConfig skinConfig in skinConfigs) {
                for (int i = 0, _2 = skinConfig.skins.Length; i < _2; ++i) {
                    unlockCost = skinConfig.skins[i].unlockCost;

                    if (unlockCost <= masteredCountPrevious) {
                        continue;
                    }

                    if (unlockCost > masteredCountCurrent) {
                        continue;
                    }

                    switch ((GamePlayer.PlayerName)playerId) {
                        case GamePlayer.PlayerName.Tetsuo:
                            list.Enqueue(new StoryData.UnlockedElement { type = StoryData.UnlockedElementType.SkinTetsuo});
                            break;
                        case GamePlayer.PlayerName.Aiko:
                            list.Enqueue(new StoryData.UnlockedElement { type = StoryData.UnlockedElementType.SkinAiko});
                            break;
                        case GamePlayer.PlayerName.Bichiko:
                            list.Enqueue(new StoryData.UnlockedElement { type = StoryData.UnlockedElementType.SkinBichiko });
                            break;
                        case GamePlayer.PlayerName.Wilhelm:
                            list.Enqueue(new StoryData.UnlockedElement { type = StoryData.UnlockedElementType.SkinWilhelm });
                            break;
                    }
                }

                ++playerId;
            }
        }

        /// <summary>
        /// Indexes by the enum value with no bounds check.
        /// </summary>
        public SkinConfig GetSkinConfig (GamePlayer.PlayerName playerName) {
            return skinConfigs[(int)playerName];
        }

        /// <summary>
        /// Level ids are compared as exact strings.
        /// </summary>
        public bool IsTutorialSkinsLevel() {

            string level = StoryData.GetStoryLevel();

            if(level == "Chapter0Level1" || level == "Chapter1Level1" || level == "Chapter1Level2") {
                return true;
            }

            return false;
        }

        /// <summary>
        /// First clears the tutorial flag when the story level is outside the tutorial set, then
        /// applies either the tutorial locks or the cleanup below.
        /// </summary>
        public void CheckUnlockTutorialSkins() {
            if (GameConfig.IsTutorialSkins()) {
                if (IsTutorialSkinsLevel() == false) {
                    GameConfig.SetTutorialSkins(false);
                }
            }

            if (GameConfig.IsTutorialSkins()) {

                int i, skinsLength;

                for (i = 0, skinsLength = skinConfigs.Length; i < skinsLength; ++i) {
                    skinConfigs[i].SetUnlockedAll(true);
                }

                // In the tutorial, skin 0 of Bichiko and Wilhelm is locked after everything else
                // is unlocked.
                skinConfigs[(int)GamePlayer.PlayerName.Bichiko].SetUnlocked(0, false);
                skinConfigs[(int)GamePlayer.PlayerName.Wilhelm].SetUnlocked(0, false);

                GamePlayer.PlayerName playerName = GamePlayer.PlayerName.Tetsuo;
                int setValue = 0;

                // A selection that is now locked moves to a fallback: skin 0 for Tetsuo and Aiko,
                // skin 1 for Bichiko and Wilhelm.
                int selectedSkin = skinConfigs[(int)playerName].GetSelected(playerName);
                if (skinConfigs[(int)playerName].IsUnlocked(selectedSkin) == false) {
                    skinConfigs[(int)playerName].SetSelected(playerName, setValue);
                }

                playerName = GamePlayer.PlayerName.Aiko;
                setValue = 0;

                selectedSkin = skinConfigs[(int)playerName].GetSelected(playerName);
                if (skinConfigs[(int)playerName].IsUnlocked(selectedSkin) == false) {
                    skinConfigs[(int)playerName].SetSelected(playerName, setValue);
                }



                playerName = GamePlayer.PlayerName.Bichiko;
                setValue = 1;

                selectedSkin = skinConfigs[(int)playerName].GetSelected(playerName);
                if (skinConfigs[(int)playerName].IsUnlocked(selectedSkin) == false) {
                    skinConfigs[(int)playerName].SetSelected(playerName, setValue);
                }

                playerName = GamePlayer.PlayerName.Wilhelm;
                setValue = 1;

                selectedSkin = skinConfigs[(int)playerName].GetSelected(playerName);
                if (skinConfigs[(int)playerName].IsUnlocked(selectedSkin) == false) {
                    skinConfigs[(int)playerName].SetSelected(playerName, setValue);
                }

            } else {
                // IsUnlocked also checks cost, so this runs both for leftover tutorial locks and
                // when skin 0's cost is above the mastered count.
                bool unlockSkins = false;
                if(skinConfigs[(int)GamePlayer.PlayerName.Bichiko].IsUnlocked(0) == false || skinConfigs[(int)GamePlayer.PlayerName.Wilhelm].IsUnlocked(0) == false) {
                    unlockSkins = true;
                 }
                if (unlockSkins) {

                    for (int i = 0, skinsLength = skinConfigs.Length; i < skinsLength; ++i) {
                        skinConfigs[i].SetUnlockedAll(true);
                                            // Casts the array index to PlayerName, which again
                                            // relies on skinConfigs being in enum order.
                                            skinConfigs[i].SetSelected((GamePlayer.PlayerName)i, 0);
                    }
                }
            }

        }

        public void RefreshSkins () {
            CheckUnlockTutorialSkins();
            GameConfig.IsTutorialSkins();

        }

        /// <summary>
        /// Each non-empty asset id must parse as a Guid, or the Guid constructor throws
        /// FormatException.
        /// </summary>
        public void SetCustomPrefabs() {
            for(int i = skinConfigs.Length-1; i >= 0; --i) {
                for (int j = skinConfigs[i].skins.Length - 1; j >= 0; --j) {
                    string assetId = skinConfigs[i].skins[j].asset.assetId;
                    if (string.IsNullOrEmpty(assetId) == false) {
                        ClientScene.RegisterSpawnHandler(new Guid(assetId), SpawnObject, UnSpawnObject);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the skin whose asset id matches the message. It returns the player character with
        /// the same assetId, or else the character in that config's player slot. If neither is
        /// found, it keeps scanning and returns null at the end.
        /// </summary>
        GameObject SpawnObject(SpawnMessage msg) {

            string assetId;
            int _iter1;
            int _iter2;
            for (_iter1 = skinConfigs.Length - 1; _iter1 >= 0; --_iter1) {
                for (_iter2 = skinConfigs[_iter1].skins.Length - 1; _iter2 >= 0; --_iter2) {
                    assetId = skinConfigs[_iter1].skins[_iter2].asset.assetId;
                    if (string.IsNullOrEmpty(assetId) == false && msg.assetId.CompareTo(new Guid(assetId)) == 0) {
                        List<ITargetable> playerCharacters = GameManager.GetPlayerCharacters();
                        foreach (ITargetable tg in playerCharacters) {
                            NetworkIdentity ni = tg.gameObject.GetComponent<NetworkIdentity>();
                            if(ni != null && ni.assetId == msg.assetId) {
                                return tg.gameObject;
                            }
                        }

                        GamePlayer.PlayerName _slotPlayerName;
                        // The config index gives the player slot, so this again relies on array
                        // order.
                        _slotPlayerName = GamePlayer.GetPlayerSlotName(_iter1);

                        foreach (ITargetable tg in playerCharacters) {
                            NetworkIdentity ni = tg.gameObject.GetComponent<NetworkIdentity>();
                            GamePlayer gamePlayer = tg as GamePlayer;
                            if (ni != null && gamePlayer != null && gamePlayer.playerName == _slotPlayerName) {
                                return tg.gameObject;
                            }
                        }
                        
                    }
                }
            }

            return null;
        }
        void UnSpawnObject(GameObject spawned) {
        }

    }
}
