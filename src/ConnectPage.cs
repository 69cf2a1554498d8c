/*
 * Routes the player on from the connect page once game data names a host. On enabling, it checks
 * whether the client is already connected with game data that lists the current user and, if so,
 * handles that data at once; it then subscribes to later game-data changes. The page fires the
 * host event if the current user is the host, and the plain connected event otherwise.
 * Subscriptions are removed on disable.
 */
using System.Linq;
using CannonBlasters.Data;
using CannonBlasters.Network;
using UnityEngine;
using UnityEngine.Events;

public class ConnectPage : MonoBehaviour
{   
    [SerializeField]
    private ChromeCastClient _chromeCastClient;
    [SerializeField]
    private UnityEvent OnConnected;
    [SerializeField]
    private UnityEvent OnConnectedAsHost;

    private void OnEnable()
    {
        GameData gameData = _chromeCastClient.CurrentGameData;
        
        // This check covers data that arrived before the page was enabled, since the handler is
        // subscribed only afterwards and so sees only later changes.
        if (_chromeCastClient.IsConnected() && gameData != null && gameData.users.Any(user => user.playerId == _chromeCastClient.CurrentUser.playerId))
        {
            HandleGameDataChanged(gameData);
        }

        _chromeCastClient.GameDataChanged += HandleGameDataChanged;
        _chromeCastClient.GameClientInitialized += HandleGameClientInitialized;
    }

    private void OnDisable()
    {
        _chromeCastClient.GameDataChanged -= HandleGameDataChanged;
        _chromeCastClient.GameClientInitialized -= HandleGameClientInitialized;
    }

    private void HandleGameClientInitialized(string playerId)
    {
    }

    /// <summary>
    /// Runs for every change event, so one of the two events fires for each update that names a
    /// host.
    /// </summary>
    private void HandleGameDataChanged(GameData newGameData)
    {
        // Waits for game data that names the host.
        if (string.IsNullOrEmpty(newGameData.hostPlayerId))
            return;

        if (newGameData.IsHost(_chromeCastClient.CurrentUser))
            OnConnectedAsHost.Invoke();
        else
            OnConnected.Invoke();
    }

}
