using System;
using UnityEngine;

using Prime31;
using CannonBlasters.Data;
using CannonBlasters.Network;

namespace ChromeCastGameManagerClient {

	/// <summary>
	/// Shape of the JSON passed to OnSendRequestError; field names must match the keys the bindings
	/// send.
	/// </summary>
	public class ErrorInfo: IJSONable<ErrorInfo>
	{
		public int statusCode;
		public string statusMessage;
		public string method;
	}

	/// <summary>
	/// This class is sending the actual callbacks (which are called via
	/// a UnitySendMessage by one of the bindings). The bindings connect
	/// the callback to an actual action / event.
	/// </summary>
	public class GameManagerCallbacks : MonoBehaviour {
		public event Action ChromeCastConnecting;
		public event Action ChromeCastConnected;
		public event Action ChromeCastDisconnected;
		public event Action ChromeCastRoutesDetected;
		public event Action ChromeCastNoRoutesDetected;

		public event Action<LobbyState> LobbyStateChanged;
		public event Action<GameplayState> GameplayStateChanged;
		public event Action<string> GameMessageReceived;
		public event Action<string> PlayerChanged;
		public event Action<string> GameDataChanged;
		public event Action<string> GameClientInitialized;
		public event Action<int, string, string> SendRequestError;

		public event Action ResumeAfterInitError;

		/// <summary>
		/// The init may intentionally end up with an error, for example
		/// when sharing the connection with another device. An InitError waits
		/// for the app to go back in focus. Follow up by calling ResetInitError.
		/// </summary>
		public bool InitError {
			get;
			private set;
		}

		public void ResetInitError() {
			// Dropping all handlers here means each Init has to subscribe again after calling
			// this.
			ResumeAfterInitError = null;
			InitError = false;
		}

		/// <summary>
		/// Only the return to focus after an init error matters; every other pause is ignored.
		/// </summary>
		void OnApplicationPause(bool pause) {
			if (!InitError) {
				// Don't care about pause without init error
				return;
			}

			if (!pause) {
				// Cleared before invoking so a retry that fails again can set the flag anew.
				InitError = false;
				// Throws if nothing is subscribed; Init always subscribes after resetting.
				ResumeAfterInitError();
			}
		}

		void OnInitError() {
			Debug.LogWarning("Init error detected!");
			InitError = true;
		}

		void OnChromeCastRoutesDetected() {
			if (ChromeCastRoutesDetected != null) {
				ChromeCastRoutesDetected();
			}
		}

		void OnChromeCastNoRoutesDetected() {
			if (ChromeCastNoRoutesDetected != null) {
				ChromeCastNoRoutesDetected();
			}
		}

		void OnChromeCastConnected() {
			if (ChromeCastConnected != null) {
				ChromeCastConnected();
			}
		}

		void OnChromeCastConnecting() {
			if (ChromeCastConnecting != null) {
				ChromeCastConnecting();
			}
		}

		void OnChromeCastDisconnected() {
			if (ChromeCastDisconnected != null) {
				ChromeCastDisconnected();
			}
		}

		void OnLobbyStateChanged(string newState) {
			// The state arrives as the decimal text of the enum value, e.g. "2"; non-numeric text
			// throws FormatException.
			LobbyState state = (LobbyState)Convert.ToInt32(newState);
			if (LobbyStateChanged != null) {
				LobbyStateChanged(state);
			}
		}

		void OnGameplayStateChanged(string newState) {
			GameplayState state = (GameplayState)Convert.ToInt32(newState);
			if (GameplayStateChanged != null) {
				GameplayStateChanged(state);
			}
		}

		void OnGameClientInitialized(string playerId) {
			if (GameClientInitialized != null) {
				GameClientInitialized(playerId);
			}
		}

		void OnPlayerChanged(string playerJson) {
			if (PlayerChanged != null) {
				PlayerChanged(playerJson);
			}
		}

		void OnGameDataChanged(string gameDataJson) {
			if (GameDataChanged != null) {
				GameDataChanged(gameDataJson);
			}
		}

		void OnGameMessageReceived(string messageJson) {
			if (GameMessageReceived != null) {
				GameMessageReceived(messageJson);
			}
		}

		void OnSendRequestError(string errorJson) {
			// Decoded before the null check, so a malformed payload fails even with no listener.
			ErrorInfo errorInfo = Json.decode<ErrorInfo>(errorJson);
			if (SendRequestError != null)
			{
				SendRequestError(errorInfo.statusCode, errorInfo.statusMessage, errorInfo.method);
			}
		}
	}
}
