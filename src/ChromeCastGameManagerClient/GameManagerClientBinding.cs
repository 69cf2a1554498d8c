/*
 * Base for the platform bindings: it holds the Cast app id and, in its constructor, creates a
 * GameObject named "[GameManagerClient]" carrying the GameManagerCallbacks component.
 */
using UnityEngine;

namespace ChromeCastGameManagerClient {
	/// <summary>
	/// Abstract base class for the GameManager binding.
	/// </summary>
	public abstract class GameManagerClientBinding {
		protected const string AppID = "YOUR_CAST_APP_ID";

		public abstract void ShowChromeCastDialog();
		public abstract void Disconnect();

		public abstract void SendGameRequest(string json);

		public abstract void SendPlayerAvailableRequest(string playerDataJson);
		public abstract void SendPlayerReadyRequest(string playerDataJson);
		public abstract void SendPlayerPlayingRequest(string playerDataJson);
		public abstract void SendPlayerIdleRequest(string playerDataJson);
		public abstract void SendPlayerQuitRequest(string playerDataJson);

		protected GameManagerCallbacks _callbackObject;


		public GameManagerClientBinding() {
			Debug.LogFormat("App id set to: {0}", AppID);
			
			// This runs before any subclass constructor body, so subclasses can already pass
			// _callbackObject.name to their native or page side.
			this.CreateCallbackObject();
		}

		public GameManagerCallbacks CallbackObject {
			get { return _callbackObject; }
		}

		public bool HasCallbackObject() {
			return _callbackObject != null;
		}

		private void CreateCallbackObject() {
			// Keeps a second callbacks object from being created.
			if (_callbackObject == null) {
				GameObject callbackObject = new GameObject("[GameManagerClient]");
				_callbackObject = callbackObject.AddComponent<GameManagerCallbacks>();
			}
		}
	}
}
