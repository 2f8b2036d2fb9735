using SolvaVo.Networking;
using UnityEngine;

// Objects that every level scene holds, built as the scene file would fill them.
static class SceneParts
{
    public static Party Party()
    {
        var go = new GameObject("party");
        go.SetActive(false);
        var party = go.AddComponent<Party>();
        JsonUtility.FromJsonOverwrite("{\"members\":[{},{},{},{}]}", party);
        party.networkParty = go.AddComponent<NetworkParty>();
        go.AddComponent<MassPartyManager>().party = party;
        go.SetActive(true);
        return party;
    }
}
