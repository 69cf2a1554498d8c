using System;
using UnityEngine;

using CannonBlasters.Network;
using CannonBlasters.Data;
using Prime31;

namespace ChromeCastGameManagerClient {
	/// <summary>
	/// The Android binding
	/// </summary>
	public class GameManagerClientAndroidBinding : GameManagerClientBinding {

		const string _bridgeClass = "com.fenvevia.chromecastunitylib.GameSDKChromeCastBridge";
		AndroidJavaObject _androidObject;


		public GameManagerClientAndroidBinding() : base() 
		{
			// On other platforms the object stays null, so every later call on this binding would
			// fail.
			if (Application.platform != RuntimePlatform.Android) 
			{
				return;
			}

			// JNI calls need the calling thread attached to the Java VM before the bridge object
			// is created.
			AndroidJNI.AttachCurrentThread();
			_androidObject = new AndroidJavaObject(_bridgeClass);
			
			Debug.LogFormat("Android Unity Bridge instance created: {0}", _androidObject);
			Debug.LogFormat("Build date of plugin: {0}", _androidObject.Call<String>("getBuildDate"));
			
			// The Java side reports back with UnitySendMessage to this GameObject name, so it must
			// be set before init.
			_androidObject.Call("setGameObject", _callbackObject.name);
			this.Init();
		}

		/// <summary>
		/// Init a new connection
		/// </summary>
		private void Init()
		{
			// First make sure we don't have any init errors hanging around
			_callbackObject.ResetInitError();

			// We are going to be subscribing to a callback no matter if it already happened or not, so we want to 
			// make sure we don't subscribe twice
			_callbackObject.ResumeAfterInitError -= HandleResumeAfterInitError;

			_androidObject.Call("init", AppID);

			// Init is going to resume after an init error, so we add to the callback if the OS sets us in pause mode
			_callbackObject.ResumeAfterInitError += HandleResumeAfterInitError;
		}

		public override void ShowChromeCastDialog() 
		{
			_androidObject.Call("showChromeCastDialog");
		}

		public override void Disconnect() {
			_androidObject.Call("disconnect");
		}

		//All of these methods are calling android methods with a string as message
		public override void SendGameRequest(string json) {
			_androidObject.Call("sendGameRequest", json);
		}

		public override void SendPlayerAvailableRequest(string playerDataJson) {
			_androidObject.Call("sendPlayerAvailableRequest", playerDataJson);
		}

		public override void SendPlayerReadyRequest(string playerDataJson) {
			_androidObject.Call("sendPlayerReadyRequest", playerDataJson);
		}

		public override void SendPlayerPlayingRequest(string playerDataJson) {
			_androidObject.Call("sendPlayerPlayingRequest", playerDataJson);
		}

		public override void SendPlayerIdleRequest(string playerDataJson) {
			_androidObject.Call("sendPlayerIdleRequest", playerDataJson);
		}

		public override void SendPlayerQuitRequest(string playerDataJson) {
			_androidObject.Call("sendPlayerQuitRequest", playerDataJson);
		}

		void HandleResumeAfterInitError()
		{
			// Retry the init
			Init();
		}
	}
}
