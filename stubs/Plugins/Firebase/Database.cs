// Stand-in for the Firebase Realtime Database client (Firebase.Database): references, queries with their
// events, snapshots and on-disconnect writes, over the local tree in DatabaseTree.cs. Writes take effect at
// once; the returned tasks are already complete, so a ContinueWith continuation runs on whatever scheduler
// the caller's code runs under. HostRead/HostWrite let the host read and write as the server would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase.Database
{
	public sealed class FirebaseDatabase
	{
		public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

		public DatabaseReference GetReference(string path) { return new DatabaseReference(Tree.Join(path, "")); }

		/// <summary>Host hook: the value at path as raw JSON, or "null" when there is none.</summary>
		public static string HostRead(string path)
		{
			object node = Tree.Read(path);
			return node == null ? "null" : Tree.ToJson(node);
		}

		/// <summary>Host hook: sets the value at path from raw JSON as the server would; listeners hear of it.</summary>
		public static void HostWrite(string path, string json) { Tree.Set(Tree.Join(path, ""), Tree.Parse(json)); }
	}

	public class Query
	{
		internal readonly string path;

		internal Query(string path) { this.path = path; }

		public event EventHandler<ValueChangedEventArgs> ValueChanged
		{
			add { Tree.Listen(path, Tree.Kind.Value, value, s => value(this, new ValueChangedEventArgs(s))); }
			remove { Tree.Unlisten(path, Tree.Kind.Value, value); }
		}

		public event EventHandler<ChildChangedEventArgs> ChildAdded
		{
			add { Tree.Listen(path, Tree.Kind.ChildAdded, value, s => value(this, new ChildChangedEventArgs(s))); }
			remove { Tree.Unlisten(path, Tree.Kind.ChildAdded, value); }
		}

		public event EventHandler<ChildChangedEventArgs> ChildChanged
		{
			add { Tree.Listen(path, Tree.Kind.ChildChanged, value, s => value(this, new ChildChangedEventArgs(s))); }
			remove { Tree.Unlisten(path, Tree.Kind.ChildChanged, value); }
		}

		public Task<DataSnapshot> GetValueAsync() { return Task.FromResult(new DataSnapshot(path, Tree.Read(path))); }
	}

	public sealed class DatabaseReference : Query
	{
		internal DatabaseReference(string path) : base(path) { }

		public DatabaseReference Child(string pathString) { return new DatabaseReference(Tree.Join(path, pathString)); }

		public DatabaseReference Push() { return Child(Tree.PushKey()); }

		public Task SetValueAsync(object value)
		{
			Tree.Set(path, Tree.FromObject(value));
			return Task.CompletedTask;
		}

		public Task SetRawJsonValueAsync(string jsonValue)
		{
			Tree.Set(path, Tree.Parse(jsonValue));
			return Task.CompletedTask;
		}

		public OnDisconnect OnDisconnect() { return new OnDisconnect(path); }
	}

	public sealed class OnDisconnect
	{
		readonly string path;

		internal OnDisconnect(string path) { this.path = path; }

		public Task RemoveValue()
		{
			Tree.RemoveOnDisconnect(path);
			return Task.CompletedTask;
		}
	}

	/// <summary>The data at one path when it was taken; later writes do not change it.</summary>
	public sealed class DataSnapshot
	{
		readonly string path;
		readonly object node;

		internal DataSnapshot(string path, object node)
		{
			this.path = path;
			this.node = node;
		}

		public string Key { get { return path.Length == 0 ? null : path.Substring(path.LastIndexOf('/') + 1); } }
		public object Value { get { return Tree.ToValue(node); } }
		public DatabaseReference Reference { get { return new DatabaseReference(path); } }
		public long ChildrenCount { get { return node is SortedDictionary<string, object> n ? n.Count : 0; } }

		public IEnumerable<DataSnapshot> Children
		{
			get
			{
				return node is SortedDictionary<string, object> n
					? n.Select(c => new DataSnapshot(Tree.Join(path, c.Key), c.Value))
					: Enumerable.Empty<DataSnapshot>();
			}
		}

		public DataSnapshot Child(string pathString) { return new DataSnapshot(Tree.Join(path, pathString), Tree.Get(node, pathString)); }

		public string GetRawJsonValue() { return node == null ? null : Tree.ToJson(node); }
	}

	public sealed class ValueChangedEventArgs : EventArgs
	{
		internal ValueChangedEventArgs(DataSnapshot snapshot) { Snapshot = snapshot; }

		public DataSnapshot Snapshot { get; }
	}

	public sealed class ChildChangedEventArgs : EventArgs
	{
		internal ChildChangedEventArgs(DataSnapshot snapshot) { Snapshot = snapshot; }

		public DataSnapshot Snapshot { get; }
	}
}
