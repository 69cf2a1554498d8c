/*
 * Logs all but one of the GameManagerCallbacks events to the Unity console (ResumeAfterInitError
 * is not logged), with rich-text color tags per event kind. Game messages are decoded only to read
 * their type, and game data JSON is colored per brace block by FancyJson. Each StartLogging call
 * adds another full set of handlers, so calling it twice on one object logs every event twice.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

using CannonBlasters;
using CannonBlasters.Data;
using CannonBlasters.Network;
using Prime31;

namespace ChromeCastGameManagerClient {

	public static class CallbackLogger {

		/// <summary>
		/// You can replace this with your own logger if you want to redirect the logged messages.
		/// </summary>
		public static void StartLogging(GameManagerCallbacks callbacks) {
			callbacks.ChromeCastConnected += () => Debug.LogFormat("☎ <color=#0f0>OnChromeCast Connected</color>");
			callbacks.ChromeCastConnecting += () => Debug.LogFormat("☎ <color=#0a0>OnChromeCast ConnectING</color>");
			callbacks.ChromeCastDisconnected += () => Debug.LogFormat("☎ <color=#070>OnChromeCast DISconnected</color>");
			callbacks.ChromeCastRoutesDetected += () => Debug.LogFormat("☎ <color=#070>OnChromeCast Routes detected</color>");

			callbacks.ChromeCastNoRoutesDetected += () => Debug.LogFormat("☎ <color=#070>OnChromeCast No Routes detected</color>");

			callbacks.LobbyStateChanged += (newState) => Debug.LogFormat("☎ <color=#ff0>OnLobbyStateChanged</color>: {0}", newState);
			callbacks.GameplayStateChanged += (newState) => Debug.LogFormat("☎ <color=#f0f>OnGameplayStateChanged</color>: {0}", newState);
			callbacks.GameClientInitialized += (playerId) => Debug.LogFormat("☎ <color=#f0f>OnGameClientInitialized</color>: {0}", playerId);
			callbacks.PlayerChanged += (playerJson) => Debug.LogFormat("☎ <color=#f0a>OnPlayerChanged</color>: {0}", playerJson);
			callbacks.GameDataChanged += (gameDataJson) => Debug.LogFormat("☎ <color=#0fb>OnGameDataChanged</color>: {0}", FancyJson(gameDataJson));
			callbacks.GameMessageReceived += (json) => {
				// The decode only supplies the uppercased type for the prefix; the raw JSON is
				// what gets printed.
				Message message = Json.decode<Message>(json);
				Debug.LogFormat("☎ <color=#bbf>✉ {0}</color>: {1}", message.type.ToUpperInvariant(), json);
			};
			callbacks.SendRequestError += (errorCode, errorMessage, method) => Debug.LogFormat("☠ <color=#f00>OnSendRequestError</color>:\ncode:{0}\nmessage:{1}\nmethod:{2}", errorCode, errorMessage, method);
		}

		private static string[] _fancyColors = new string[] {"fff", "ffd", "fdf", "dff", "fdd", "ddf", "dfd"};
		private static Regex _fancyRegex = new Regex(@"{");

		public static string FancyJson(string input) {
			// Closing braces get their end tag first with a plain replace; the regex then opens a
			// color tag before each opening brace, so every {...} block is wrapped in one color.
			input = input.Replace("}", "}</color>");

			int colorIndex = 0;
			// colorIndex is captured by the lambda and incremented per match, so the first '{'
			// uses index 0, the next index 1, and so on, passed to ElementAtCycled over
			// _fancyColors.
			return _fancyRegex.Replace(input, (match) => string.Format("<color=#{0}>{{", _fancyColors.ElementAtCycled(colorIndex++)));
		}
	}
}
