/*
 * Drives the sender-side turn: a UserMove is built for each round, filled by the attack, defend or
 * power-up buttons and an optional target, then sent through the client. A move counts as charged
 * when the player's last recorded move is Charge, and that decides the action page, the move
 * variant and whether the bonus swipe UI appears after sending. When the next round is ready, any
 * pending charge bonus is collected and sent, and a fresh move replaces the old one. Game end,
 * restart and completion events switch between the gameplay and menu page groups.
 */
using System.Linq;
using CannonBlasters.Data;
using CannonBlasters.Network;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Serializable subclass so a UnityEvent that carries a MoveType can be set up in the inspector.
/// </summary>
[System.Serializable]
public class MoveSelectedEvent : UnityEvent<MoveType>
{}

/// <summary>
/// Used on the sender device.
/// </summary>
public class GameMoveController : MonoBehaviour {

    [SerializeField] ChromeCastClient _chromeCastClient;

    [SerializeField][Header("Slots")] Transform _backgroundSlots;
    [SerializeField] Transform _attackSlot;
    [SerializeField] Transform _defendSlot;
    [SerializeField] Transform _chargeSlot;

    [SerializeField] [Space(10.0f)]
    Transform _moveStatusTransform;
    [SerializeField] Text _moveStatusTargetText;
    //This has to change when adding more then 2 players!
    [SerializeField] string _targetText = "You're attacking {0}";

    [SerializeField] BonusSwipeController _bonusController;
    [SerializeField] GameObject _nonBonusUI;

    [SerializeField] [Space(10.0f)]
    PageGroup _gameplayPageGroup;
    [SerializeField] PageGroup _menuPageGroup;

    [SerializeField] Page _regularActionPage;
    [SerializeField] Page _chargedActionPage;
    [SerializeField] Page _selectTargetPage;
    [SerializeField] Page _waitPage;
    [SerializeField] Page _resultsPage;
    [SerializeField] Page _gameOverPage;

    [SerializeField] UnityEvent _onGameOver;

    /// <summary>
    /// Filled in by the button callbacks during a round and replaced in NewMove; CurrentMoveDisplay
    /// reads it through CurrentMove.
    /// </summary>
    UserMove _currentMove;

    public UserMove CurrentMove { get { return _currentMove; } }

    public void OnValidate() {
        // Falls back to a PageGroup on the same object when none is assigned in the inspector.
        if (_gameplayPageGroup == null) {
            _gameplayPageGroup = GetComponent<PageGroup>();
        }
    }

    private void OnEnable()
    {
        // The move is created before the handlers are subscribed, so it already exists when any of
        // them runs.
        NewMove();
        _chromeCastClient.RoundReady += HandleRoundReady;
        _chromeCastClient.GameCompleted += HandleGameCompleted;
        _chromeCastClient.GameRestarted += HandleGameRestarted;
        _chromeCastClient.GameEnded += HandleGameEnded;
        // Each completed round brings the player back to choosing an action.
        _chromeCastClient.RoundCompleted += ShowActionPage;
    }

    private void OnDisable()
    {
        _chromeCastClient.RoundReady -= HandleRoundReady;
        _chromeCastClient.RoundCompleted -= ShowActionPage;

        _chromeCastClient.GameEnded -= HandleGameEnded;
        _chromeCastClient.GameRestarted -= HandleGameRestarted;
        _chromeCastClient.GameCompleted -= HandleGameCompleted;
    }

    /// <summary>
    /// Create new move, used when re-using this object between round.
    /// </summary>
    public void NewMove() {

        //Move object used for animations.
        _currentMove = new UserMove() {
            playerId = _chromeCastClient.CurrentUser.playerId,
            round = _chromeCastClient.CurrentGameInfo.round
        };

        // targetId and bonus start empty, and move keeps the enum's default until a button
        // callback sets it.
        Debug.LogFormat("New move created {0}", _currentMove);

    }

    /// <summary>
    /// Sets the target player.
    /// Called from the target button component.
    /// </summary>
    public void SetTarget(string targetPlayerID) {
        _currentMove.targetId = targetPlayerID;
    }


    public void SetMoveType(MoveType moveType)
    {
        _currentMove.move = moveType;
    }


    /// <summary>
    /// Button callback for 'fire'.
    /// </summary>
    public void SetAttackMove() {
        // Gives a charged attack only when the player's last recorded move was Charge.
        _currentMove.move = (IsMoveCharged()) ? MoveType.ChargedFire : MoveType.Fire;

        //When we're only playing with 2 players, we auto select target before wait-for-move.
        //Make sure target is set in advance.
        if(_chromeCastClient.CurrentGameData.users.Count == 2)
        {
            // Single expects exactly one user whose id differs from the local one and throws if
            // there are none or several. The target is set here so the wait page can follow
            // without a target selection step.
            var otherUser = _chromeCastClient.CurrentGameData.users.Single(u => u.playerId != _chromeCastClient.CurrentUser.playerId);
            SetTarget(otherUser.playerId);
            _gameplayPageGroup.ShowPage(_waitPage);
        }
        else
        {
            // With more players the target page comes next, and its buttons call SetTarget.
            _gameplayPageGroup.ShowPage(_selectTargetPage);
        }
    }

    /// <summary>
    /// Button callback for 'defend'.
    /// </summary>
    public void SetDefendMove() {
        _currentMove.move = (IsMoveCharged()) ? MoveType.ChargedDefend : MoveType.Defend;
        _gameplayPageGroup.ShowPage(_waitPage);
    }

