namespace ChromeCastGameManagerClient {
	/// <summary>
	/// Sent as the text of its number; Open is the cast game manager's.
	/// </summary>
	public enum LobbyState {
		Open = 1,
		GAME_OVER
	}
}
