/*
 * Simulates the Chromecast side in the Unity Editor by scheduling the same named callbacks on the
 * GameManagerCallbacks object, via SendMessage after a random delay. The constructor builds fake
 * game data and a handler map, then announces routes. ShowChromeCastDialog plays a connect
 * sequence, the Send* requests echo player data or update the fake game data, and OnGUI buttons
 * inject game messages. All delayed work runs as coroutines on the callbacks component, so
 * StopAllCoroutines there cancels anything pending.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using CannonBlasters.Data;
using CannonBlasters.Network;
using Prime31;

namespace ChromeCastGameManagerClient {
	/// <summary>
	/// Mock version of the binding, for testing in the Unity Editor.
	/// Shows a Mock Chromecast Controller and responds with some default
	/// messages.
	/// </summary>
	public class GameManagerClientMockBinding : GameManagerClientBinding {
		#region Properties

		/// <summary>
		/// Maps a message type string to the handler that decodes its typed payload; filled by
		/// CreateMockHandlers.
		/// </summary>
		private Dictionary<string, Action<string>> _messageMap;
		private ChromeCastClient _chromeCastClient;
		/// <summary>
		/// Game state owned by this binding and resent as JSON with every OnGameDataChanged it
		/// schedules.
		/// </summary>
		private GameData _gameData = new GameData();
		private AppInfo _appInfo = new AppInfo();

		#endregion

		#region Init methods
		public GameManagerClientMockBinding() : base() {
			CreateMockData();
			CreateMockMessages();
			CreateMockHandlers();
			
			// The base constructor has already created _callbackObject, so the coroutine can start
			// here; the callback fires 1 to 1.5 s later.
			this.DelayedCallback("OnChromeCastRoutesDetected", 1f, 0.5f);

			// this is a bit dumb, since our client will also use FindObjectOfType,
			// but this how we can hook into it, as it will create it when OnChromeCast* messages are send
			// Note that this is always hooked up after the first call to FindObjectOfType
			// This class actually gets executed before ChromeCastClient
			_chromeCastClient = UnityEngine.Object.FindObjectOfType<ChromeCastClient>();
		}
		#endregion

		#region Action methods
		public override void ShowChromeCastDialog() {
			// Acts as a toggle: when already connected it disconnects instead.
			if (_chromeCastClient.IsConnected()) {
				Disconnect();
				return;
			}

			Debug.LogFormat("<MOCK> ScanForChromeCasts");
			// Cancels pending mock callbacks so an earlier sequence cannot interleave with this
			// one.
			_callbackObject.StopAllCoroutines();

			// With two arguments this binds to the overload taking a value, so 0f is passed as the
			// value and the delay falls between 0 and 1 s.
			this.DelayedCallback("OnChromeCastConnecting", 0f);
			this.DelayedCallback("OnChromeCastConnected", 1f, 0.5f);

			// Matches _gameData.hostPlayerId, so the mock player starts as host.
			const string hostNormalId = ":4";

			// Timeline: connected at 1 to 1.5 s, client initialized at 1.5 to 2 s, game data at
			// 2.1 to 2.5 s.
			this.DelayedCallback("OnGameClientInitialized", hostNormalId, 1.5f, 0.5f);
			this.DelayedCallback("OnGameDataChanged", _gameData.ToJSON(), 2.1f, 0.4f);
		}

		public override void Disconnect() {
			Debug.LogFormat("<MOCK> Disconnecting");
			// Drops any pending connect sequence before the disconnect callback is scheduled for
			// 0.5 to 0.7 s.
			_callbackObject.StopAllCoroutines();

			this.DelayedCallback("OnChromeCastDisconnected", 0.5f, 0.2f);
		}

		public override void SendGameRequest(string json) {
			Debug.LogFormat("<MOCK> SendGameRequest {0}", json);
			
			// Only type is read here; the matching handler decodes the JSON again with its typed
			// payload. Types missing from _messageMap are ignored.
			Message message = Json.decode<Message>(json);

			if (_messageMap.ContainsKey(message.type)) {
				_messageMap[message.type](json);
			}
		}

		public override void SendPlayerAvailableRequest(string playerDataJson) {
			Debug.LogFormat("<MOCK SendPlayerAvailableRequest playerData: {0}", playerDataJson);

			// Echoes the request back as a player change after 0.3 to 1.3 s, while the client's
			// current player state is set at once. The other Send*Request methods follow the same
			// pattern with their own state.
			DelayedCallback("OnPlayerChanged", playerDataJson, 0.3f);
			_chromeCastClient.CurrentPlayerInfo.playerState = PlayerState.Available;
		}

		public override void SendPlayerReadyRequest(string playerDataJson) {
			Debug.LogFormat("<MOCK SendPlayerReadyRequest playerData: {0}", playerDataJson);

			DelayedCallback("OnPlayerChanged", playerDataJson, 0.3f);
			_chromeCastClient.CurrentPlayerInfo.playerState = PlayerState.Ready;
		}

		public override void SendPlayerPlayingRequest(string playerDataJson) {
			Debug.LogFormat("<MOCK SendPlayerPlayingRequest playerData: {0}", playerDataJson);

			DelayedCallback("OnPlayerChanged", playerDataJson, 0.3f);
			_chromeCastClient.CurrentPlayerInfo.playerState = PlayerState.Playing;
		}

		public override void SendPlayerIdleRequest(string playerDataJson) {
			Debug.LogFormat("<MOCK SendPlayerIdleRequest playerData: {0}", playerDataJson);

			DelayedCallback("OnPlayerChanged", playerDataJson, 0.3f);
			_chromeCastClient.CurrentPlayerInfo.playerState = PlayerState.Idle;
		}

		public override void SendPlayerQuitRequest(string playerDataJson) {
			Debug.LogFormat("<MOCK SendPlayerQuitRequest playerData: {0}", playerDataJson);

			DelayedCallback("OnPlayerChanged", playerDataJson, 0.3f);
			_chromeCastClient.CurrentPlayerInfo.playerState = PlayerState.Quit;
		}

		private void CreateMockData() {
			// Random.Range with ints excludes its upper bound, so head, shoulder and headGear are
			// each 1 to 3.
			User u1 = new User("MockJay", ":1") {
				head = UnityEngine.Random.Range(1, 4),
				shoulder = UnityEngine.Random.Range(1, 4),
				headGear = UnityEngine.Random.Range(1, 4),
			};

			User u2 = new User("MockBird", ":3") {
				head = UnityEngine.Random.Range(1, 4),
				shoulder = UnityEngine.Random.Range(1, 4),
				headGear = UnityEngine.Random.Range(1, 4),
			};

			User u3 = new User("Mocklemore", ":5") {
				head = UnityEngine.Random.Range(1, 4),
				shoulder = UnityEngine.Random.Range(1, 4),
				headGear = UnityEngine.Random.Range(1, 4),
			};

			_gameData.users.Add(u1);
			_gameData.users.Add(u2);
			_gameData.users.Add(u3);
			// This host id belongs to none of the three users; it is the id ShowChromeCastDialog
			// reports for the local player.
			_gameData.hostPlayerId = ":4";
			_gameData.gameInfo.theme = UnityEngine.Random.Range(1, 8);
			_gameData.gameInfo.maxRounds = UnityEngine.Random.Range(4, 8);
			_gameData.gameInfo.playersReady = 0;
		}

		private void CreateMockMessages() {
		}

		private void CreateMockHandlers() {
			// Keys are message types sent through SendGameRequest; each handler decodes Message<T>
			// for its type and passes on value.
			_messageMap = new Dictionary<string, Action<string>> {
				{"update_game_info", (json) => HandleGameInfo(Json.decode<Message<GameInfo>>(json).value) },
				{"move", (json) => HandleMove(Json.decode<Message<UserMove>>(json).value) },
			};
		}

		private void HandleMove(UserMove move) {
			_gameData.userMoves.Add(new List<UserMove> { move });
			// Each move is appended as its own one-element list, and the whole game data is resent
			// 0.4 to 1.4 s later.
			DelayedCallback("OnGameDataChanged", _gameData.ToJSON(), 0.4f);
		}

		private void HandleGameInfo(GameInfo info) {
			_gameData.gameInfo = info;
			DelayedCallback("OnGameDataChanged", _gameData.ToJSON(), 0.4f);
		}

		#endregion

		#region Delayed actions
		/// <summary>
		/// For the callbacks that carry no value.
		/// </summary>
		private void DelayedCallback(string message, float minDelay, float maxDuration) {
			DelayedCallback(message, null, minDelay, maxDuration);
		}

		/// <summary>
		/// Calls GameManagerCallbacks.OnGameMessageReceived (the equivalent
		/// of receiving a message from an actual ChromeCast device)
		/// </summary>
		private void DelayedMessage(object value, float minDelay = 0f, float maxDuration = 0.3f) {
			// Routes a game message through OnGameMessageReceived, the same path a device message
			// takes; by default it lands 0 to 0.3 s later.
			_callbackObject.StartCoroutine(DelayedActionRoutine("OnGameMessageReceived", value, minDelay, maxDuration));
		}

		private void DelayedCallback(string message, object value, float minDelay = 0, float maxDuration = 1f) {
			_callbackObject.StartCoroutine(DelayedActionRoutine(message, value, minDelay, maxDuration));
		}

		private IEnumerator DelayedActionRoutine(string message, object value, float minDelay, float maxDuration) {
			// maxDuration is the width of the random window, not an end time: minDelay 2 and
			// maxDuration 0.5 wait between 2 and 2.5 s, and maxDuration 0 waits exactly minDelay.
			yield return new WaitForSeconds(UnityEngine.Random.Range(minDelay, minDelay + maxDuration));
			// SendMessage calls the method of this name on the callbacks object, so message must
			// match one of its On* handlers.
			_callbackObject.SendMessage(message, value);
		}
		#endregion

		#region MOCK CC
		/// <summary>
		/// Shows a Mock Chromecast Controller in the Unity Editor
		/// which can be used to send meesage to your game
		/// by pressing some of the "fake" CC buttons.
		/// </summary>
		public void OnGUI() {
			// Scales the GUI by dpi/96, e.g. 192 dpi gives 2x; when Screen.dpi reports 0, 96 is
			// assumed and the scale is 1.
			float dpi = Screen.dpi > 0 ? Screen.dpi : 96;
			float scale = dpi / 96;
			GUI.matrix = Matrix4x4.Scale(new Vector3(scale, scale, scale));

			// Buttons are drawn only while Space is held; the scale is set before this check.
			if (!Input.GetKey(KeyCode.Space)) {
				return;
			}

			if (GUILayout.Button("animation_intro_completed")) {
				DelayedMessage(new Message("animation_intro_completed").ToJSON(), 0f, 0.5f);
			}

			if (GUILayout.Button("animation_actions_started")) {
				DelayedMessage(new Message("animation_actions_started").ToJSON(), 0f, 0.5f);
			}

			if (GUILayout.Button("animation_actions_completed")) {
				DelayedMessage(new Message("animation_actions_completed").ToJSON(), 0f, 0.5f);
			}

			if (GUILayout.Button("round_start")) {
				// The round number comes from the client's current game data, not from this
				// binding's _gameData.
				DelayedMessage(new Message<int>("round_start", _chromeCastClient.CurrentGameData.gameInfo.round).ToJSON(), 0f, 0.5f);
			}

			if (GUILayout.Button("round_ready")) {
				DelayedMessage(new Message<int>("round_ready", _chromeCastClient.CurrentGameData.gameInfo.round).ToJSON(), 2, 0.5f);
			}

			if (GUILayout.Button("round_completed")) {
				DelayedMessage(new Message("round_completed").ToJSON(), 0f, 0.5f);
			}

			if (GUILayout.Button("new_host_player")) {
				// toggles the host between the current player and a fake id
				string hostPlayerId = _chromeCastClient.IsHost() ? ":NOPE" : _chromeCastClient.CurrentUser.playerId;

				// The message lands at 0.2 to 0.5 s; _gameData is updated too, so the game data
				// sent at 0.2 to 1.2 s agrees with it.
				DelayedMessage(new Message<string>("new_host_player", hostPlayerId).ToJSON(), 0.2f, 0.3f);
				_gameData.hostPlayerId = hostPlayerId;
				DelayedCallback("OnGameDataChanged", _gameData.ToJSON(), 0.2f, 1f);
			}

			if (GUILayout.Button("game_completed")) {
				DelayedMessage(new Message("game_completed").ToJSON(), 0f, 0.5f);
				// The lobby state is sent as its integer in a string, the form OnLobbyStateChanged
				// parses with Convert.ToInt32, 2 to 3 s after the message.
				DelayedCallback("OnLobbyStateChanged", ((int)LobbyState.GAME_OVER).ToString(), 2f, 1f);
			}

			if (GUILayout.Button("game_restarted")) {
				DelayedMessage(new Message("game_restarted").ToJSON(), 0f, 0.5f);
			}

			if (GUILayout.Button("game_ended")) {
				DelayedMessage(new Message("game_ended").ToJSON(), 0f, 0.5f);
			}

			GUILayout.Space(10);

			// LOBBY

			if (GUILayout.Button("player_accepted")) {
				// A zero window gives exact times: countdown 3, 2, 1 at 0, 1 and 2 s, then
				// player_accepted at 3 to 3.5 s.
				DelayedMessage(new Message<int>("start_game_countdown", 3).ToJSON(), 0f, 0f);
				DelayedMessage(new Message<int>("start_game_countdown", 2).ToJSON(), 1f, 0f);
				DelayedMessage(new Message<int>("start_game_countdown", 1).ToJSON(), 2f, 0f);
				DelayedMessage(new Message("player_accepted").ToJSON(), 3f, 0.5f);
			}

			if (GUILayout.Button("cancel_countdown")) {
				DelayedMessage(new Message("start_game_canceled").ToJSON(), 0f, 0f);
			}

			if (GUILayout.Button("player_rejected")) {
				DelayedMessage(new Message<string>("player_rejected", "Game already started").ToJSON(), 0f, 0.5f);
			}

			if (GUILayout.Button("player_game_results")) {
				// place is 1 to 3 and life 10 to 79, as the int Range excludes its upper bound.
				DelayedMessage(new Message<UserResult>("player_game_results", new UserResult {
					place = UnityEngine.Random.Range(1, 4),
					life = UnityEngine.Random.Range(10, 80)
				}).ToJSON(), 0, 0.5f);
			}

			GUILayout.Space(10);
			if (GUILayout.Button("routes_detected")) {
				DelayedCallback("OnChromeCastRoutesDetected", 1f, 0.5f);
			}

			if (GUILayout.Button("no_routes_detected")) {
				DelayedCallback("OnChromeCastNoRoutesDetected", 1f, 0.5f);
			}

			if (GUILayout.Button("app_info")) {
				_appInfo.musicVolume = UnityEngine.Random.Range(20, 100);
				_appInfo.fxVolume = UnityEngine.Random.Range(20, 100);
				DelayedMessage(new Message<AppInfo>("app_info_updated", _appInfo).ToJSON(), 0, 0.3f);
			}

			GUILayout.Space(10);
			if (GUILayout.Button("garbage")) {
				DelayedMessage(new Message("fdghkhi354387t5%$^#^%$#@^@%4657").ToJSON(), 0f, 0.5f);
			}

			if (GUILayout.Button("error")) {
				// Goes through OnSendRequestError, which decodes this ErrorInfo JSON and raises
				// SendRequestError.
				DelayedCallback("OnSendRequestError", new ErrorInfo {
					method = "Foo",
					statusCode = 42,
					statusMessage = "So long and thanks for all the fish",
				}.ToJSON(), 0f, 0.1f);
			}

			if (GUILayout.Button("gameData")) {
				foreach (User user in _gameData.users) {
					// Appends one random character from 'A' up to 'y' to each name, including the
					// punctuation between 'Z' and 'a'; names grow by one character per press.
					user.name = user.name + ((char)UnityEngine.Random.Range('A', 'z'));
				}
				DelayedCallback("OnGameDataChanged", _gameData.ToJSON(), 0f, 0.4f);
			}
		}
		#endregion
	}
}
