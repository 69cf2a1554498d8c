/*
 * Drives a cast button's animator from a three-state connection value set by outside callers, and
 * opens the ChromeCastClient dialog when clicked. The Set methods change State and fire the
 * matching trigger. Show sets the Visible bool and replays the trigger for the current State, so a
 * hidden button reappears in the right pose. Hide only clears the bool and leaves State unchanged.
 */
using CannonBlasters.Network;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))] public class ChromeCastButton : MonoBehaviour {
    public enum ButtonState { Disconnected, Connecting, Connected }
        
    [SerializeField] private ChromeCastClient _chromeCastClient;
    private Button _button;
    private Animator _animator;
    public ButtonState State { get; private set; }

    /// <summary>
    /// Hashed once per instance so SetTrigger and SetBool avoid string lookups on each call.
    /// </summary>
    private readonly int _visibleBool = Animator.StringToHash("Visible");
    private readonly int _connectedTrigger = Animator.StringToHash("Connected");
    private readonly int _disconnectedTrigger = Animator.StringToHash("Disconnected");
    private readonly int _connectingTrigger = Animator.StringToHash("Connecting");

    private void Awake() {
        _button = GetComponent<Button>();
        _animator = GetComponent<Animator>();
        State = ButtonState.Disconnected;
    }

    private void Start() {
        _button.onClick.AddListener(HandleButtonClick);
    }

    public void SetConnecting() {
        // A late connecting signal must not pull an already connected button back to the
        // connecting pose.
        if (State == ButtonState.Connected) return;
        State = ButtonState.Connecting;
        _animator.SetTrigger(_connectingTrigger);
    }

    public void SetConnected() {
        State = ButtonState.Connected;
        _animator.SetTrigger(_connectedTrigger);
    }

    public void SetDisconnected() {
        State = ButtonState.Disconnected;
        _animator.SetTrigger(_disconnectedTrigger);
    }

    private void OnDestroy() {
        _button.onClick.RemoveListener(HandleButtonClick);
    }

    /// <summary>
    /// Shows the button when State is Connecting or Connected; only Disconnected keeps it hidden.
    /// </summary>
    public void ShowIfConnected() {
        if(State == ButtonState.Disconnected) return;
        Show();
    }

    public void Show() {
        _animator.SetBool(_visibleBool, true);
        switch (State) {
            case ButtonState.Disconnected: SetDisconnected();
                break;
            case ButtonState.Connecting: SetConnecting();
                break;
            case ButtonState.Connected: SetConnected();
                break;
        }
    }

    public void Hide() {
        _animator.SetBool(_visibleBool, false);
    }

    private void HandleButtonClick() {
        _chromeCastClient.ShowChromeCastDialog(false);
    }
}
