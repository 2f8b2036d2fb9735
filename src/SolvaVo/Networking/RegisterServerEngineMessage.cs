/*
 * Builds serverData from the "server" entry of a JSON string. A null entry leaves serverData null,
 * and a non-object entry passes null to ServerData.fromJson.
 */
namespace SolvaVo.Networking
{
    public class RegisterServerEngineMessage : EngineMessage
    {
        public ServerData serverData;

        public RegisterServerEngineMessage(string jsonString)
        {
            object obj = MassUtils.GetObjectFromDictionary(MassNetworkManager.JsonFromString(jsonString), "server");
            if (obj != null)
            {
                serverData = ServerData.fromJson(obj as System.Collections.Generic.Dictionary<string, object>);
            }
        }
    }
}