    /// <summary>
    /// Button callback for 'power-up'
    /// </summary>
    public void SetPowerUp() {
        // Two presses in successive rounds give Charge and then Raise, because the second press
        // sees Charge as the last move.
        _currentMove.move = (IsMoveCharged()) ? MoveType.Raise : MoveType.Charge;
        _gameplayPageGroup.ShowPage(_waitPage);
    }

    public void SendMove() {
        Debug.LogFormat ("Sending move {0}", _currentMove);

        // Refreshed at send time so the move carries the round that is current when it is sent,
        // not the round when NewMove ran.
        _currentMove.round = _chromeCastClient.CurrentGameInfo.round;


        _chromeCastClient.Move(_currentMove);

        var isChargedMove = IsMoveCharged();

        SetCurrentMoveIcon();
        // A charged move shows the bonus swipe in place of the slot background and the regular UI.
        SetBonusInterfaceVisible(isChargedMove);
    }

    /// <summary>
    /// Callback for view-model binding PageGroup.
    /// </summary>
    public void ShowActionPage() {

        var user = _chromeCastClient.CurrentUser;
        var playerMoves = _chromeCastClient.CurrentGameData.GetMovesForPlayer(user.playerId);
        // Counts this player's moves across all recorded rounds; zero means the first round, which
        // has no earlier Charge.
        var roundsPlayed = playerMoves.Count;

        _chromeCastClient.CallAttention();

        Debug.LogFormat("Action page moves:");
        foreach(var move in playerMoves) {
            Debug.LogFormat("\t{0}", move);
        }

        // This only logs; the action page is still shown.
        if(roundsPlayed >= _chromeCastClient.CurrentGameInfo.maxRounds) {
            Debug.LogWarningFormat("{0} ROUNDS PLAYED, GAME SHOULD'VE ENDED!", roundsPlayed);
        }

        var showRegularActionPage = roundsPlayed < 1; //First round has no data for charging,
        if(showRegularActionPage)
        {
            _gameplayPageGroup.ShowPage(_regularActionPage);
        }
        else
        {
            // Moves [Fire, Charge] give the charged page, while [Charge, Fire] give the regular
            // one.
            var showChargedActionPage = IsMoveCharged();
            _gameplayPageGroup.ShowPage(showChargedActionPage ? _chargedActionPage : _regularActionPage);
        }
    }

    public void SetBackgroundSlotsVisible(bool visible) {
        _backgroundSlots.gameObject.SetActive(visible);
    }

    bool IsMoveCharged() {
        var userId = _chromeCastClient.CurrentUser.playerId;
        var lastMove = _chromeCastClient.CurrentGameData.GetUserLastMove(userId);

        // Only the last round's list is searched. A null result, from no rounds or no entry for
        // this player, counts as not charged.
        return lastMove != null && lastMove.move == MoveType.Charge;
    }

    /// <summary>
    /// Updates the visual feedback.
    /// (sets the position of the icon and updates it's status)
    /// </summary>
    void SetCurrentMoveIcon() {
        // Raise and Charge share the charge slot, both defend moves share the defend slot and both
        // fire moves share the attack slot; any other move leaves the icon where it was.
        var slot = GetSlotForMove(_currentMove.move);
        if(slot != null)
            _moveStatusTransform.position = slot.position;

        // Cleared first so that defends, power-ups and attacks on an unknown id show no target
        // text.
        _moveStatusTargetText.text = string.Empty;
        if(_currentMove.move.IsAttack()) {
            var targetUser = _chromeCastClient.CurrentGameData.GetUserById(_currentMove.targetId);
            if(targetUser != null) {
                _moveStatusTargetText.text = string.Format(_targetText, targetUser.name);
            }
        }

    }

    void SetBonusInterfaceVisible(bool visible) {
        // The bonus UI and the regular slot UI exclude each other: showing one hides the other.
        SetBackgroundSlotsVisible(!visible);
        _nonBonusUI.SetActive(!visible);

        _bonusController.SetActive(visible);
        if(visible)
            _chromeCastClient.CallAttention();
    }

    /// <summary>
    /// Returns to the main menu.
    /// </summary>
    void HandleGameEnded() {
        _gameplayPageGroup.Close();
        _menuPageGroup.RestartFromStartPage();
    }

    void HandleGameRestarted() {
        _gameplayPageGroup.RestartFromStartPage();
    }

    void HandleGameCompleted() {
        // Marks the player available again before leaving gameplay for the game-over page.
        _chromeCastClient.SetPlayerState(ChromeCastGameManagerClient.PlayerState.Available);
        _gameplayPageGroup.Close();
        _menuPageGroup.ShowPage(_gameOverPage);
    }

    /// <summary>
    /// This received when the next round is ready to start.
    /// </summary>
    void HandleRoundReady(int round) 
    {
        // When this player's last recorded move is Charge, the swipe bonus is finished, attached
        // to the current move and sent before NewMove replaces that move.
        var previousUserMove = _chromeCastClient.CurrentGameData.GetUserLastMove(_chromeCastClient.CurrentUser.playerId);
        var isCharging = previousUserMove != null && previousUserMove.move == MoveType.Charge;
        if (isCharging) {

            _currentMove.bonus = _bonusController.FinishAndGetBonus();
            _chromeCastClient.Bonus(_currentMove);

            Debug.LogFormat("Bonus move with {0} bonus", _currentMove.bonus);

        }
        NewMove();
    }

    Transform GetSlotForMove(MoveType move) {
        switch(move) {
            case(MoveType.Raise):
            case(MoveType.Charge):
                return _chargeSlot;
            case(MoveType.Defend):
            case(MoveType.ChargedDefend):
                return _defendSlot;
            case(MoveType.Fire):
            case(MoveType.ChargedFire):
                return _attackSlot;
            default:
                Debug.LogWarningFormat("No slot found for {0}", move);
                return null;
        }
    }

}
