namespace Fenmelin.Database
{
    /// <summary>
    /// Whether a DataBuffer row was read from the database, changed since, or is new.
    /// </summary>
    public enum DataRowState
    {
        Retrieved = 0,
        Updated,
        Inserted
    }
}
