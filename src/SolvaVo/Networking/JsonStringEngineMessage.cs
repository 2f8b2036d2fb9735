/*
 * Keeps a raw JSON string in value. On every access, json parses it again with MiniJSON. It
 * returns null unless the top level is an object.
 */
using System.Collections.Generic;
using MassUtilsCollection.MiniJSON;

namespace SolvaVo.Networking
{
    public class JsonStringEngineMessage : StringEngineMessage
    {
        public Dictionary<string, object> json { 
			get {
				return Json.Deserialize(value) as Dictionary<string, object>;
			} 
		}

        public JsonStringEngineMessage(string value) : base(value)
        {

        }

    }
}
