namespace ChromeCastGameManagerClient {
	/// <summary>
	/// Sent as the text of its number; no state is read by name.
	/// </summary>
	public enum GameplayState {
	}
}
