namespace ChromeCastGameManagerClient {
	/// <summary>
	/// Numbers as the cast game manager sends them.
	/// </summary>
	public enum PlayerState {
		Quit = 2,
		Available = 3,
		Ready = 4,
		Idle = 5,
		Playing = 6
	}
}
