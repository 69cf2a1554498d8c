namespace CannonBlasters.Data
{
    /// <summary>
    /// Marks the types that are sent as JSON; ToJSON is written once in IJSONableEx.
    /// </summary>
    public interface IJSONable<T>
    {
    }
}
