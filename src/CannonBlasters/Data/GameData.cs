using System.Collections.Generic;
using System.Linq;
using CannonBlasters.Network;
using UnityEngine;

namespace CannonBlasters.Data
{
    /// <summary>
    /// Class that represents data shared between host and guests.
    /// </summary>
    public class GameData : IJSONable<GameData>
    {
        public GameInfo gameInfo = new GameInfo();

        public List<User> users = new List<User>();
        public string hostPlayerId = string.Empty;

        public List<List<UserMove>> userMoves = new List<List<UserMove>>();

        public GameData()
        {

        }

        /// <summary>
        /// Flattens every round's move list and keeps this player's moves, oldest round first. The
        /// count of the result is used as the number of rounds this player has played.
        /// </summary>
        public List<UserMove> GetMovesForPlayer(string playerId)
        {
            // SelectMany lets you use multiple from clauses. It aggregates all collections into a single one.
            // In this case the innermost loop becomes queriable by the query operators. 
            // In other words: each user move list is now one single user move, so we can select the move and select it.
            var result = from userMove in userMoves.SelectMany(
                             moves => moves, (moves, move) => new { moves, move })
                         where userMove.move.playerId == playerId
                         select userMove.move;

            return result.ToList();
        } 

        /// <summary>
        /// Only the newest round is searched. Returns null when there are no rounds yet, or when
        /// the player has no move in that round.
        /// </summary>
        public UserMove GetUserLastMove(string playerId)
        {
            if (userMoves.Count == 0)
                return null;

            var lastRoundMoves = userMoves.Last();
            foreach(var move in lastRoundMoves)
            {
                if (move.playerId == playerId)
                    return move;
            }

            Debug.LogErrorFormat("No last move found for {0}", playerId);
            return null;
        }

        public bool IsHost(User user) {
            return hostPlayerId == user.playerId;
        }

        /// <summary>
        /// Returns null when no user has this id.
        /// </summary>
        public User GetUserById(string id)
        {
            return users.FirstOrDefault(u => u.playerId == id);
        }

    }
}
