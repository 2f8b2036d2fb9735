/*
 * Builds a list of ServerData from the "servers" entry of a JSON string, using
 * ServerData.listFromJson.
 */
using System.Collections.Generic;

namespace SolvaVo.Networking
{
    public class FindServerEngineMessage : EngineMessage
    {
        public List<ServerData> serverData;

        public FindServerEngineMessage(string jsonString)
        {
            object obj = MassUtils.GetObjectFromDictionary(MassNetworkManager.JsonFromString(jsonString), "servers");
            if (obj != null)
            {
                // If the entry is missing or is not a JSON object, serverData stays null.
                Dictionary<string, object> dic = obj as Dictionary<string, object>;
                if (dic != null)
                {
                    serverData = ServerData.listFromJson(dic);
                }
            }
        }
    }
}
