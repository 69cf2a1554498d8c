/*
 * Forwards each binding call to a chromeCastPlugin function on the hosting web page through
 * Application.ExternalCall, passing JSON strings unchanged, after registering the callbacks
 * object's name with the page.
 */
using UnityEngine;

using ChromeCastGameManagerClient;

public class GameManagerClientWebGLBinding : GameManagerClientBinding
{
	public GameManagerClientWebGLBinding() : base() 
	{
		// Outside a WebGL player the constructor skips registration and init; the other methods
		// still issue their external calls.
		if (Application.platform != RuntimePlatform.WebGLPlayer) 
		{
			return;
		}
		
		// The object name is handed over before init, so it is already set when init runs.
		Application.ExternalCall("chromeCastPlugin.setGameObject", _callbackObject.name);
		Application.ExternalCall("chromeCastPlugin.init", AppID);
	}

	public override void ShowChromeCastDialog() 
	{
		Application.ExternalCall("chromeCastPlugin.showChromeCastDialog");
	}

	public override void Disconnect() {
		Application.ExternalCall("chromeCastPlugin.disconnect");
	}

	public override void SendGameRequest(string json) {
		Application.ExternalCall("chromeCastPlugin.sendGameRequest", json);
	}

	public override void SendPlayerAvailableRequest(string playerDataJson) {
		Application.ExternalCall("chromeCastPlugin.sendPlayerAvailableRequest", playerDataJson);
	}

	public override void SendPlayerReadyRequest(string playerDataJson) {
		Application.ExternalCall("chromeCastPlugin.sendPlayerReadyRequest", playerDataJson);
	}

	public override void SendPlayerPlayingRequest(string playerDataJson) {
		Application.ExternalCall("chromeCastPlugin.sendPlayerPlayingRequest", playerDataJson);
	}

	public override void SendPlayerIdleRequest(string playerDataJson) {
		Application.ExternalCall("chromeCastPlugin.sendPlayerIdleRequest", playerDataJson);
	}

	public override void SendPlayerQuitRequest(string playerDataJson) {
		Application.ExternalCall("chromeCastPlugin.sendPlayerQuitRequest", playerDataJson);
	}
}
