/*
 * Shows the current user's finishing place with an ordinal suffix, along with their name and
 * description, when the page is enabled. It hides the new-game button and shows it once the client
 * reports the lobby as Open, listening only while enabled.
 */
using CannonBlasters.Network;
using CannonBlasters.Utils;
using UnityEngine;
using UnityEngine.UI;

public class GameOverPage : MonoBehaviour
{
    [SerializeField]
    private ChromeCastClient _chromeCastClient;

    [SerializeField]
    private Text _placeText;
    
    [SerializeField]
    private Text _ordinalText;
    
    [SerializeField]
    private Text _nameText;

    [SerializeField]
    private Text _descriptionText;

    [SerializeField] 
    private GameObject _newGameButton;

    private string[] ordinals = new [] {"st", "nd", "rd", "th", "th"};
    
    private void OnEnable()
    {
        int place = _chromeCastClient.CurrentUserResult.place;
        _placeText.text = place + string.Empty;

        // The suffix table is indexed by place minus 1, so place 2 gives "nd"; its five entries
        // cover places 1 to 5, and a place of 0 or lower leaves the ordinal text unchanged.
        if (place > 0)
        {
            _ordinalText.text = ordinals[place -1];
        }
        
        _nameText.text = _chromeCastClient.CurrentUser.name;
        _descriptionText.text = _chromeCastClient.CurrentUser.description;

        // The button is hidden on each enable, so it appears only after an Open notice arrives
        // while this page is showing.
        _newGameButton.SetActive(false);
        _chromeCastClient.LobbyStateChanged += HandleLobbyStateChanged;
    }

    private void OnDisable()
    {
        _chromeCastClient.LobbyStateChanged -= HandleLobbyStateChanged;
    }

    private void HandleLobbyStateChanged(ChromeCastGameManagerClient.LobbyState lobbyState)
    {
        if (lobbyState == ChromeCastGameManagerClient.LobbyState.Open)
        {
            _newGameButton.SetActive(true);
        }
    }
}
