using CannonBlasters.Data;

namespace ChromeCastGameManagerClient {
	/// <summary>
	/// Container for player data
	/// </summary>
	public class PlayerInfo<T> : IJSONable<PlayerInfo<T>>
	{
		public string playerId;
		public PlayerState playerState;
		public T playerData;
	}
}
