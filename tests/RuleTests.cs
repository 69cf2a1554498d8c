/*
 * Each test checks one rule. Some work straight on the data types: GameData, move numbers, the
 * stored User, GiantSkins and the JSON colouring. Others drive a scene prepared with SceneTest's
 * Play and GameData helpers and read pages, shown objects and the log. The Round helper builds one
 * round holding a single move, and each Add makes it the newest round in userMoves.
 */
using System.Collections.Generic;
using System.Linq;
using CannonBlasters.Data;
using CannonBlasters.Network;
using ChromeCastGameManagerClient;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CannonBlasters.Tests
{
    /// <summary>
    /// The rules, branches and error paths that the jobs rest on.
    /// </summary>
    public class RuleTests : SceneTest
    {
        private static List<UserMove> Round(string playerId, MoveType move)
        {
            return new List<UserMove> { new UserMove { playerId = playerId, move = move } };
        }

        [Fact]
        public void GameData_LastMoveIsOnlySearchedInTheNewestRound()
        {
            var gameData = new GameData();
            // An empty move history gives null.
            Assert.Null(gameData.GetUserLastMove(":4"));

            gameData.userMoves.Add(Round(":4", MoveType.Charge));
            gameData.userMoves.Add(Round(":1", MoveType.Fire));

            // GetUserLastMove looks only at the newest round, the ":1" one, so the Charge by ":4"
            // in the older round is not found. GetMovesForPlayer still returns it.
            Assert.Null(gameData.GetUserLastMove(":4"));
            Assert.Equal(MoveType.Fire, gameData.GetUserLastMove(":1").move);
            Assert.Equal(MoveType.Charge, gameData.GetMovesForPlayer(":4").Single().move);
        }

        [Fact]
        public void MoveEx_UndefinedNumbersAreInvalidAndOnlyFiresAttack()
        {
            // FromInt's result does not depend on the value it is called on: 99 is undefined and
            // gives Invalid, and 6 gives ChargedFire. ChargedFire counts as an attack and
            // ChargedDefend does not.
            Assert.Equal(MoveType.Invalid, MoveType.Fire.FromInt(99));
            Assert.Equal(MoveType.ChargedFire, MoveType.Invalid.FromInt(6));
            Assert.True(MoveType.ChargedFire.IsAttack());
            Assert.False(MoveType.ChargedDefend.IsAttack());
        }

        [Fact]
        public void StoredUser_LookIsRestoredAndACorruptValueKeepsTheDefaults()
        {
            // Store saves the user in PlayerPrefs. The restored user keeps its name and look but
            // not its player id, which comes back null.
            new User("Odin", ":9") { head = 3, boot = 2 }.Store();
            var restored = User.NewOrStoredUser();
            Assert.Equal("Odin", restored.name);
            Assert.Equal(3, restored.head);
            Assert.Null(restored.playerId);

            // Truncated JSON under USER_INFO makes restoring fail. A default user with an empty
            // name and head 1 is returned, and the failure is logged.
            PlayerPrefs.SetString("USER_INFO", "{\"name\":");
            var fallback = User.NewOrStoredUser();
            Assert.Equal(string.Empty, fallback.name);
            Assert.Equal(1, fallback.head);
            Assert.Contains("while trying to restore saved userdata", Log);
        }

        [Fact]
        public void GiantSkins_PartsWrapAtBothEnds()
        {
            var skins = ScriptableObject.CreateInstance<GiantSkins>();
            // All seven part arrays share one three-sprite array, so each part runs from 1 to 3.
            skins.Heads = skins.HeadGears = skins.Beards = skins.Shoulders = skins.Arms = skins.Waists = skins.BootsLeft = new Sprite[3];
            var user = new User { head = 0, headGear = 4, boot = -3 };

            // Out-of-range values wrap to the other end: 0 and -3 become 3, and 4 becomes 1.
            skins.WrapUserSkinValues(user);

            Assert.Equal(3, user.head);
            Assert.Equal(1, user.headGear);
            Assert.Equal(3, user.boot);
        }

        [Fact]
        public void FancyJson_ColoursCycleAfterSeven()
        {
            // Each of the eight opening braces gets a colour tag. The first is #fff and the second
            // #ffd, and the eighth is #fff again, so seven colours cycle. Eight closing tags
            // follow.
            var fancy = ChromeCastGameManagerClient.CallbackLogger.FancyJson("{{{{{{{{}}}}}}}}");

            Assert.StartsWith("<color=#fff>{<color=#ffd>{", fancy);
            Assert.Contains("<color=#dfd>{<color=#fff>{}</color>", fancy);
            Assert.Equal(8, fancy.Split("</color>").Length - 1);
        }

        [Fact]
        public void ActionPage_AfterARaiseIsRegularAndPowerUpCharges()
        {
            var gameData = GameData(":4", ":4", ":1");
            // A Raise by ":4" in the newest round gives the regular page. PowerUp there shows the
            // charge label rather than the raise one.
            gameData.userMoves.Add(Round(":4", MoveType.Raise));
            Play(gameData);

            Assert.Equal("App/Gameplay/RegularAction", Scene.PagePath());
            Scene.Click("PowerUp");
            Assert.True(Shown("ChargeLabel"));
            Assert.False(Shown("RaiseLabel"));
        }

        [Fact]
        public void ChargedDefend_FollowsACharge()
        {
            var gameData = GameData(":4", ":4", ":1");
            gameData.userMoves.Add(Round(":4", MoveType.Charge));
            Play(gameData);

            // After a Charge in the newest round, Defend shows the charged defend label.
            Scene.Click("Defend");

            Assert.True(Shown("ChargedDefendLabel"));
        }

        [Fact]
        public void Fire_WithTwoUsersTargetsTheOtherOneAtOnce()
        {
            // With only two users, Fire skips target selection and goes straight to Wait. Send
            // then targets the other user, ":1", with move 5.
            Play(GameData(":4", ":4", ":1"));

            Scene.Click("Fire");
            Assert.Equal("App/Gameplay/Wait", Scene.PagePath());
            Scene.Click("Send");

            Assert.Contains("\"targetId\":\":1\",\"move\":5", Log);
            Assert.Contains("\"You're attacking Giant:1\"", Scene.Screen());
        }

        [Fact]
        public void GameOver_PlaceGivesTheOrdinalAndNoPlaceLeavesItEmpty()
        {
            Play(GameData(":4", ":4", ":1"));
            // Place 3 gives "rd". After relaunching, a game completed with no result message shows
            // place "0" and an empty ordinal.
            Receive(new Message<UserResult>("player_game_results", new UserResult { place = 3 }));
            Receive(new Message("game_completed"));
            Assert.Equal("App/Menu/GameOver", Scene.PagePath());
            Assert.Equal("rd", Scene.Find("Ordinal").GetComponent<Text>().text);

            Launch();
            Play(GameData(":4", ":4", ":1"));
            Receive(new Message("game_completed"));
            Assert.Equal("0", Scene.Find("Place").GetComponent<Text>().text);
            Assert.Equal(string.Empty, Scene.Find("Ordinal").GetComponent<Text>().text);
        }

        [Fact]
        public void ConnectPage_WaitsForAHostThenSignalsAGuest()
        {
            // An empty host id keeps the page on Joining. Once ":1" becomes host, this client,
            // ":4", goes to Waiting as a guest.
            Scene.Receive("OnChromeCastConnected", null);
            Scene.Receive("OnGameClientInitialized", ":4");
            Scene.Receive("OnGameDataChanged", GameData("", ":4", ":1").ToJSON());
            Assert.Equal("App/Menu/Lobby/Joining", Scene.PagePath());

            Scene.Receive("OnGameDataChanged", GameData(":1", ":4", ":1").ToJSON());

            Assert.Equal("App/Menu/Lobby/Waiting", Scene.PagePath());
            Assert.False(Scene.Client.IsHost());
        }

        [Fact]
        public void PlayerChanged_OnlyTheCurrentPlayerReappliesTheGiant()
        {
            // The current user is ":4" with head 1. A change for ":1" leaves the giant on head 1,
            // while a change for ":4" applies head 2.
            Scene.Client.CurrentUser.playerId = ":4";
            Scene.Client.CurrentUser.head = 1;
            Scene.Click("Customize");
            Scene.Receive("OnPlayerChanged", new User("Other", ":1") { head = 2 }.ToJSON());
            Assert.DoesNotContain("giant: Head 2,", Scene.Screen());

            Scene.Receive("OnPlayerChanged", new User("Me", ":4") { head = 2 }.ToJSON());

            Assert.Contains("giant: Head 2,", Scene.Screen());
        }
    }
}
