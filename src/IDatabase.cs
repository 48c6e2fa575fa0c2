/// <summary>
/// Base of every table database. DatabaseManager builds one of each from its table, sets every
/// inst, then calls Initialize and CheckDatabase on all of them; inst stays null until then.
/// </summary>
public abstract class IDatabase<T> where T : IDatabase<T>
{
    public static T inst { get; internal set; }

    /// <summary>
    /// While false, UpdateDatabase keeps the record in memory only. A property, so the table
    /// reader does not take it for a table field.
    /// </summary>
    public bool isUpdated { get; set; } = true;

    /// <summary>
    /// Reads the record from the store and builds what the tables need at run time.
    /// </summary>
    public abstract void Initialize();

    /// <summary>
    /// Replaces the record with a new player's one.
    /// </summary>
    public abstract void ResetDatabase();

    /// <summary>
    /// Writes the record to the store.
    /// </summary>
    public abstract void UpdateDatabase();

    /// <summary>
    /// Runs after every Initialize, to show faults in the tables early.
    /// </summary>
    public virtual void CheckDatabase() { }
}
