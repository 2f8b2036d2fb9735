/*
 * Host menu that adds start-server-level listeners when the lobby starts and removes them when the
 * menu is disabled. The error handler reads the code and text from the error message, logs both,
 * and removes the listeners.
 */
using UnityEngine;
using SolvaVo.Networking;
using UnityEngine.Networking;
using UnityEngine.UI;

using ProjectBrataDor.Utils;

namespace SolvaVo.FreeBlades
{
	public class OnlineMatchHostMenu : StandardMenuView
	{
	    public void StartLobby()
	    {
            AddStartServerLevelListeners();
	    }

        void OnDisable()
	    {
            RemoveStartServerLevelListeners();
	    }

        void AddStartServerLevelListeners()
        {
        }

        void RemoveStartServerLevelListeners()
        {
        }

        public void Back()
        {
        }

        void StartServerLevelSuccess(EngineMessage msg)
	    {
        }

        void StartServerLevelError(EngineMessage msg)
		{
            ErrorEngineMessage errorEngineMessage = msg as ErrorEngineMessage;

            int errorCode = errorEngineMessage.errorCode;
            string errorText = errorEngineMessage.errorText;

            DeveloperLog.LogError("StartServerLevelError errorCode: " + errorCode + " errorText: " + errorText);

            // Removing the listeners here as well as in OnDisable keeps them from staying
            // registered after a failed start.
            RemoveStartServerLevelListeners();
		}
	}
}
