/*
 * Extension helpers on MoveType that map an integer to a defined move or to Invalid, and tell
 * attack moves apart.
 */
using System;
using UnityEngine;

namespace CannonBlasters.Data
{
    public static class MoveEx
    {
        public static MoveType FromInt(this MoveType moveType, int value)
        {
            if(Enum.IsDefined(typeof(MoveType), value))
                return (MoveType) value;

            return MoveType.Invalid;
        }

        public static bool IsAttack(this MoveType moveType)
        {
            // Only Fire and ChargedFire count as attacks.
            return moveType == MoveType.ChargedFire || moveType == MoveType.Fire;
        }
    }

}
