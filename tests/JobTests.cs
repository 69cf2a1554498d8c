/*
 * Each test builds the scene through SceneTest and acts as a player: it waits simulated seconds,
 * clicks labelled buttons, types, and sends receiver callbacks with Scene.Receive or scripted
 * messages with Scene.Mock. It then checks the page path, the screen text, the captured log and
 * the client's state. Results of Scene.Mock are checked only after a wait of 0.6 s or more, while
 * Scene.Receive and Receive results are checked at once. Launch rebuilds the scene on the same
 * PlayerPrefs file, which is how data stored in one start is seen by the next.
 */
using CannonBlasters.Data;
using CannonBlasters.Network;
using ChromeCastGameManagerClient;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CannonBlasters.Tests
{
    /// <summary>
    /// One test for each thing a player does, typed into the scene as a player would.
    /// </summary>
    public class JobTests : SceneTest
    {
        [Fact]
        public void Launch_TheMockReportsRoutesAndTheCastButtonShows()
        {
            // Routes are not reported by 0.9 s but are by 1.9 s, so the route report must land
            // between the two waits.
            Scene.Wait(0.9f);
            Assert.DoesNotContain("[CastButton", Scene.Screen());
            Scene.Wait(1f);

            Assert.True(Scene.Client.HasRoute);
            Assert.Contains("[CastButton: Disconnected]", Scene.Screen());
        }

        [Fact]
        public void Join_WithoutRouteShowsRouting_WithRouteConnectsIntoTheLobbyAsHost()
        {
            // Before any route is reported, Play leads to the Routing page instead of connecting,
            // and Back returns from there to Start.
            Assert.True(Scene.Click("Play"));
            Assert.Equal("App/Menu/Routing", Scene.PagePath());
            Assert.True(Scene.Click("Back"));
            Assert.Equal("App/Menu/Start", Scene.PagePath());

            // After 2 s the routes exist. Play then shows Connecting within 1.2 s and reaches the
            // lobby's settings page about 3 s later.
            Scene.Wait(2f);
            Scene.Click("Play");
            Scene.Wait(1.2f);
            Assert.Equal("App/Menu/Connecting", Scene.PagePath());
            Scene.Wait(3f);

            Assert.Equal("App/Menu/Lobby/GameSettings", Scene.PagePath());
            // The connecting log line must come before the connected one, and the menu's page
            // history must hold exactly one page after the move into the lobby.
            Assert.True(Log.IndexOf("ConnectING") < Log.IndexOf("OnChromeCast Connected"));
            Assert.Equal(1, Scene.Find("Menu").GetComponent<PageGroup>().HistorySize);
            // The id ":4" comes from the scripted connection. The available request and the echoed
            // player change both carry it, and this client is host, so HostControls is shown.
            Assert.Contains("SendPlayerAvailableRequest playerData: {\"playerId\":\":4\"", Log);
            Assert.Contains("OnPlayerChanged</color>: {\"playerId\":\":4\"", Log);
            Assert.Equal(PlayerState.Available, Scene.Client.CurrentPlayerInfo.playerState);
            Assert.True(Scene.Client.IsHost());
            Assert.True(Shown("HostControls"));
        }

        [Fact]
        public void CastButton_FollowsTheConnectionAndDisconnectsOnClick()
        {
            var castButton = Scene.Find("CastButton").GetComponent<ChromeCastButton>();
            Connect();
            Assert.Equal(ChromeCastButton.ButtonState.Connected, castButton.State);

            // Clicking while connected disconnects within 1 s, and the button's state follows.
            Assert.True(Scene.Click("CastButton"));
            Scene.Wait(1f);

            Assert.False(Scene.Client.IsConnected());
            Assert.Equal(ChromeCastButton.ButtonState.Disconnected, castButton.State);

            // Connected comes 1 to 1.5 s after the click, never before connecting.
            for (var attempt = 0; attempt < 8; attempt++)
            {
                // Each pass starts disconnected. The first click reconnects, the checks at 0.95 s
                // and at 1.55 s bracket the arrival, and the second click with its 1 s wait
                // disconnects again. Eight passes sample the delay several times.
                Scene.Click("CastButton");
                Scene.Wait(0.95f);
                Assert.False(Scene.Client.IsConnected());
                Scene.Wait(0.6f);
                Assert.True(Scene.Client.IsConnected());
                Scene.Click("CastButton");
                Scene.Wait(1f);
            }
        }

        [Fact]
        public void Customise_EditsWrapsAndStoresTheLookForTheNextLaunch()
        {
            Scene.Click("Customize");
            // An empty name disables Done. RandomName writes a new name into CurrentUser, and the
            // screen shows it in quotes.
            Scene.Type("NameInput", "");
            Assert.Contains("[Done] (disabled)", Scene.Screen());
            Assert.True(Scene.Click("RandomName"));
            Assert.Contains("\"" + Scene.Client.CurrentUser.name + "\"", Scene.Screen());

            Scene.Type("NameInput", "Ragnar");
            // Head is set straight to 3, the top value, so Head+ wraps it round to 1, as the
            // screen line shows.
            Scene.Client.CurrentUser.head = 3;
            Scene.Click("Head+");
            Assert.Contains("giant: Head 1,", Scene.Screen());
            Assert.True(Scene.Click("Done"));
            Assert.Equal("App/Menu/Start", Scene.PagePath());

            // Launch builds a new scene on the same prefs file, so the name and head stored by
            // Done come back.
            Launch();
            Assert.Equal("Ragnar", Scene.Client.CurrentUser.name);
            Assert.Equal(1, Scene.Client.CurrentUser.head);
        }

        [Fact]
        public void NewHost_SwitchesTheHostOnlyObjects()
        {
            Connect();
            Assert.True(Shown("HostControls"));

            // The scripted new_host_player message moves the host role away from this client,
            // which hides the host-only controls.
            Scene.Mock("new_host_player");
            Scene.Wait(0.6f);

            Assert.False(Shown("HostControls"));
        }

        [Fact]
        public void Start_CountdownThenAcceptanceOpensGameplayFromItsStartPage()
        {
            Connect();
            // player_accepted starts the countdown. After 4 s the countdown with value 1 has been
            // sent, gameplay opens on GetReady, and the menu's page history is empty.
            Scene.Mock("player_accepted");
            Scene.Wait(4f);

            Assert.Contains("{\"type\":\"start_game_countdown\",\"value\":1}", Log);
            Assert.Equal("App/Gameplay/GetReady", Scene.PagePath());
            Assert.Equal(0, Scene.Find("Menu").GetComponent<PageGroup>().HistorySize);
        }

        [Fact]
        public void Move_FireAtOneOfThreeTargetsIsSentAndShown()
        {
            Connect();
            Scene.Mock("player_accepted");
            Scene.Wait(4f);
            // animation_intro_completed moves gameplay on to the action page.
            Scene.Mock("animation_intro_completed");
            Scene.Wait(1f);
            Assert.Equal("App/Gameplay/RegularAction", Scene.PagePath());

            Scene.Click("Fire");
            var screen = Scene.Screen();
            Assert.Equal("App/Gameplay/SelectTarget", Scene.PagePath());
            // Splitting the screen by the entry text and subtracting one counts three cloned
            // target entries. The MockBird entry shows its colour line followed by its quoted
            // name.
            Assert.Equal(3, screen.Split("[Target(Clone)]").Length - 1);
            Assert.Contains("colour #503050\n  \"MockBird\"", screen);
            // Choosing a target goes to Wait with the fire label shown and the defend label
            // hidden.
            Scene.Click("MockBird");
            Assert.Equal("App/Gameplay/Wait", Scene.PagePath());
            Assert.True(Shown("FireLabel"));
            Assert.False(Shown("DefendLabel"));

            // Send posts the move with round 0, this player, the chosen target ":3" and move
            // number 5. The status text then names the target and sits at the attack slot's
            // position.
            Scene.Click("Send");
            Assert.Contains("SendGameRequest {\"type\":\"move\",\"value\":{\"round\":0,\"playerId\":\":4\",\"targetId\":\":3\",\"move\":5", Log);
            Assert.Contains("\"You're attacking MockBird\"", Scene.Screen());
            Assert.Equal(Scene.Find("AttackSlot").transform.position, Scene.Find("MoveStatus").transform.position);
            // After 1.5 s the scripted echo has put this move into the game data as one round.
            Scene.Wait(1.5f);
            Assert.Single(Scene.Client.CurrentGameData.userMoves);
        }

        [Fact]
        public void RoundFlow_MessagesReachTheGameAndRoundCompletedShowsTheNextActionPage()
        {
            // The host is ":4", with users ":4", ":1" and ":3". Play joins, gets accepted and ends
            // the intro.
            Play(GameData(":4", ":4", ":1", ":3"));
            Scene.Click("Defend");
            Scene.Click("Send");

            // Each scripted round message is followed by a 0.6 s wait before its screen text is
            // checked. round_completed returns to the action page for the next move.
            Scene.Mock("round_start");
            Scene.Wait(0.6f);
            Assert.Contains("\"Round 0\"", Scene.Screen());
            Scene.Mock("animation_actions_started");
            Scene.Wait(0.6f);
            Assert.Contains("\"Watch the giants fight\"", Scene.Screen());
            Scene.Mock("round_completed");
            Scene.Wait(0.6f);

            Assert.Equal("App/Gameplay/RegularAction", Scene.PagePath());
            // Exactly two vibrations are logged over this whole flow.
            Assert.Equal(2, Count("<device> Vibrate"));
        }

        [Fact]
        public void Bonus_SwipesOfAChargedMoveAreSentAtRoundReady()
        {
            // A Charge by ":4" in the newest round makes the action page the charged one.
            var gameData = GameData(":4", ":4", ":1");
            gameData.userMoves.Add(new System.Collections.Generic.List<UserMove> { new UserMove { playerId = ":4", move = MoveType.Charge } });
            Play(gameData);
            Assert.Equal("App/Gameplay/ChargedAction", Scene.PagePath());
            Scene.Click("PowerUp");
            Scene.Click("Send");
            // PowerUp and then Send on the charged page open the swipe area.
            Assert.Contains("(swipe area)", Scene.Screen());

            Scene.Swipe();
            Scene.Swipe();
            Scene.Swipe();
            // The receiver adds this round's moves after round_ready; the mock echoes them at once.
            Scene.Wait(1.5f);
            // Sending the prepared game data again replaces what the echo left. round_ready with
            // value 1 then triggers the bonus request: move 1, a null target and a bonus of 3,
            // matching the three swipes. After that the swipe area closes.
            Scene.Receive("OnGameDataChanged", gameData.ToJSON());
            Receive(new Message<int>("round_ready", 1));

            Assert.Contains("SendGameRequest {\"type\":\"bonus\",\"value\":{\"round\":0,\"playerId\":\":4\",\"targetId\":null,\"move\":1,\"bonus\":3}}", Log);
            Assert.False(Shown("SwipeArea"));
        }

        [Fact]
        public void GameOver_ShowsTheStandingsAndNewGameReopensTheLobby()
        {
            Connect();
            Scene.Mock("player_accepted");
            Scene.Wait(4f);
            // The result with place 2 arrives before game_completed. 3.1 s later the GameOver page
            // shows 2, "nd" and the player's name.
            Receive(new Message<UserResult>("player_game_results", new UserResult { place = 2 }));
            Scene.Mock("game_completed");
            Scene.Wait(3.1f);

            Assert.Equal("App/Menu/GameOver", Scene.PagePath());
            // A second available request has been sent by the time GameOver shows. NewGame stays
            // hidden until the lobby state "1" arrives, and clicking it joins again with a third
            // request.
            Assert.Equal(2, Count("SendPlayerAvailableRequest"));
            Assert.Equal("2", Scene.Find("Place").GetComponent<Text>().text);
            Assert.Equal("nd", Scene.Find("Ordinal").GetComponent<Text>().text);
            Assert.Equal(Scene.Client.CurrentUser.name, Scene.Find("PlayerName").GetComponent<Text>().text);
            Assert.False(Shown("NewGame"));

            Scene.Receive("OnLobbyStateChanged", "1");
            Assert.True(Scene.Click("NewGame"));
            Assert.Equal("App/Menu/Lobby/Joining", Scene.PagePath());
            Assert.Equal(3, Count("SendPlayerAvailableRequest"));
        }

        [Fact]
        public void RestartAndEnd_LandOnTheStartPages()
        {
            Play(GameData(":4", ":4", ":1"));
            Assert.Equal("App/Gameplay/RegularAction", Scene.PagePath());

            // game_restarted goes back to GetReady, and game_ended leaves gameplay for the menu's
            // Start page.
            Scene.Mock("game_restarted");
            Scene.Wait(0.6f);
            Assert.Equal("App/Gameplay/GetReady", Scene.PagePath());

            Scene.Mock("game_ended");
            Scene.Wait(0.6f);
            Assert.Equal("App/Menu/Start", Scene.PagePath());
        }

        [Fact]
        public void BackAndEscape_BackReturnsAndEscapeQuitsOnlyAtTheMenuRoot()
        {
            Play(GameData(":4", ":4", ":1", ":3"));
            // With three users, Fire opens target selection, and Back from there returns to the
            // action page.
            Scene.Click("Fire");
            Assert.True(Scene.Click("Back"));
            Assert.Equal("App/Gameplay/RegularAction", Scene.PagePath());

            // In a fresh scene without routes, Play shows Routing. Escape there does not quit, but
            // after Back to Start it does.
            Launch();
            Scene.Click("Play");
            Scene.Key(KeyCode.Escape);
            Assert.False(Engine.QuitRequested);
            Scene.Click("Back");
            Scene.Key(KeyCode.Escape);
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void Log_EveryCallbackUnknownMessagesAndRequestErrors()
        {
            Connect();
            // Connect alone logs each of these callback names.
            foreach (var callback in new[] { "Routes detected", "ConnectING", "Connected", "OnGameClientInitialized", "OnGameDataChanged", "OnPlayerChanged" })
                Assert.Contains(callback, Log);

            // The scripted garbage message is logged as received and then reported as not handled
            // in lower case. The error message logs the request error's code, message and method
            // on separate lines.
            Scene.Mock("garbage");
            Scene.Mock("error");
            Scene.Wait(0.6f);

            Assert.Contains("✉ FDGHKHI354387T5%$^#^%$#@^@%4657</color>", Log);
            Assert.Contains("Message fdghkhi354387t5%$^#^%$#@^@%4657 is not handled", Log);
            Assert.Contains("OnSendRequestError</color>:\ncode:42\nmessage:So long and thanks for all the fish\nmethod:Foo", Log);
        }

        [Fact]
        public void AndroidBinding_ForwardsToTheBridgeAndReinitsAfterAnInitError()
        {
            // On Android, calls go to the bridge class: at start the client's game object is set
            // and init is called once.
            Launch(RuntimePlatform.Android);
            const string bridge = "GameSDKChromeCastBridge.";
            Assert.Contains(bridge + "setGameObject([GameManagerClient])", Log);
            Assert.Equal(1, Count(bridge + "init(YOUR_CAST_APP_ID)"));

            // An init error followed by resuming from pause (false) calls init a second time.
            Scene.Receive("OnInitError", null);
            Scene.Receive("OnApplicationPause", false);
            Assert.Equal(2, Count(bridge + "init(YOUR_CAST_APP_ID)"));

            // The id from OnGameClientInitialized, here ":7", goes into the available request. A
            // move goes out as a game request, and both pass through the bridge.
            Scene.Receive("OnGameClientInitialized", ":7");
            Assert.Contains(bridge + "sendPlayerAvailableRequest({\"playerId\":\":7\"", Log);
            Scene.Client.Move(new UserMove());
            Assert.Contains(bridge + "sendGameRequest({\"type\":\"move\"", Log);
        }

        [Fact]
        public void WebGLBinding_CallsThePagePlugin()
        {
            // On WebGL the same calls go to the page's plugin, and once routes are reported, Play
            // opens the cast dialog through it.
            Launch(RuntimePlatform.WebGLPlayer);
            Assert.Contains("<page> chromeCastPlugin.setGameObject([GameManagerClient])", Log);
            Assert.Contains("<page> chromeCastPlugin.init(YOUR_CAST_APP_ID)", Log);

            Scene.Receive("OnChromeCastRoutesDetected", null);
            Scene.Click("Play");
            Assert.Contains("<page> chromeCastPlugin.showChromeCastDialog()", Log);
            Scene.Receive("OnGameClientInitialized", ":7");
            Assert.Contains("<page> chromeCastPlugin.sendPlayerAvailableRequest({\"playerId\":\":7\"", Log);
        }
    }
}
