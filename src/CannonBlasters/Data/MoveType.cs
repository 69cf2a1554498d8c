namespace CannonBlasters.Data
{
    /// <summary>
    /// Invalid is the default of a new move.
    /// </summary>
    public enum MoveType
    {
        Invalid,
        Raise,
        Charge,
        Defend,
        ChargedDefend,
        Fire,
        ChargedFire
    }
}
