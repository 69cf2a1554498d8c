/*
 * Each test gets a fresh scene, its own temporary PlayerPrefs file and a capture of everything
 * written to the console, which Dispose restores and deletes. The helpers build on this to wait,
 * connect, play or count log text. Parallel runs are turned off for the assembly because the prefs
 * path and the console output are process-wide.
 */
using System;
using System.IO;
using CannonBlasters.Data;
using CannonBlasters.Example;
using CannonBlasters.Network;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CannonBlasters.Tests
{
    /// <summary>
    /// Builds the start's scene with its own PlayerPrefs file and reads what the program logs.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        /// <summary>
        /// A new GUID file for each test instance keeps one test's stored user from reaching
        /// another.
        /// </summary>
        private readonly string _prefsPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        private readonly StringWriter _log = new StringWriter();
        private readonly TextWriter _console = Console.Out;

        protected SceneTest()
        {
            // Both are set before Scene.Build, so the first scene already reads this file and logs
            // into this writer.
            PlayerPrefs.Path = _prefsPath;
            Console.SetOut(_log);
            Scene = Scene.Build();
        }

        protected Scene Scene { get; private set; }

        protected string Log { get { return _log.ToString(); } }

        protected void Launch(RuntimePlatform platform = RuntimePlatform.LinuxEditor)
        {
            // The prefs file and the log are kept, so this acts as a restart of the app.
            Scene = Scene.Build(platform);
        }

        /// <summary>
        /// Play through the mock: routes, dialog, connection, client initialised, game data.
        /// </summary>
        protected void Connect()
        {
            // 2 s lets the routes be reported, and the 4 s after Play covers connecting through to
            // game data.
            Scene.Wait(2f);
            Assert.True(Scene.Click("Play"));
            Scene.Wait(4f);
        }

        /// <summary>
        /// Joins as ":4" the way the receiver would call back, then the receiver accepts the player.
        /// </summary>
        protected void Play(GameData gameData)
        {
            Scene.Receive("OnChromeCastConnected", null);
            Scene.Receive("OnGameClientInitialized", ":4");
            Scene.Receive("OnGameDataChanged", gameData.ToJSON());
            Receive(new Message("player_accepted"));
            Receive(new Message("animation_intro_completed"));
        }

        protected void Receive<T>(IJSONable<T> message) where T : new()
        {
            Scene.Receive("OnGameMessageReceived", message.ToJSON());
        }

        /// <summary>
        /// For example, GameData(":4", ":4", ":1") gives host ":4" with users Giant:4 and Giant:1.
        /// </summary>
        protected static GameData GameData(string hostId, params string[] playerIds)
        {
            var gameData = new GameData { hostPlayerId = hostId };
            foreach (var playerId in playerIds)
                gameData.users.Add(new User("Giant" + playerId, playerId));
            return gameData;
        }

        protected int Count(string text)
        {
            // Splitting by the text gives one piece more than its number of occurrences; for
            // example, two matches give three pieces.
            return Log.Split(text).Length - 1;
        }

        protected bool Shown(string name)
        {
            // activeInHierarchy is false when the object or any of its parents is inactive.
            return Scene.Find(name).activeInHierarchy;
        }

        public void Dispose()
        {
            Console.SetOut(_console);
            File.Delete(_prefsPath);
        }
    }
}
