using System;
using CannonBlasters.Data;
using ChromeCastGameManagerClient;
using Prime31;
using UnityEngine;

namespace CannonBlasters.Network
{
    /// <summary>
    /// The sender's side of the cast session: picks the platform binding, turns its callbacks into
    /// typed events and sends the player's requests.
    /// </summary>
    public class ChromeCastClient : MonoBehaviour
    {
        [SerializeField] private GiantSkins _giantSkins;
        [SerializeField] private ChromeCastButton _chromeCastButton;

        public event Action ChromeCastConnecting;
        public event Action RoutesDetected;
        public event Action NoRoutesDetected;
        public event Action<string> GameClientInitialized;
        public event Action<GameData> GameDataChanged;
        public event Action<User> CurrentPlayerDataChanged;
        public event Action<LobbyState> LobbyStateChanged;
        public event Action<string> NewHostPlayer;
        public event Action PlayerAccepted;

        public event Action AnimationIntroStarted;
        public event Action AnimationIntroCompleted;
        public event Action AnimationActionsStarted;
        public event Action AnimationActionCompleted;
        public event Action<int> RoundStart;
        public event Action<int> RoundReady;
        public event Action RoundCompleted;
        public event Action GameCompleted;
        public event Action GameRestarted;
        public event Action GameEnded;

        private GameManagerClientBinding _binding;
        private bool _isConnected;

        public User CurrentUser { get; private set; }
        public PlayerInfo<User> CurrentPlayerInfo { get; private set; }

        /// <summary>
        /// Null until the first game data arrives.
        /// </summary>
        public GameData CurrentGameData { get; private set; }
        public GameInfo CurrentGameInfo { get { return CurrentGameData.gameInfo; } }
        public UserResult CurrentUserResult { get; private set; }
        public bool HasRoute { get; private set; }

        private void Awake()
        {
            CurrentUser = User.NewOrStoredUser(_giantSkins);
            CurrentPlayerInfo = new PlayerInfo<User> { playerData = CurrentUser };
            CurrentUserResult = new UserResult();

            if (Application.platform == RuntimePlatform.Android)
                _binding = new GameManagerClientAndroidBinding();
            else if (Application.platform == RuntimePlatform.WebGLPlayer)
                _binding = new GameManagerClientWebGLBinding();
            else
                _binding = new GameManagerClientMockBinding();

            var callbacks = _binding.CallbackObject;
            CallbackLogger.StartLogging(callbacks);

            callbacks.ChromeCastConnecting += HandleConnecting;
            callbacks.ChromeCastConnected += HandleConnected;
            callbacks.ChromeCastDisconnected += HandleDisconnected;
            callbacks.ChromeCastRoutesDetected += HandleRoutesDetected;
            callbacks.ChromeCastNoRoutesDetected += HandleNoRoutesDetected;
            callbacks.GameClientInitialized += HandleGameClientInitialized;
            callbacks.GameDataChanged += HandleGameDataChanged;
            callbacks.PlayerChanged += HandlePlayerChanged;
            callbacks.LobbyStateChanged += (state) => Raise(LobbyStateChanged, state);
            callbacks.GameMessageReceived += HandleGameMessageReceived;
        }

        private void OnGUI()
        {
            var mockBinding = _binding as GameManagerClientMockBinding;
            if (mockBinding != null)
                mockBinding.OnGUI();
        }

        public bool IsConnected()
        {
            return _isConnected;
        }

        public bool IsHost()
        {
            return CurrentGameData != null && CurrentGameData.IsHost(CurrentUser);
        }

        /// <summary>
        /// Every binding's dialog is the same whether or not the player asked to join.
        /// </summary>
        public void ShowChromeCastDialog(bool joinGame)
        {
            _binding.ShowChromeCastDialog();
        }

        public void Move(UserMove move)
        {
            _binding.SendGameRequest(new Message<UserMove>("move", move).ToJSON());
        }

        public void Bonus(UserMove move)
        {
            _binding.SendGameRequest(new Message<UserMove>("bonus", move).ToJSON());
        }

        public void SetPlayerState(PlayerState state)
        {
            CurrentUser.ValidatePlayerUser();
            var userJson = CurrentUser.ToJSON();
            switch (state)
            {
                case PlayerState.Available: _binding.SendPlayerAvailableRequest(userJson); break;
                case PlayerState.Ready: _binding.SendPlayerReadyRequest(userJson); break;
                case PlayerState.Playing: _binding.SendPlayerPlayingRequest(userJson); break;
                case PlayerState.Idle: _binding.SendPlayerIdleRequest(userJson); break;
                case PlayerState.Quit: _binding.SendPlayerQuitRequest(userJson); break;
            }
        }

        public void CallAttention()
        {
            Handheld.Vibrate();
        }

        private void HandleConnecting()
        {
            _chromeCastButton.SetConnecting();
            Raise(ChromeCastConnecting);
        }

        private void HandleConnected()
        {
            _isConnected = true;
            _chromeCastButton.SetConnected();
        }

        private void HandleDisconnected()
        {
            _isConnected = false;
            _chromeCastButton.SetDisconnected();
        }

        private void HandleRoutesDetected()
        {
            HasRoute = true;
            _chromeCastButton.Show();
            Raise(RoutesDetected);
        }

        private void HandleNoRoutesDetected()
        {
            HasRoute = false;
            _chromeCastButton.Hide();
            Raise(NoRoutesDetected);
        }

        private void HandleGameClientInitialized(string playerId)
        {
            CurrentUser.playerId = playerId;
            CurrentPlayerInfo.playerId = playerId;
            Raise(GameClientInitialized, playerId);
        }

        private void HandleGameDataChanged(string gameDataJson)
        {
            CurrentGameData = gameDataJson.FromJSON<GameData>();
            Raise(GameDataChanged, CurrentGameData);
        }

        private void HandlePlayerChanged(string playerJson)
        {
            var user = playerJson.FromJSON<User>();
            if (user.playerId == CurrentUser.playerId)
                Raise(CurrentPlayerDataChanged, user);
        }

        private void HandleGameMessageReceived(string json)
        {
            var type = Json.decode<Message>(json).type;
            switch (type)
            {
                case "animation_intro_started": Raise(AnimationIntroStarted); break;
                case "animation_intro_completed": Raise(AnimationIntroCompleted); break;
                case "animation_actions_started": Raise(AnimationActionsStarted); break;
                case "animation_actions_completed": Raise(AnimationActionCompleted); break;
                case "round_start": Raise(RoundStart, Json.decode<Message<int>>(json).value); break;
                case "round_ready": Raise(RoundReady, Json.decode<Message<int>>(json).value); break;
                case "round_completed": Raise(RoundCompleted); break;
                case "game_completed": Raise(GameCompleted); break;
                case "game_restarted": Raise(GameRestarted); break;
                case "game_ended": Raise(GameEnded); break;
                case "new_host_player": Raise(NewHostPlayer, Json.decode<Message<string>>(json).value); break;
                case "player_game_results": CurrentUserResult = Json.decode<Message<UserResult>>(json).value; break;
                case "player_accepted": Raise(PlayerAccepted); break;
                default: Debug.LogFormat("Message {0} is not handled", type); break;
            }
        }

        private static void Raise(Action gameEvent)
        {
            if (gameEvent != null)
                gameEvent();
        }

        private static void Raise<T>(Action<T> gameEvent, T value)
        {
            if (gameEvent != null)
                gameEvent(value);
        }
    }
}
