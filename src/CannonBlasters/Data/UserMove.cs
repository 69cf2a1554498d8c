/*
 * One player's chosen action for a round, with who acts, whom it targets, the move type and any
 * charge bonus, plus a readable log format.
 */
using UnityEngine;

namespace CannonBlasters.Data
{
    public class UserMove
    {
        public int round;
        public string playerId;
        public string targetId;
        public MoveType move;
        public int bonus;

        public UserMove()
        {

        }

        public override string ToString()
        {
            return string.Format("♞ Move playerId '{0}' -> targetId '{1}', type '{2}', round: {3}, bonus: {4}", playerId, targetId, move, round, bonus);
        }
    }
}
