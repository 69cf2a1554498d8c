using CannonBlasters.Network;
using ChromeCastGameManagerClient;
using UnityEngine;
using UnityEngine.Events;

public class LobbyPage : Page
{
    [SerializeField]
    private ChromeCastClient _chromeCastClient;
    [SerializeField]
    private UnityEvent _onPlayerAccepted;

    /// <summary>
    /// Listens for its whole life, so an acceptance still starts the game while the lobby shows
    /// another of its pages.
    /// </summary>
    private void Awake()
    {
        _chromeCastClient.PlayerAccepted += _onPlayerAccepted.Invoke;
    }

    private void OnDestroy()
    {
        _chromeCastClient.PlayerAccepted -= _onPlayerAccepted.Invoke;
    }

    public void SetPlayerAvailable()
    {
        _chromeCastClient.SetPlayerState(PlayerState.Available);
    }
}
