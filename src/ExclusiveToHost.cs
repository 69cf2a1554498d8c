/*
 * Turns a list of target objects on when the local user is the host and off otherwise. It checks
 * once on enable and again whenever the client reports a new host.
 */
using CannonBlasters.Network;
using UnityEngine;

/// <summary>
/// Objects with this state will enable for host, disable for non-host.
/// </summary>
public class ExclusiveToHost : MonoBehaviour {

    [SerializeField] ChromeCastClient _chromeCastClient;
    [SerializeField] GameObject[] _targetObjects;


    public void OnValidate()
    {
        foreach (var target in _targetObjects)
        {
            // Warns if this object is in its own list; HandleNewHostPlayer skips such an entry.
            if(object.ReferenceEquals(gameObject, target))
                Debug.LogWarningFormat("Object can't enable/disable self! {0}", gameObject);
        }
    }

    private void OnEnable()
    {
        _chromeCastClient.NewHostPlayer += HandleNewHostPlayer;
        // Applies the current host at once rather than waiting for the next event.
        HandleNewHostPlayer(_chromeCastClient.CurrentGameData.hostPlayerId);
    }

    private void OnDisable()
    {
        _chromeCastClient.NewHostPlayer -= HandleNewHostPlayer;
    }

    void HandleNewHostPlayer(string playerId)
    {
        var isHost = _chromeCastClient.CurrentUser.playerId == playerId;
        foreach (var target in _targetObjects)
        {
            if(!object.ReferenceEquals(gameObject, target))
                target.SetActive(isHost);
        }
    }
}
