/*
 * Plain holder of per-game settings and progress counters, defaulting to two humans, three bots
 * and five rounds.
 */
using UnityEngine;

namespace CannonBlasters.Data
{
    public class GameInfo
    {
        public int round = 0;
        public int theme = 0;
        public int playersReady = 0;

        public int totalHuman = 2;
        public int totalBots = 3;
        public int maxRounds = 5;

        public GameInfo()
        {

        }
    }
}
