/*
 * Relays round and animation notifications from ChromeCastClient to UnityEvents set in the
 * inspector, so scene objects can react without referencing the client. Handlers are added in
 * OnEnable and removed in OnDisable, so events are forwarded only while the component is active.
 */
using CannonBlasters.Network;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Class that encapsulates information received from chromecast.
/// </summary>
public class GameActionEvents : MonoBehaviour {

    [SerializeField] ChromeCastClient _chromeCastClient;

    /// <summary>
    /// RoundStart and RoundReady pass the round number through RoundEvent; the other events take no
    /// arguments.
    /// </summary>
    [SerializeField][Header("Rounds")]
    RoundEvent OnRoundStart;
    [SerializeField] RoundEvent OnRoundReady;

    [SerializeField] UnityEvent OnRoundCompleted;
    [SerializeField] UnityEvent OnGameCompleted;

    [SerializeField][Header("Animations")]
    UnityEvent OnIntroStarted;
    [SerializeField] UnityEvent OnIntroCompleted;

    [SerializeField] UnityEvent OnActionStarted;
    [SerializeField] UnityEvent OnActionCompleted;

    /// <summary>
    /// Unity needs a concrete serializable subclass of UnityEvent&lt;int&gt; to show and save it in
    /// the inspector.
    /// </summary>
    [System.Serializable]
    public class RoundEvent : UnityEvent<int>
    {
        public RoundEvent()
        {

        }
    }

    private void OnEnable()
    {
        // Each use of the method group OnIntroStarted.Invoke creates a new delegate. Delegates
        // with the same target and method compare equal, so the removals in OnDisable still match
        // these additions.
        _chromeCastClient.AnimationIntroStarted += OnIntroStarted.Invoke;
        _chromeCastClient.AnimationIntroCompleted += OnIntroCompleted.Invoke;
        
        _chromeCastClient.AnimationActionsStarted += OnActionStarted.Invoke;
        _chromeCastClient.AnimationActionCompleted += OnActionCompleted.Invoke;

        _chromeCastClient.RoundReady += OnRoundReady.Invoke;
        _chromeCastClient.RoundStart += OnRoundStart.Invoke;
        _chromeCastClient.RoundCompleted += OnRoundCompleted.Invoke;
        _chromeCastClient.GameCompleted += OnGameCompleted.Invoke;
    }

    private void OnDisable()
    {
        _chromeCastClient.AnimationIntroStarted -= OnIntroStarted.Invoke;
        _chromeCastClient.AnimationIntroCompleted -= OnIntroCompleted.Invoke;

        _chromeCastClient.AnimationActionsStarted -= OnActionStarted.Invoke;
        _chromeCastClient.AnimationActionCompleted -= OnActionCompleted.Invoke;

        _chromeCastClient.RoundReady -= OnRoundReady.Invoke;
        _chromeCastClient.RoundStart -= OnRoundStart.Invoke;
        _chromeCastClient.RoundCompleted -= OnRoundCompleted.Invoke;
        _chromeCastClient.GameCompleted -= OnGameCompleted.Invoke;
    }

}
