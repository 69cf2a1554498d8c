/*
 * Routes the menu flow around the Chromecast connection. The start/join button opens the lobby
 * when connected, shows the routing page when there is no route, and otherwise opens the cast
 * dialog. When the game client initializes, the lobby is reopened and the player marked available,
 * and StartGame switches the app group over to gameplay. Escape quits the app only when the menu
 * history holds at most one page.
 */
using CannonBlasters.Network;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MenuController : MonoBehaviour {

    [SerializeField] ChromeCastClient _chromeCastClient;

    //Used for the routing page.
    [SerializeField] PageGroup _appPageGroup;
    [SerializeField] PageGroup _menuPageGroup;
    [SerializeField] PageGroup _gameplayPageGroup;
    [SerializeField] Page _connectingPage;
    [SerializeField] Page _routingPage;

    //Manage lobby pages and transitions;
    [SerializeField] PageGroup _lobbyPageGroup;
    [SerializeField] LobbyPage _lobbyPage;
    [SerializeField] Page _gameSettingsPage;

    [SerializeField] [Space(10.0f)]
    Button _playButton;
    [SerializeField] Text _playButtonLabel;

    bool _requestedToStart = false;

    public void OnValidate() {
        if (_menuPageGroup == null) {
            _menuPageGroup = GetComponent<PageGroup>();
        }
    }

    public void OnEnable()
    {
        _chromeCastClient.ChromeCastConnecting += HandleConnecting;
        _chromeCastClient.GameClientInitialized += HandleGameClientInitialized;
        _chromeCastClient.RoutesDetected += HandleRoutesDetected;
        _chromeCastClient.NoRoutesDetected += HandleNoRoutesDetected;
    }

    public void OnDisable()
    {
        _chromeCastClient.ChromeCastConnecting -= HandleConnecting;
        _chromeCastClient.GameClientInitialized -= HandleGameClientInitialized;
        _chromeCastClient.RoutesDetected -= HandleRoutesDetected;
        _chromeCastClient.NoRoutesDetected -= HandleNoRoutesDetected;
    }

    /// <summary>
    /// Button action for 'start game/' join game.
    /// </summary>
    public void StartOrJoinGame() {

        if(_chromeCastClient.IsConnected()) {
            ReopenLobby();
        }
        else if(!_chromeCastClient.HasRoute)
        {
            _menuPageGroup.ShowPage(_routingPage);
            return;
        }
        else
            _chromeCastClient.ShowChromeCastDialog(true);
    }

    public void StartGame() {
        _menuPageGroup.ClearHistory();
        _appPageGroup.ShowGroupFromStart(_gameplayPageGroup);
    }


    /// <summary>
    /// Ignores the player id and opens the lobby as soon as the client is ready.
    /// </summary>
    void HandleGameClientInitialized(string playerId)
    {
        ReopenLobby();
    }

    void HandleRoutesDetected() {

    }

    void HandleNoRoutesDetected() {

    }

    public void ReopenLobby() {
        _menuPageGroup.ClearHistory();
        // The lobby is shown inside the menu group first. The app group is then moved back to the
        // menu only if another group, such as gameplay, is current.
        _menuPageGroup.ShowGroupFromStart(_lobbyPageGroup);

        //This player is now available, and checking game availability.
        if(_appPageGroup.CurrentPage != _menuPageGroup)
                _appPageGroup.RestartFromPage(_menuPageGroup);

        _lobbyPage.SetPlayerAvailable();

    }

    /// <summary>
    /// Checked every frame on key release. Quitting is limited to the root of the menu history so
    /// that pressing Escape on deeper pages does not close the app.
    /// </summary>
    void Update() {

        //Hande back button in menu
        if(Input.GetKeyUp(KeyCode.Escape) && _menuPageGroup.HistorySize <= 1)
            Application.Quit();

    }

    void HandleConnecting()
    {
        _menuPageGroup.ShowPage(_connectingPage);
    }
}
