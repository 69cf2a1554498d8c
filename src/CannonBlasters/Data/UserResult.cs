/*
 * Per-player end result: finishing place and remaining life, keyed by player id.
 */
using UnityEngine;

namespace CannonBlasters.Data
{
    public class UserResult
    {
        public string playerId;
        public int place;
        public int life;

        public UserResult()
        {

        }
    }
}
