/*
 * Builds the column of skin entries for one character from its skin config and passes list-wide
 * state changes on to each entry. SetPlayerSkins must run first, since the refresh methods reach
 * only the entries it created. RefreshSkinsOnSelect and RefreshSkinsOnUnselect also show or hide
 * the up and down arrows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using System.Collections.Generic;
using TMPro;
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades
{
  public class PlayerSkinsSelectionList : MonoBehaviour
  {
    List<PlayerSkinsSelection> playerSkins = new List<PlayerSkinsSelection>();

    [Tooltip("Prefab elementu skina")]
    [SerializeField]
    private GameObject playerSkinsSelectionPrefab;

    public float rotationZ;

    [SerializeField]
    private RectTransform upArrowRectTransform;

    [SerializeField]
    private RectTransform downArrowRectTransform;

    public void SetPlayerSkins(GamePlayer.PlayerName playerName)
    {
      // Entries already destroyed elsewhere compare equal to null under Unity's object rules and
      // are skipped.
      for (int i = 0, icount = playerSkins.Count; i < icount; i++)
      {
        if (playerSkins[i] != null)
          playerSkins[i].Remove();
      }
      playerSkins.Clear();

      var skinConfig = GameConfigManager.GetSkinConfig(playerName);

      int currentlySelectedSkin = skinConfig.GetSelected(playerName);

      //nowe od gory
      for (int i = skinConfig.skins.Length - 1; i >= 0; i--)
      {
        // Skins are spawned from the last index down, and each instance is appended as a child, so
        // with three skins the new children are ordered 2, 1, 0.
        PlayerSkinsSelection skin = SpawnPlayerSkin(playerName, i, skinConfig.IsUnlocked(i), skinConfig.GetSkin(i));

        if (skin != null)
          playerSkins.Add(skin);
      }

      // Forces the layout to rebuild now so the new entries get their positions at once.
      LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
    }

    PlayerSkinsSelection SpawnPlayerSkin(GamePlayer.PlayerName playerName, int skinId, bool unlocked, GameSkinConfig.Skin skin)
    {
      GameObject gameObject = Instantiate(playerSkinsSelectionPrefab, this.transform);

      if (gameObject == null)
        return null;

      var playerSkinControls = gameObject.GetComponent<PlayerSkinsSelection>();

      // An instance without PlayerSkinsSelection is destroyed and left out of the list.
      if (playerSkinControls == null)
      {
        Destroy(gameObject);
        return null;
      }

      playerSkinControls.SetData(playerName, skinId, unlocked, skin);
      gameObject.transform.localRotation = Quaternion.Euler(Vector3.forward * rotationZ);

      return playerSkinControls;
    }

    public void RefreshSkinsOnSkinChange(int skinId)
    {
      for (int i = 0, icount = playerSkins.Count; i < icount; i++)
      {
        playerSkins[i].OnSkinChange(skinId);
      }
    }

    public void RefreshSkinsOnSelect(Color color)
    {
      for (int i = 0, icount = playerSkins.Count; i < icount; i++)
      {
        playerSkins[i].OnSkinsActive(color);
      }

      // The arrows show only when there is more than one skin to cycle through.
      RefreshSelectionArrows(playerSkins.Count > 1);
    }

    public void RefreshSkinsOnUnselect()
    {
      for (int i = 0, icount = playerSkins.Count; i < icount; i++)
      {
        playerSkins[i].OnSkinsInactive();
      }

      RefreshSelectionArrows(false);
    }

    public void RefreshSelectionArrows(bool active)
    {
      MassUtils.SetActive(upArrowRectTransform.gameObject, active);
      MassUtils.SetActive(downArrowRectTransform.gameObject, active);

      // When shown, the arrows are moved to the first and last place among their siblings.
      if (active)
      {
        upArrowRectTransform.SetAsFirstSibling();
        downArrowRectTransform.SetAsLastSibling();
      }
    }
  }
}
