using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds every IDatabase from its table at Resources/Database/&lt;ClassName&gt; and writes their
/// records back. The host of the boot calls Load once, and Save on pause and quit; the debug panel
/// calls Reset.
/// </summary>
public static class DatabaseManager
{
    /// <summary>
    /// The database loads its own table in its constructor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DontPreloadAttribute : Attribute { }

    /// <summary>
    /// Set once every database is loaded, initialized and checked.
    /// </summary>
    public static bool ready;

    /// <summary>
    /// Set when the stored records are being replaced by a restore; the records in memory are then
    /// not written back.
    /// </summary>
    public static bool dirtyRecord;

    private static readonly List<object> databases = new List<object>();

    /// <summary>
    /// Every inst is set before any Initialize, since some records are built from other tables.
    /// </summary>
    public static void Load()
    {
        foreach (Type type in typeof(DatabaseManager).Assembly.GetTypes())
        {
            Type baseType = type.BaseType;
            if (type.IsAbstract || baseType == null || !baseType.IsGenericType || baseType.GetGenericTypeDefinition() != typeof(IDatabase<>))
                continue;

            object database = type.IsDefined(typeof(DontPreloadAttribute), false)
                ? Activator.CreateInstance(type)
                : JJson.DeserializeJsonClass(JJson.ParseMachine.Parse(Resources.Load<TextAsset>("Database/" + type.Name).text), type);
            baseType.GetProperty("inst").SetValue(null, database);
            databases.Add(database);
        }

        Call("Initialize");
        Call("CheckDatabase");
        ready = true;
    }

    /// <summary>
    /// Writes every record; each database skips the write while its isUpdated is false.
    /// </summary>
    public static void Save()
    {
        if (!ready || dirtyRecord)
            return;

        Call("UpdateDatabase");
    }

    /// <summary>
    /// Gives every database a new player's record, then builds them again from their tables, since
    /// some Initialize calls may run only once on an instance.
    /// </summary>
    public static void Reset()
    {
        Call("ResetDatabase");
        databases.Clear();
        Load();
    }

    private static void Call(string method)
    {
        foreach (object database in databases)
            ((Action)Delegate.CreateDelegate(typeof(Action), database, method))();
    }
}
