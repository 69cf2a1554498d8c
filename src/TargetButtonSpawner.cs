/*
 * Builds one button per opponent from the client's game data, and each button sets that player as
 * the move target and invokes _onTargetSelected. The buttons are rebuilt from scratch whenever the
 * game data changes and destroyed when the component is disabled.
 */
using System.Collections.Generic;
using CannonBlasters.Data;
using CannonBlasters.Network;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TargetButtonSpawner : MonoBehaviour {

    [SerializeField] ChromeCastClient _chromeCastClient;
    [SerializeField] GameMoveController _gameMoveController;

    [SerializeField] Transform _buttonParent;
    [SerializeField] TargetButton _buttonPrefab;

    [SerializeField] UnityEvent _onTargetSelected;

    List<TargetButton> _targetButtons = new List<TargetButton>();

    private void Awake()
    {
        _targetButtons = new List<TargetButton>();
    }

    private void OnEnable()
    {
        // Builds right away from the current data, then rebuilds on every change.
        HandleGameDataChanged(_chromeCastClient.CurrentGameData);
        _chromeCastClient.GameDataChanged += HandleGameDataChanged;
    }

    private void OnDisable()
    {
        _chromeCastClient.GameDataChanged -= HandleGameDataChanged;
        ClearTargetButtons();
    }

    void HandleGameDataChanged(GameData gameData)
    {
        ClearTargetButtons();
        CreateTargetButtons(gameData);
    }

    void CreateTargetButtons(GameData gameData) {
        // ClearTargetButtons only destroys the objects, so the list is emptied here before it is
        // refilled.
        _targetButtons.Clear();

        if(gameData == null)
        {
            Debug.LogWarning("GameData is null!");
            return;
        }

        foreach(var user in gameData.users)
        {
            if(user.playerId == _chromeCastClient.CurrentUser.playerId) {
                //Ignore current user for target
                continue;
            }
            
            // The prefab reference is a TargetButton, so Instantiate returns that component on the
            // clone.
            var spawnedObject = GameObject.Instantiate(_buttonPrefab);
            // worldPositionStays set to false keeps the prefab's local layout under the parent,
            // which UI elements rely on.
            spawnedObject.transform.SetParent(_buttonParent, false);

            spawnedObject.SetName(user.name);
            spawnedObject.SetPortrait(user);

            //We lose the reference by the time this triggers
            var targetUser = user;
            spawnedObject.GetComponent<Button>().onClick.AddListener(() => {
                Debug.LogFormat("Setting target {0} with id {1}", targetUser.name, targetUser.playerId);
                _gameMoveController.SetTarget(targetUser.playerId);
                _onTargetSelected.Invoke();
            });
            _targetButtons.Add(spawnedObject);

        }
    }

    void ClearTargetButtons() {

        foreach(var targetButton in _targetButtons) {
            // Unity's overloaded null check also skips buttons whose objects were already
            // destroyed elsewhere.
            if(targetButton != null && targetButton.gameObject != null)
                Destroy(targetButton.gameObject);
        }
    }
}
