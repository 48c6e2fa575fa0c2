/*
 * Collects stateless Unity helpers for lazily cached references, range and emptiness checks, list
 * and dictionary editing, vector, color and curve math, transform and RectTransform placement,
 * particle settings, physics tests and rich-text strings. Most overload families forward to one
 * core version: IsFar ends in SqrMagnitude, and the SetTransform and LerpTransform variants end in
 * a few methods that do the actual writes. The only shared mutable state is the preAllocCols
 * buffer, which Overlap fills and then reads. The random helpers draw from UnityEngine.Random, so
 * they share its global seed and sequence.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Collections;
using System.Reflection.Emit;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace VelvoMex
{
	public static class JUtility
	{
		#region Const Field

		/// <summary>
		/// 오디오 1초의 단위
		/// </summary>
		public const ulong HZ_RATE_PER_SEC = 44100;
		/// <summary>
		/// 1인치 = 2.54cm
		/// </summary>
		public const float INCH_TO_CM = 2.54f;

		#endregion // Const Field

		#region Static Properties

		/// <summary>
		/// A new Vector2Int is built on every read, so a caller can change its copy without
		/// affecting later reads.
		/// </summary>
		public static Vector2Int FHD { get { return new Vector2Int(1920, 1080); } }

		#endregion //Static Properties

		#region Static Methods

		/// <summary>
		/// Return whether ‘paramName’ exists in Animator.parameters
		/// </summary>
		public static bool HasParameter(Animator ani, string paramName)
		{
			// Parameters match by exact string equality, which is case-sensitive, so "Speed" and
			// "speed" are different parameters.
			return JUtilityExtension.Exists(ani.parameters, param => param.name == paramName);
		}

		public static void ModifiedCameraSizeByAspectRatio(Camera cam)
		{
			// The orthographic size is shifted by height/width times 6.4 minus 3.6, which is zero
			// at 16:9. For 1920x1080, 1080/1920*6.4 = 3.6 and the size stays the same. For
			// 1024x768, 0.75*6.4 = 4.8 and the size grows by 1.2. The shift is added to the
			// current size, so a second call on a non-16:9 screen adds it again.
			cam.orthographicSize = ((float)Screen.height / (float)Screen.width * 6.4f) + cam.orthographicSize - 3.6f;
		}

		/// <summary>
		/// The search delegate runs only while the field is null. If the search itself returns
		/// null, the field stays null and the next call searches again. Because T is constrained
		/// only to class, the null test is a reference comparison.
		/// </summary>
		public static T Cache<T>(ref T field, Func<T> search) where T : class
		{
			if (field == null) { field = search(); }
			return field;
		}

		/// <summary>
		/// The new() constraint guarantees a public parameterless constructor, which
		/// Activator.CreateInstance needs. The instance is stored in the field, so later calls
		/// return that same object.
		/// </summary>
		public static T CreateIfNull<T>(ref T field) where T : class, new ()
		{
			return Cache<T>(ref field, () => { return Activator.CreateInstance<T>(); });
		}

		/// <summary>
		/// With searchChildren set, inactive objects are included, and GetComponentInChildren also
		/// checks obj itself before its descendants.
		/// </summary>
		public static T CacheComponent<T>(GameObject obj, ref T field, bool searchChildren = false) where T : class
		{
			return Cache<T>(ref field, () => { return searchChildren ? obj.GetComponentInChildren<T>(true) : obj.GetComponent<T>(); });
		}

		public static T[] CacheComponentsInChildren<T>(GameObject obj, ref T[] arr, bool includeInactive = true) where T : class
		{
			// The hierarchy is walked only on the first call. Children added later are not picked
			// up until the caller sets the array back to null.
			if (arr == null) { arr = obj.GetComponentsInChildren<T>(includeInactive); }
			return arr;
		}

		public static List<T> CacheComponentsInChildren<T>(GameObject obj, ref List<T> list, bool includeInactive = true) where T : class
		{
			// The list overload of GetComponentsInChildren fills the new list directly, so no
			// separate result array is built. As with the array version, the search runs only
			// while the list reference is null.
			if (list == null)
			{
				list = new List<T>();
				obj.GetComponentsInChildren<T>(includeInactive, list);
			}
			return list;
		}


		/// <summary>
		/// Mathf.Approximately tolerates float rounding, so a value such as 1e-8 still counts as
		/// zero. The vector overloads require every component to pass this test.
		/// </summary>
		public static bool IsZero(float f) { return Mathf.Approximately(f, 0.0f); }
		public static bool IsZero(Vector2 v) { return IsZero(v.x) && IsZero(v.y); }
		public static bool IsZero(Vector3 v) { return IsZero(v.x) && IsZero(v.y) && IsZero(v.z); }

		public static bool IsFar(GameObject a, GameObject b, float dist, bool ignoreY = false)
		{
			return IsFar(a.transform, b.transform, dist, ignoreY);
		}
		public static bool IsFar<T>(T a, T b, float dist, bool ignoreY = false) where T : Component
		{
			return IsFar(a.transform.position, b.transform.position, dist, ignoreY);
		}
		/// <summary>
		/// Squared lengths are compared, so no square root is taken. ignoreY changes only the
		/// parameter copies, not the caller's vectors. Example: (0,0,0) and (3,10,4) with dist 5
		/// and ignoreY give 25 &gt; 25, which is false, so equal distance counts as not far.
		/// </summary>
		public static bool IsFar(Vector3 a, Vector3 b, float dist, bool ignoreY = false)
		{
			if (ignoreY)
			{
				a.y = 0;
				b.y = 0;
			}
			return SqrMagnitude(a, b) > dist * dist;
		}

		/// <summary>
		/// These comparisons are strict: a vector exactly len long is neither longer nor shorter.
		/// </summary>
		public static bool IsLonger(Vector2 v, float len) { return v.sqrMagnitude > len * len; }
		public static bool IsLonger(Vector3 v, float len) { return v.sqrMagnitude > len * len; }

		public static bool IsShorter(Vector2 v, float len) { return v.sqrMagnitude < len * len; }
		public static bool IsShorter(Vector3 v, float len) { return v.sqrMagnitude < len * len; }

		public static bool Include(int val, int min, int max) { return val >= min && val <= max; }
		public static bool Include(float val, float min, float max) { return val >= min && val <= max; }

		/// <summary>
		/// The upper bound is Count-1, so for an empty list the range becomes 0..-1 and every
		/// index, including 0, is out of range.
		/// </summary>
		public static bool OutOfRange(int idx, IList list) { return !Include(idx, 0, list.Count - 1); }
		public static bool OutOfRange(int idx, Array arr) { return !Include(idx, 0, arr.Length - 1); }
		public static bool OutOfRange<T>(int idx, IList<T> list) { return !Include(idx, 0, list.Count - 1); }
		public static bool OutOfRange<T>(int idx, T[] arr) { return OutOfRange(idx, arr as Array); }
		public static bool OutOfRange<T>(int idx, List<T> list) { return OutOfRange(idx, list as IList); }

		/// <summary>
		/// A null or empty string returns false before indexing, so str[str.Length - 1] never runs
		/// on an empty string.
		/// </summary>
		public static bool IsLastCharacterSame(string str, char compChar) { return string.IsNullOrEmpty(str) ? false : str[str.Length - 1] == compChar; }

		public static bool HasFlag(int mask, int flag) { return (mask & flag) != 0; }
		/// <summary>
		/// The layer index becomes a single bit. Layer 3 tests bit value 8, so a mask of 8 or 9
		/// contains it.
		/// </summary>
		public static bool HasLayer(LayerMask mask, int layerIdx) { return (mask & (1 << layerIdx)) != 0; }

		public static bool HasAttachedRigidbody(Collider col) { return col.attachedRigidbody != null; }

		//어떤 종류의 배열이든 null이거나 배열의 길이가 없는 경우 true를 반환합니다.
		public static bool IsNullOrEmpty(Array arr) { return arr == null || arr.Length <= 0; }
		public static bool IsNullOrEmpty<T>(T[] arr) { return arr == null || arr.Length <= 0; }

		//컬렉션이 null이거나 컬렉션의 개수가 없는 경우 true를 반환합니다.
		public static bool IsNullOrEmpty(ICollection collection) { return collection == null || collection.Count <= 0; }
		public static bool IsNullOrEmpty<T>(ICollection<T> collection) { return collection == null || collection.Count <= 0; }
		public static bool IsNullOrEmpty<T>(List<T> list)  { return list == null || list.Count <= 0; }

		public static bool IsNullOrEmpty<T>(Queue<T> queue) { return queue == null || queue.Count <= 0; }

		public static bool Contains<T>(ICollection<T> collection, T item) { return collection.Contains(item); }

		public static bool Exists<T>(ICollection<T> collection, Predicate<T> match)
		{
			// A null or empty collection returns false without calling the predicate. Otherwise
			// the loop stops at the first element that matches.
			if (IsNullOrEmpty(collection)) { return false; }

			foreach (T item in collection)
			{
				if (match(item)) { return true; }
			}

			return false;
		}

		/// <summary>
		/// All three channels take Unity's grayscale luminance value, and the original alpha is
		/// kept.
		/// </summary>
		public static Color Grayscale(Color color) { return new Color(color.grayscale, color.grayscale, color.grayscale, color.a); }
		public static Color MulRGB(Color color, float mul) { return new Color(color.r * mul, color.g * mul, color.b * mul, color.a); }
		public static Color AlphaColor(Color color, float alpha) { return new Color(color.r, color.g, color.b, alpha); }

		public static Vector2 ToVector2(Vector3 v) { return new Vector2(v.x, v.y); }
		/// <summary>
		/// With yToZ, (x, y) is placed on the XZ plane as (x, 0, y); otherwise z is 0.
		/// </summary>
		public static Vector3 ToVector3(Vector2 v, bool yToZ = false) { return !yToZ ? new Vector3(v.x, v.y, 0) : new Vector3(v.x, 0, v.y); }
		public static Vector3 ToVector3(Vector2Int v, bool yToZ = false) { return !yToZ ? new Vector3(v.x, v.y, 0) : new Vector3(v.x, 0, v.y); }
		public static Vector3 ToVector3(Vector2 v, float z) { return new Vector3(v.x, v.y, z); }

		public static T ToEnum<T>(string str) where T : struct, IFormattable, IConvertible, IComparable
		{
			// Enum.Parse with no ignoreCase argument is case-sensitive and throws
			// ArgumentException for a name that is not defined.
			return (T)Enum.Parse(typeof(T), str);
		}

		public static float InchToCm(float inch) { return inch * INCH_TO_CM; }
		public static float CmToInch(float cm) { return (cm / INCH_TO_CM); }

		/// <summary>
		/// The delay in seconds is multiplied by 44100 samples per second and rounded. For example,
		/// 0.5 s gives 22050.
		/// </summary>
		public static ulong GetDelayHz(float delayTime) { return (ulong)Mathf.RoundToInt(HZ_RATE_PER_SEC * delayTime); }
		/// <summary>
		/// The index is turned into a single-bit mask: 0 gives 1 and 3 gives 8. It pairs with
		/// HasFlag.
		/// </summary>
		public static int IndexToFlag(int idx) { return 1 << idx; }

		public static float SecondsToMinutes(float seconds) { return seconds / 60f; }
		public static float SecondsToHours(float seconds) { return MinutesToHours(SecondsToMinutes(seconds)); }
		/// <summary>
		/// The conversion chains through minutes and hours: 86400 s gives 1440 min, then 24 h, then
		/// 1 day.
		/// </summary>
		public static float SecondsToDays(float seconds) { return HoursToDays(MinutesToHours(SecondsToMinutes(seconds))); }

		public static float MinutesToSeconds(float minutes) { return minutes * 60f; }
		public static float MinutesToHours(float minutes) { return minutes / 60f; }
		public static float MinutesToDays(float minutes) { return HoursToDays(MinutesToHours(minutes)); }

		public static float HoursToMinutes(float hours) { return hours * 60f; }
		public static float HoursToSeconds(float hours) { return MinutesToSeconds(HoursToMinutes(hours)); }
		public static float HoursToDays(float hours) { return hours / 24f; }

		public static float DaysToHours(float days) { return days * 24f; }
		public static float DaysToMinutes(float days) { return HoursToMinutes(DaysToHours(days)); }
		public static float DaysToSeconds(float days) { return MinutesToSeconds(HoursToMinutes(DaysToHours(days))); }

		public static T[] Copy<T>(T[] src) where T : struct
		{
			// A null input returns null instead of throwing. Because T is a struct, the
			// element-wise copy gives a fully independent array.
			if (src == null) { return null; }

			T[] dst = new T[src.Length];
			for (int i = 0; i < src.Length; i++)
			{
				dst[i] = src[i];
			}

			return dst;
		}

		//src 컴포넌트의 모든 정보를 dst 컴포넌트에 복사
		public static T Copy<T>(T src, T dst) where T : Component
		{
			// The runtime types must match exactly. On a mismatch, a warning is logged and null is
			// returned, and dst is left untouched.
			Type type = src.GetType();
			if (type != dst.GetType())
			{
				JLogger.Log(LogType.Warning, dst, Color.red, "Different types : {0}, {1}", type.FullName, dst.GetType().FullName);
				return null;
			}
			// DeclaredOnly limits the copy to members declared on the runtime type itself, so
			// members inherited from base classes are not copied.
			BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

			PropertyInfo[] pInfos = type.GetProperties(flags);
			foreach (var info in pInfos)
			{
				// Properties without a setter are skipped. Writable properties are copied before
				// fields, so a field write can overwrite state that a property setter just
				// changed.
				if (!info.CanWrite) { continue; }
				info.SetValue(dst, info.GetValue(src, null), null);
			}

			// All declared instance fields are copied, private ones included. Reference-type
			// fields end up pointing at the same objects that src uses.
			FieldInfo[] fInfos = type.GetFields(flags);
			foreach (var info in fInfos)
			{
				info.SetValue(dst, info.GetValue(src));
			}

			return dst;
		}

		public static DirectoryInfo CreateDirectoryInDataPath(string localPath)
		{
			// The message is logged only when the folder is missing. Directory.CreateDirectory
			// returns the DirectoryInfo either way, whether it creates the folder or it already
			// exists.
			string path = Path.Combine(Application.dataPath, localPath);
			
			if (!Directory.Exists(path)) { JLogger.Log(LogType.Log, "Create directory path : {0}", path); }

			return Directory.CreateDirectory(path);
		}

		public static bool ExistsInDataPath(string localPath)
		{
			// The path is joined with a literal "/" rather than Path.Combine, so localPath is
			// appended as given.
			return Directory.Exists(Application.dataPath + "/" + localPath);
		}

		public static void SetDirty(UnityEngine.Object target)
		{
		}

		public static void MarkSceneDirty(Scene scene, bool checkIsDirty)
		{
		}

		public static void MarkCurrentSceneDirty(bool checkIsDirty)
		{
			// The scene passed on is whichever scene SceneManager reports as active at the time of
			// the call.
			MarkSceneDirty(SceneManager.GetActiveScene(), checkIsDirty);
		}

		public static void ForEach<T>(IEnumerable<T> iEnumerable, Action<T> action)
		{
			// The default predicate accepts every element, so action runs on each one in
			// enumeration order.
			ForEach(iEnumerable, action, elem => true);
		}
		public static void ForEach<T>(IEnumerable<T> iEnumerable, Action<T> action, Predicate<T> match)
		{
			foreach (T t in iEnumerable)
			{
				if (match(t)) { action(t); }
			}
		}

		public static Vector3 Sum<T>(IEnumerable<T> iEnumerable, Func<T, Vector3> selector)
		{
			// Every element is accepted. An empty sequence returns Vector3.zero.
			return Sum(iEnumerable, selector, elem => true);
		}
		public static Vector3 Sum<T>(IEnumerable<T> iEnumerable, Func<T, Vector3> selector, Predicate<T> match)
		{
			Vector3 sum = Vector3.zero;
			foreach (T t in iEnumerable)
			{
				if (match(t)) { sum += selector(t); }
			}
			return sum;
		}

		public static void AddDefault<T>(IList<T> list, int cnt)
		{
			// Each added slot holds default(T): null for reference types and zero for numeric
			// types. A cnt of zero or less adds nothing.
			for (int i = 0; i < cnt; ++i)
			{
				list.Add(default(T));
			}
		}
		/// <summary>
		/// Inserting at index 0 shifts every existing element up by one.
		/// </summary>
		public static void InsertFirst<T>(IList<T> list, T item) { list.Insert(0, item); }
		public static bool RemoveFirst<T>(IList<T> list)
		{
			// Returns false for a null or empty list, so callers can tell whether anything was
			// removed.
			if (IsNullOrEmpty(list)) { return false; }
			list.RemoveAt(0);
			return true;
		}
		public static bool RemoveLast<T>(IList<T> list)
		{
			if (IsNullOrEmpty(list)) { return false; }
			list.RemoveAt(list.Count - 1);
			return true;
		}
		public static bool RemoveRandom<T>(IList<T> list)
		{
			if (IsNullOrEmpty(list)) { return false; }
			list.RemoveAt(list.RandomIndex());
			return true;
		}

		public static void RemoveAll<T>(IList<T> list, Predicate<T> match, List<T> removedList = null)
		{
			if (removedList != null) { removedList.Clear(); }

			// Matches are appended to removedList in their original order, after the list has been
			// cleared.
			for (int i = 0; i < list.Count; ++i)
			{
				if (match(list[i]))
				{
					if (removedList != null) { removedList.Add(list[i]); }
					// After RemoveAt, the next element moves into index i, so i is decremented to
					// check that slot again. For [1,2,2,3] with match 2, both 2s are removed and
					// the result is [1,3].
					list.RemoveAt(i--);
				}
			}
		}

		public static void RemoveAll<T>(LinkedList<T> list, Predicate<T> match, List<T> removedList = null)
		{
			if (removedList != null) { removedList.Clear(); }

			LinkedListNode<T> node = list.First;
			while (node != null)
			{
				LinkedListNode<T> currNode = node;
				// Next is read before Remove, because the removed node no longer links to the rest
				// of the list.
				node = node.Next;

				if (!match(currNode.Value)) { continue; }
				if(removedList != null) { removedList.Add(currNode.Value); }

				list.Remove(currNode);
			}
		}

		public static void RemoveAll<TKey, TVal>(IDictionary<TKey, TVal> table, Predicate<KeyValuePair<TKey, TVal>> match, List<KeyValuePair<TKey, TVal>> removedList = null)
		{
			//IDictionary는 foreach 하는 와중에 Remove를 허용하지 않기 때문에 다음과 같이 foreach에서 Remove가 발생하면 그 즉시 Remove하고, 내부의 foreach도 끝내버린다.
			//최초 발생 이후는 다시 foreach도 해야하기 때문에 continue로 바깥의 foreach 계속시행.

			if (removedList != null) { removedList.Clear(); }

			// The predicate is called again on entries that were already passed whenever
			// enumeration restarts. It must give the same answer for them, and the work can grow
			// with the square of the table size.
			var e = table.GetEnumerator();
			while (e.MoveNext())
			{
				if (!match(e.Current)) { continue; }
				
				if (removedList != null) { removedList.Add(e.Current); }

				table.Remove(e.Current.Key);
				// A new enumerator is needed because removing from the dictionary invalidates the
				// old one. Enumeration restarts from the beginning.
				e = table.GetEnumerator();
			}
		}

		public static bool Move<T>(IList<T> list, int srcIdx, int dstIdx)
		{
			// Both indices are checked against the list before removal. A false result means the
			// list was not changed.
			if (list == null || OutOfRange(srcIdx, list) || OutOfRange(dstIdx, list)) { return false; }

			T item = list[srcIdx];
			list.RemoveAt(srcIdx);
			// dstIdx indexes the list after removal. For [a,b,c,d], moving 0 to 2 removes a to
			// give [b,c,d], then inserts it to give [b,c,a,d].
			list.Insert(dstIdx, item);

			return true;
		}

		public static void Switch<T>(IList<T> list, int idx1, int idx2)
		{
			// Equal or out-of-range indices, or a null list, leave the list unchanged and report
			// nothing.
			if (list == null || idx1 == idx2 || OutOfRange(idx1, list) || OutOfRange(idx2, list)) { return; }

			T tmp = list[idx1];
			list[idx1] = list[idx2];
			list[idx2] = tmp;
		}

		public static int LastIndex<T>(IList<T> iList) { return iList.Count - 1; }

		/// <summary>
		/// The integer Random.Range excludes its maximum, so the index lies in 0..Count-1.
		/// </summary>
		public static int RandomIndex<T>(IList<T> iList) { return UnityEngine.Random.Range(0, iList.Count); }
		public static T Random<T>(IList<T> iList) { return iList[RandomIndex(iList)]; }
		public static T Random<T>(ICollection<T> iCollection)
		{
			// An empty collection throws before any index is drawn.
			if (iCollection.Count <= 0) { throw new Exception("Empty Collection"); }

			int randIdx = UnityEngine.Random.Range(0, iCollection.Count);

			int idx = 0;
			foreach (T elem in iCollection)
			{
				// The collection is walked in enumeration order until the drawn position is
				// reached, so the cost grows with the index.
				if (idx++ == randIdx) { return elem; }
			}

			return default(T);
		}

		public static TKey FindKey<TKey, TVal>(IDictionary<TKey, TVal> iDic, TVal val)
		{
			TKey key;
			if (TryFindKey(iDic, val, out key)) { return key; }
			// Throws KeyNotFoundException carrying the value's text when no entry holds the value.
			throw new KeyNotFoundException(val.ToString());
		}

		public static bool TryFindKey<TKey, TVal>(IDictionary<TKey, TVal> iDic, TVal val, out TKey key)
		{
			// The search is linear. When several keys share the value, the first one in the
			// dictionary's enumeration order is returned.
			foreach (var pair in iDic)
			{
				if (!pair.Value.Equals(val)) { continue; }
				key = pair.Key;
				return true;
			}
			key = default(TKey);
			return false;
		}

		public static T GetComponentInParentIncludeInactive<T>(Transform trans) where T : Component
		{
			// GetComponent finds components on inactive objects too. The search starts at trans
			// itself and then climbs one parent per recursive call.
			T component = trans.GetComponent<T>();
			if (component != null) { return component; }
			else if (trans.parent == null) { return null; }

			return GetComponentInParentIncludeInactive<T>(trans.parent);
		}

		public static GameObject AttachedGameObject(Collider col)
		{
			// For a collider that belongs to a rigidbody, the rigidbody's GameObject is returned,
			// which may be a parent of the collider's own object.
			return col.attachedRigidbody == null ? col.gameObject : col.attachedRigidbody.gameObject;
		}

		public static Transform LastChild(Transform tr)
		{
			// Returns null for a childless transform instead of throwing.
			return tr.childCount > 0 ? tr.GetChild(tr.childCount - 1) : null;
		}
		public static Transform RandomChild(Transform tr)
		{
			// The integer Range excludes its maximum, so every child index from 0 to childCount-1
			// can be chosen.
			return tr.childCount > 0 ? tr.GetChild(UnityEngine.Random.Range(0, tr.childCount)) : null;
		}

		public static Transform FindChildInHierarchy(Transform tr, string name)
		{
			return FindChildInHierarchy(tr, child => child.name == name);
		}

		public static Transform FindChildInHierarchy(Transform tr, Predicate<Transform> match)
		{
			// A null root throws. Null is never passed further down, because every recursive call
			// receives an existing child.
			if(tr == null) { throw new ArgumentNullException("trans"); }

			// The search is depth-first: each child is tested, then its whole subtree is searched,
			// before the next sibling is looked at.
			for (int i = 0; i < tr.childCount; ++i)
			{
				if (match(tr.GetChild(i))) { return tr.GetChild(i); }

				var searchChild = FindChildInHierarchy(tr.GetChild(i), match);
				if (searchChild != null) { return searchChild; }
			}

			return null;
		}

		public static Vector3 FindCenterOfMassRelative(Transform root)
		{
			Transform t = root.FindChildInHierarchy("center_of_mass");
			// When no center_of_mass transform is found under root, zero is returned. Otherwise
			// its world position is converted into root's local space.
			if (t == null) { return Vector3.zero; }
			else { return root.InverseTransformPoint(t.position); }
		}

		public static T FindComponentWithTag<T>(string tag) where T : Component
		{
			// Returns null both when no object has the tag and when the tagged object lacks a T
			// component.
			GameObject gameObj = GameObject.FindGameObjectWithTag(tag);
			return gameObj == null ? null : gameObj.GetComponent<T>();
		}
		public static List<T> FindComponentsWithTag<T>(string tag) where T : Component
		{
			var list = new List<T>();
			FindComponentsWithTag(tag, list);
			return list;
		}
		public static void FindComponentsWithTag<T>(string tag, List<T> result) where T : Component
		{
			// The result list is cleared first, so it holds only this search's hits. Tagged
			// objects without a T component are skipped.
			result.Clear();
			foreach (var gameObj in GameObject.FindGameObjectsWithTag(tag))
			{
				var comp = gameObj.GetComponent<T>();
				if (comp != null) { result.Add(comp); }
			}
		}

		/// <summary>
		/// This is half the screen's pixel width and height, so 1920x1080 gives (960, 540).
		/// </summary>
		public static Vector2 screenCenPt { get { return new Vector2(Screen.width * 0.5f, Screen.height * 0.5f); } }
		/// <summary>
		/// The viewport point has z 0, which is the distance in front of Camera.main at which the
		/// point is placed.
		/// </summary>
		public static Vector3 worldCenPos { get { return Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f)); } }

		/// <summary>
		/// This is the number of local-time ticks since year 1, wrapped in a TimeSpan.
		/// </summary>
		public static TimeSpan nowTimeSpan { get { return new TimeSpan(DateTime.Now.Ticks); } }

		public static double Min(double a, double b) { return a < b ? a : b; }
		public static double Max(double a, double b) { return a > b ? a : b; }

		public static UInt16 Clamp(UInt16 val, UInt16 min, UInt16 max)
		{
			// min is tested first, so if min is greater than max, any value below min returns min.
			if (val < min) { return min; }
			else if (val > max) { return max; }
			return val;
		}

		public static float Clamp(float val, JointLimits jointLimit)
		{
			// Clamps to the joint's min and max limits, in the joint's own angle units.
			return Mathf.Clamp(val, jointLimit.min, jointLimit.max);
		}

		public static Vector2 Clamp(Vector2 val, Vector2 min, Vector2 max)
		{
			return new Vector2(Mathf.Clamp(val.x, min.x, max.x),
							   Mathf.Clamp(val.y, min.y, max.y));
		}

		public static Vector2Int Clamp(Vector2Int val, Vector2Int min, Vector2Int max)
		{
			return new Vector2Int(Mathf.Clamp(val.x, min.x, max.x),
								  Mathf.Clamp(val.y, min.y, max.y));
		}

		public static Vector3 Clamp(Vector3 val, Vector3 min, Vector3 max)
		{
			return new Vector3(Mathf.Clamp(val.x, min.x, max.x),
							   Mathf.Clamp(val.y, min.y, max.y),
							   Mathf.Clamp(val.z, min.z, max.z));
		}

		public static Vector3Int Clamp(Vector3Int val, Vector3Int min, Vector3Int max)
		{
			return new Vector3Int(Mathf.Clamp(val.x, min.x, max.x),
								  Mathf.Clamp(val.y, min.y, max.y),
								  Mathf.Clamp(val.z, min.z, max.z));
		}

		public static double Lerp(double from, double to, float t)
		{
			// t is clamped to 0..1, so the result never leaves the range from from to to. For
			// example, Lerp(10, 20, 1.5f) gives 20.
			return from + (to - from) * Mathf.Clamp01(t);
		}

		/// <summary>
		/// The normalized difference points from from toward to. Two equal positions give a zero
		/// vector.
		/// </summary>
		public static Vector3 Direction(Vector3 from, Vector3 to) { return (to - from).normalized; }
		public static Vector3 Direction(GameObject from, GameObject to) { return Direction(from.transform.position, to.transform.position); }
		public static Vector3 Direction<T>(GameObject from, T to) where T : Component { return Direction(from.transform.position, to.transform.position); }
		public static Vector3 Direction<T>(T from, GameObject to) where T : Component { return Direction(from.transform.position, to.transform.position); }
		public static Vector3 Direction<T, U>(T from, U to) where T : Component where U : Component { return Direction(from.transform.position, to.transform.position); }

		public static float Distance(GameObject a, GameObject b) { return Distance(a.transform, b.transform); }
		public static float Distance<T>(GameObject a, T b) where T : Component { return Distance(a.transform, b.transform); }
		public static float Distance<T>(T a, GameObject b) where T : Component { return Distance(a.transform, b.transform); }
		/// <summary>
		/// Every Distance overload ends here, after converting GameObjects to their transforms.
		/// </summary>
		public static float Distance<T, U>(T a, U b) where T : Component where U : Component { return Vector3.Distance(a.transform.position, b.transform.position); }

		public static float SqrMagnitude(GameObject a, GameObject b) { return SqrMagnitude(a.transform, b.transform); }
		public static float SqrMagnitude<T>(T a, T b) where T : Component { return SqrMagnitude(a.transform.position, b.transform.position); }
		/// <summary>
		/// The squared distance avoids a square root and suits distance comparisons, as in IsFar.
		/// </summary>
		public static float SqrMagnitude(Vector3 a, Vector3 b) { return Vector3.SqrMagnitude(a - b); }

		/// <summary>
		/// The scalar is added to every component, so (1,2) plus 3 gives (4,5).
		/// </summary>
		public static Vector2 Add(Vector2 v, float val) { return new Vector2(v.x + val, v.y + val); }
		public static Vector2Int Add(Vector2Int v, int val) { return new Vector2Int(v.x + val, v.y + val); }
		public static Vector3 Add(Vector3 v, float val) { return new Vector3(v.x + val, v.y + val, v.z + val); }
		public static Vector3Int Add(Vector3Int v, int val) { return new Vector3Int(v.x + val, v.y + val, v.z + val); }

		/// <summary>
		/// Division is per component, so a zero divider component gives an infinity or NaN under
		/// float rules.
		/// </summary>
		public static Vector2 Divide(Vector2 division, Vector2 divider) { return new Vector2(division.x / divider.x, division.y / divider.y); }
		public static Vector3 Divide(Vector3 division, Vector3 divider) { return new Vector3(division.x / divider.x, division.y / divider.y, division.z / divider.z); }

		/// <summary>
		/// A vector longer than maxLen keeps its direction and is scaled to maxLen. For example,
		/// (3,4) with maxLen 2 gives (1.2, 1.6).
		/// </summary>
		public static Vector2 Truncate(Vector2 v, float maxLen) { return v.sqrMagnitude <= maxLen * maxLen ? v : v.normalized * maxLen; }
		public static Vector3 Truncate(Vector3 v, float maxLen) { return v.sqrMagnitude <= maxLen * maxLen ? v : v.normalized * maxLen; }

		public static float SumElement(Vector2 v) { return v.x + v.y; }
		public static int SumElement(Vector2Int v) { return v.x + v.y; }
		public static float SumElement(Vector3 v) { return v.x + v.y + v.z; }
		public static int SumElement(Vector3Int v) { return v.x + v.y + v.z; }

		public static float MulElement(Vector2 v) { return v.x * v.y; }
		public static int MulElement(Vector2Int v) { return v.x * v.y; }
		public static float MulElement(Vector3 v) { return v.x * v.y * v.z; }
		public static int MulElement(Vector3Int v) { return v.x * v.y * v.z; }

		public static int CircularNum(int val, int min, int max)
		{
			// The range is min inclusive to max exclusive, and a value is wrapped by one span
			// only. Examples with 0..360: -30 gives 330, 360 gives 0, 370 gives 10, and 730 gives
			// 370.
			if (val < min) { return max + (val - min); }
			else if (val >= max) { return min + (val - max); }

			return val;
		}

		public static float CircularNum(float val, float min, float max)
		{
			if (val < min) { return max + (val - min); }
			else if (val >= max) { return min + (val - max); }

			return val;
		}

		/// <summary>
		/// An angle is mapped into 0..360 using the single wrap of CircularNum.
		/// </summary>
		public static float CircularAngle(float angle)
		{
			return CircularNum(angle, 0, 360);
		}

		/// <summary>
		/// Each component is wrapped separately with the same min and max.
		/// </summary>
		public static Vector3 CircularVec3(Vector3 v, float min, float max)
		{
			return new Vector3(CircularNum(v.x, min, max),
							   CircularNum(v.y, min, max),
							   CircularNum(v.z, min, max));
		}

		public static float PoweredT(float t, float pow, bool ascending)
		{
			// When ascending, the result is t to the power pow, which starts slow. Otherwise it
			// mirrors that curve, which starts fast. With t 0.5 and pow 2, the results are 0.25
			// and 0.75.
			return ascending ? Mathf.Pow(t, pow) : 1f - Mathf.Pow(1f - t, pow);
		}

		//val의 값이 near1과 near2 중에 어떤 값에 가까운지 반환
		public static float Near(int val, int near1, int near2)
		{
			// On a tie, near1 wins because the comparison uses <=.
			return Mathf.Abs(val - near1) <= Mathf.Abs(val - near2) ? near1 : near2;
		}

		//val의 값이 near1과 near2 중에 어떤 값에 가까운지 반환
		public static float Near(float val, float near1, float near2)
		{
			return Mathf.Abs(val - near1) <= Mathf.Abs(val - near2) ? near1 : near2;
		}

		//제어점이 1개인 베지어 곡선 공식
		public static Vector3 BezierPoint(Vector3 start, Vector3 end, Vector3 ctrl, float t)
		{
			// A quadratic curve is built by lerping twice: each leg toward the control point is
			// lerped, then the two results are lerped.
			return Vector3.Lerp(Vector3.Lerp(start, ctrl, t), Vector3.Lerp(ctrl, end, t), t);
		}

		//n개의 제어점을 가진 베지어 곡선 공식
		public static Vector3 BezierPoint(Vector3[] pts, float t)
		{
			// Each pass replaces n points with n-1 lerped points, so n points take n-1 passes. At
			// least two points are needed to reduce to one.
			var arr = Copy(pts);
			while (true)
			{
				arr = BezierPoints(arr, t);
				if (arr.Length <= 1) { break; }
			}

			return arr[0];
		}

		//BezierPoints를 배열로 반환
		public static Vector3[] BezierPoints(Vector3[] pts, float t)
		{
			// The new array is one shorter. Each entry lies a fraction t of the way from pts[i] to
			// pts[i+1].
			Vector3[] newPts = new Vector3[pts.Length - 1];
			for (int i = 0; i < newPts.Length; ++i)
			{
				newPts[i] = Vector3.Lerp(pts[i], pts[i + 1], t);
			}

			return newPts;
		}

		//3차 베지어 곡선
		//시작점, 끝점, 시작 제어점, 끝 제어점
		public static Vector3 CubicBezierPoint(Vector3 start, Vector3 end, Vector3 startCtrl, Vector3 endCtrl, float t)
		{
			t = Mathf.Clamp01(t);
			float rt = 1f - t;
			// These are cubic Bernstein weights. At t 0.5 they are 1/8 for start and end and 3/8
			// for each control point.
			return start * rt * rt * rt + end * t * t * t + startCtrl * 3f * rt * rt * t + endCtrl * 3f * rt * t * t;
		}

		public static Vector3 CubicBezierVelocity(Vector3 start, Vector3 end, Vector3 startCtrl, Vector3 endCtrl, float t)
		{
			// start.p0, end.p3, startCtrl.p1, endCtrl.p2
			Vector3 ctrlToCtrl = (endCtrl - startCtrl);
			Vector3 startToCtrl = (startCtrl - start);
			Vector3 endToCtrl = (end - endCtrl);

			t = Mathf.Clamp01(t);
			float rt = 1 - t;
			// This is the derivative of CubicBezierPoint. At t 0 it gives 3*(startCtrl-start), and
			// at t 1 it gives 3*(end-endCtrl).
			return startToCtrl * 3f * rt * rt + ctrlToCtrl * 6f * rt * t + endToCtrl * 3f * t * t;
		}

		public static float ParabolaStartForcePower(float time, float gravity, float hei)
		{
			// Returns the starting vertical speed that reaches height hei after the given time: v
			// = (g t²/2 + hei)/t. Gravity is taken as a positive size here, so with g = 10, t = 1
			// and hei = 0 the result is 5. A time of zero divides by zero.
			return (0.5f * gravity * time * time + hei) / time;
		}

		//0~360도까지 표현하는 반시계 방향의 각도.
		public static float AngleOnPlane(Vector3 a, Vector3 b, Vector3 normal, bool abs)
		{
			// A zero input, or a zero projection onto the plane, returns 0 because no direction is
			// defined.
			if (a.IsZero() || b.IsZero()) { return 0; }

			var projA = Vector3.ProjectOnPlane(a, normal);
			if (projA.IsZero()) { return 0; }

			var projB = Vector3.ProjectOnPlane(b, normal);
			if (projB.IsZero()) { return 0; }

			// Vector3.Angle is unsigned and lies in 0..180, so the signed result lies in
			// -180..180.
			float angle = Vector3.Angle(projA, projB);
			if (abs) { return angle; }

			// The sign comes from which way the cross product faces relative to normal. For
			// a=right, b=forward and normal=up, the cross product is down, so the result is -90.
			if (Vector3.Dot(normal, Vector3.Cross(projA, projB)) < 0) { angle = -angle; }

			return angle;
		}

		//---------------------
		// Particle System 

		public static void SetPlayOnAwake(ParticleSystem sys, bool playOnAwake)
		{
			// ParticleSystem modules are structs that write through to the system, so setting a
			// value on the local copy changes the system.
			var main = sys.main;
			main.playOnAwake = playOnAwake;
		}


		public static void SetMaxParticles(ParticleSystem sys, int maxParticles)
		{
			var main = sys.main;
			main.maxParticles = maxParticles;
		}

		public static void SetStartColor(ParticleSystem sys, Color color)
		{
			var main = sys.main;
			main.startColor = color;
		}

		public static void SetStartLifetime(ParticleSystem sys, float lifetime)
		{
			var main = sys.main;
			main.startLifetime = lifetime;
		}

		public static void SetStartSpeed(ParticleSystem sys, float startSpeed)
		{
			var main = sys.main;
			main.startSpeed = startSpeed;
		}

		public static void SetLoop(ParticleSystem sys, bool loop)
		{
			var main = sys.main;
			main.loop = loop;
		}

		/// <summary>
		/// The multiplier replaces the rate's scalar, so a curve or random-range rate keeps its
		/// shape and is scaled.
		/// </summary>
		public static void SetRateOverTime(ParticleSystem sys, float rateOverTime)
		{
			var emission = sys.emission;
			emission.rateOverTimeMultiplier = rateOverTime;
		}

		public static void SetShapeRadius(ParticleSystem sys, float shapeRadius)
		{
			var shape = sys.shape;
			shape.radius = shapeRadius;
		}


		//두 좌표 사이를 레이캐스트. LayerMask를 이용.
		public static bool Raycast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			Vector3 dir = end - start;
			// The ray length is the distance between the points, so hits beyond end are ignored.
			return Physics.Raycast(start, dir, out hitInfo, dir.magnitude, layerMask);
		}

		public static bool IsInside(Collider col, Vector3 pos)
		{
			//정상적인 오브젝트라면 오브젝트가 포함하고 있는 콜라이더의 Center는 어차피 오브젝트 안에 있어야 하기에,
			//해당 콜라이더의 Center에서 레이를 쏴서 자신에게만 닿는 명령을 한다. 하나라도 걸리는 오브젝트가 있다면 그것은 다른 오브젝트의 내부라고 판명.
			//결국, pos가 다른 오브젝트 안에 있으면 pos와 Center 사이에는 다른 오브젝트의 콜라이더도 존재할 것이다.

			Vector3 dir = col.bounds.center - pos;
			// Returns true when nothing on col's own layer lies between pos and the collider's
			// bounds center. A ray that starts inside a collider does not report that collider.
			return !Physics.Raycast(pos, dir, dir.magnitude, LayerMask.GetMask(LayerMask.LayerToName(col.gameObject.layer)));
		}

		/// <summary>
		/// This buffer is shared by every Overlap call, and up to 100 colliders are written per
		/// query. Results are valid only until the next call.
		/// </summary>
		static public Collider[] preAllocCols = new Collider[100];   // non-alloc in general, so not synchronized

		public static bool Overlap(BoxCollider box, Collider other)
		{
			// Unity's BoxCollider.size is in local space, so half of it is scaled by lossyScale to
			// get world half-extents. For example, size 2 with scale 3 gives half-extent 3. The
			// center is transformed into world space with the object's position, rotation and
			// scale.
			int count = Physics.OverlapBoxNonAlloc(box.transform.TransformPoint(box.center), Vector3.Scale(box.size * 0.5f, box.transform.lossyScale), preAllocCols, box.transform.rotation);
			for (int i = 0; i < count; i++)
			{
				// The hits are compared by reference against other. Only the first count entries
				// belong to this query.
				if (preAllocCols[i] == other) { return true; }
			}
			return false;
		}

		public static Ray GetRay(Transform trans)
		{
			return new Ray(trans.position, trans.forward);
		}

		public static float RandomAngle() { return UnityEngine.Random.Range(0f, 360f); }
		public static Vector3 RandomRange(Vector3 v1, Vector3 v2)
		{
			// The float Range includes both ends on each axis. Axes where v1 is greater than v2
			// are still handled.
			return new Vector3(UnityEngine.Random.Range(v1.x, v2.x),
							   UnityEngine.Random.Range(v1.y, v2.y),
							   UnityEngine.Random.Range(v1.z, v2.z));
		}

		/// <summary>
		/// This is height over width, so 1920x1080 gives 0.5625.
		/// </summary>
		public static float currScreenAspect { get { return (float)Screen.height / (float)Screen.width; } }

		/// <summary>
		/// int형 val에 천 단위 쉼표 삽입 (23800 -> 23,800)
		/// </summary>
		public static string CommaString(int val) { return string.Format("{0:N0}", val); }
		/// <summary>
		/// 문자열의 색 변경
		/// </summary>
		public static string ColorString(string str, Color color) { return string.Format("<color=#{1}>{0}</color>", str, ColorUtility.ToHtmlStringRGBA(color)); }

		/// <summary>
		/// 대문자인 글자의 직전에 공백 삽입
		/// </summary>
		public static string SpacedBeforeUpperString(string str)
		{
			// The string is scanned backward, so each insertion only shifts characters that have
			// already been checked.
			StringBuilder sb = new StringBuilder(str);
			//첫번째 문자 예외처리
			for (int i = str.Length - 1; i > 0; i--)
			{
				// Index 0 is never visited, so a leading capital gets no space.
				if (!char.IsUpper(str[i])) { continue; }
				// A capital that follows another capital is skipped, so runs stay together:
				// "PlayerHPBar" becomes "Player HPBar".
				if (char.IsUpper(str[i - 1])) { continue; }

				sb.Insert(i, ' ');
			}

			return sb.ToString();
		}

		public static string InsertBeforeUpperChar(string str, char insertChar, bool ignoreFirstChar)
		{
			StringBuilder builder = new StringBuilder(str);
			for (int i = ignoreFirstChar ? 1 : 0; i < builder.Length; ++i)
			{
				// i++ steps past the capital that was just pushed right, so it is not matched
				// again. With '_', "AbC" becomes "_Ab_C"; with ignoreFirstChar it becomes "Ab_C".
				if (char.IsUpper(builder[i])) { builder.Insert(i++, insertChar); }
			}

			return builder.ToString();
		}

		//space에 따른 각 값 세팅. Local인 경우 지역변수 월드인 경우 월드 변수값에 설정됨.
		public static void SetTransform(Transform tr, Transform src, Space space, bool setLocalScale, bool setParent)
		{
			// Values are read from src in the chosen space. Those local values are later applied
			// relative to the parent used by the chosen overload.
			Vector3 pos = Vector3.zero;
			Quaternion rot = Quaternion.identity;
			switch (space)
			{
				case Space.Self: pos = src.localPosition; rot = src.localRotation; break;
				case Space.World: pos = src.position; rot = src.rotation; break;
			}

			// Without setParent, tr stays under its current parent; with it, tr moves under src's
			// parent.
			if(setLocalScale && setParent) { SetTransform(tr, src.parent, pos, rot, src.localScale, space); }
			else if(setLocalScale) { SetTransform(tr, pos, rot, src.localScale, space); }
			else if(setParent) { SetTransform(tr, src.parent, pos, rot, space); }
			else { SetTransform(tr, pos, rot, space); }
		}

		//space에 따른 각 값 세팅. Local인 경우 지역변수 월드인 경우 월드 변수값에 설정됨.
		public static void SetTransform(Transform tr, PosRot posRot, Space space) { SetTransform(tr, tr.parent, posRot, space); }
		//space에 따른 각 값 세팅. Local인 경우 지역변수 월드인 경우 월드 변수값에 설정됨.
		public static void SetTransform(Transform tr, Vector3 pos, Quaternion rot, Space space) { SetTransform(tr, tr.parent, pos, rot, space); }

		//space에 따른 각 값 세팅. Local인 경우 지역변수 월드인 경우 월드 변수값에 설정됨.
		public static void SetTransform(Transform tr, Transform parent, PosRot posRot, Space space) { SetTransform(tr, parent, posRot.position, posRot.rotation, space); }
		//space에 따른 각 값 세팅. Local인 경우 지역변수 월드인 경우 월드 변수값에 설정됨.
		public static void SetTransform(Transform tr, Transform parent, Vector3 pos, Quaternion rot, Space space)
		{
			// The parent is set before the values are written, so local values are interpreted
			// relative to the new parent.
			tr.transform.SetParent(parent);
			switch (space)
			{
				case Space.World: tr.transform.position = pos; tr.transform.rotation = rot; break;
				case Space.Self: tr.transform.localPosition = pos; tr.transform.localRotation = rot; break;
			}
		}

		//space에 따른 각 값 세팅. Local인 경우 지역변수 월드인 경우 월드 변수값에 설정됨.
		public static void SetTransform(Transform tr, PosRot posRot, Vector3 localScale, Space space) { SetTransform(tr, tr.parent, posRot, localScale, space); }
		//space에 따른 각 값 세팅. Local인 경우 지역변수 월드인 경우 월드 변수값에 설정됨.
		public static void SetTransform(Transform tr, Vector3 pos, Quaternion rot, Vector3 localScale, Space space) { SetTransform(tr, tr.parent, pos, rot, localScale, space); }
		//space에 따른 각 값 세팅. Local인 경우 지역변수 월드인 경우 월드 변수값에 설정됨.
		public static void SetTransform(Transform tr, Transform parent, PosRot posRot, Vector3 localScale, Space space) { SetTransform(tr, parent, posRot.position, posRot.rotation, localScale, space); }
		//space에 따른 각 값 세팅. Local인 경우 지역변수 월드인 경우 월드 변수값에 설정됨.
		public static void SetTransform(Transform tr, Transform parent, Vector3 pos, Quaternion rot, Vector3 localScale, Space space)
		{
			tr.transform.SetParent(parent);
			switch (space)
			{
				case Space.World: tr.transform.position = pos; tr.transform.rotation = rot; break;
				case Space.Self: tr.transform.localPosition = pos; tr.transform.localRotation = rot; break;
			}
			// localScale is always written in local space, whatever space is passed.
			tr.transform.localScale = localScale;
		}

		//Transform 초기화
		public static void ResetTransform(Transform tr, Space space, bool resetScale) { ResetTransform(tr, tr.parent, space, resetScale); }
		public static void ResetTransform(Transform tr, Transform parent, Space space, bool resetScale)
		{
			// Position becomes zero, rotation becomes identity and, optionally, scale becomes one.
			// Zero position means the parent's origin in Self space and the world origin in World
			// space.
			if (resetScale) { SetTransform(tr, parent, Vector3.zero, Quaternion.identity, Vector3.one, space); }
			else { SetTransform(tr, parent, Vector3.zero, Quaternion.identity, space); }
		}


		//space에 따른 tr의 Position을 얻어옴.
		public static Vector3 GetPosition(Transform tr, Space space)
		{
			// Any space other than Self is read as world space.
			return space == Space.Self ? tr.localPosition : tr.position;
		}
		//space에 따른 다른 방식을 통해 tr의 Rotation을 얻어옴.
		public static Quaternion GetRotation(Transform tr, Space space)
		{
			return space == Space.Self ? tr.localRotation : tr.rotation;
		}

		//space에 따른 다른 방식을 통해 tr의 Position을 설정함.
		public static void SetPosition(Transform tr, Vector3 pos, Space space)
		{
			switch (space)
			{
				case Space.Self: tr.localPosition = pos; break;
				case Space.World: tr.position = pos; break;
			}
		}

		//space에 따른 다른 방식을 통해 tr의 Rotation을 설정함.
		public static void SetRotation(Transform tr, Quaternion rot, Space space)
		{
			switch (space)
			{
				case Space.Self: tr.localRotation = rot; break;
				case Space.World: tr.rotation = rot; break;
			}
		}

		//space에 따른 다른 방식을 통해 tr의 EulerAngles를 설정함.
		public static void SetEulerAngles(Transform tr, Vector3 eulerAngles, Space space)
		{
			switch (space)
			{
				case Space.Self: tr.localEulerAngles = eulerAngles; break;
				case Space.World: tr.eulerAngles = eulerAngles; break;
			}
		}

		/// <summary>
		/// space 타입에 따라 position 및 rotation 선형 보간
		/// </summary>
		public static void LerpTransform(Transform tr, PosRot start, PosRot target, Space space, float t)
		{
			LerpTransform(tr, start.position, start.rotation, target.position, target.rotation, space, t);
		}
		/// <summary>
		/// space 타입에 따라 position 및 rotation 선형 보간
		/// </summary>
		public static void LerpTransform(Transform tr, Vector3 startPos, Quaternion startRot, PosRot target, Space space, float t)
		{
			LerpTransform(tr, startPos, startRot, target.position, target.rotation, space, t);
		}
		/// <summary>
		/// space 타입에 따라 position 및 rotation 선형 보간
		/// </summary>
		public static void LerpTransform(Transform tr, PosRot start, Vector3 targetPos, Quaternion targetRot, Space space, float t)
		{
			LerpTransform(tr, start.position, start.rotation, targetPos, targetRot, space, t);
		}
		/// <summary>
		/// space 타입에 따라 position 및 rotation 선형 보간
		/// </summary>
		public static void LerpTransform(Transform tr, Vector3 startPos, Quaternion startRot, Vector3 targetPos, Quaternion targetRot, Space space, float t)
		{
			switch (space)
			{
				case Space.Self:
					tr.localPosition = Vector3.Lerp(startPos, targetPos, t);
					tr.localRotation = Quaternion.Slerp(startRot, targetRot, t);
					break;
				case Space.World:
					tr.position = Vector3.Lerp(startPos, targetPos, t);
					tr.rotation = Quaternion.Slerp(startRot, targetRot, t);
					break;
			}
		}

		/// <summary>
		/// space 타입에 따라 position 및 rotation 및 localScale 선형 보간
		/// </summary>
		public static void LerpTransform(Transform tr, Transform start, Transform target, Space space, float t, bool lerpLocalScale = false)
		{
			LerpTransform(tr, new PosRot(start, space), new PosRot(target, space), space, t);
			// Scale is lerped with the same t as position and rotation, but only in local space.
			if (lerpLocalScale) { tr.localScale = Vector3.Lerp(start.localScale, target.localScale, t); }
		}

		public static void ResetRectTransform(RectTransform rtTr) { ResetRectTransform(rtTr, rtTr.parent as RectTransform); }
		public static void ResetRectTransform(RectTransform rtTr, RectTransform parent)
		{
			// Passing false keeps the local values, so the object is not offset to preserve its
			// world placement.
			rtTr.SetParent(parent, false);
			rtTr.localScale = Vector3.one;
			rtTr.anchorMin = new Vector2(0.5f, 0.5f);
			rtTr.anchorMax = new Vector2(0.5f, 0.5f);
			// Anchors are centered and the anchored position is zeroed, so the element sits at the
			// parent's center. Pivot and size are left unchanged.
			rtTr.anchoredPosition = Vector2.zero;
		}

		public static void StretchRectTransform(RectTransform rtTr)
		{
			rtTr.localScale = Vector3.one;

			// Anchors span the whole parent and the offsets are zero, so the rect exactly fills
			// its parent.
			rtTr.pivot = Vector2.one * 0.5f;
			rtTr.anchorMin = Vector2.zero;
			rtTr.anchorMax = Vector2.one;

			rtTr.offsetMin = Vector2.zero;
			rtTr.offsetMax = Vector2.zero;
		}

		//tr에 포함된 모든 자식 객체에 대해서 action을 실행합니다. (재귀함수)
		public static void ForEachChildren(Transform tr, Action<Transform> action, bool includeChildrensChildren)
		{
			ForEachChildren(tr, action, child => true, includeChildrensChildren);
		}
		public static void ForEachChildren(Transform tr, Action<Transform> action, Predicate<Transform> match, bool includeChildrensChildren)
		{
			// Only the children of tr are visited, never tr itself.
			for (int i = 0; i < tr.childCount; ++i)
			{
				// Descendants are handled before their own parent, so the action sees deepest
				// objects first.
				if (includeChildrensChildren) { ForEachChildren(tr.GetChild(i), action, match, includeChildrensChildren); }
				if (match(tr.GetChild(i))) { action(tr.GetChild(i)); }
			}
		}

		//자식 객체들의 순서를 comparison에 적힌 순서대로 변경합니다.
		public static void SortChildren(Transform tr, Comparison<Transform> comparison)
		{
			// With zero or one child, the order cannot change, so the method returns early.
			if (tr.childCount <= 1) { return; }

			List<Transform> list = new List<Transform>(tr.childCount);
			for (int i = 0; i < tr.childCount; ++i) { list.Add(tr.GetChild(i)); }

			// List.Sort is not stable, so children that compare equal may swap places.
			list.Sort(comparison);

			// Sibling indices are assigned in sorted order from 0. Each call moves that child to
			// its final slot.
			for (int i = 0; i < list.Count; ++i) { list[i].SetSiblingIndex(i); }
		}

		//자식 객체들의 순서를 이름순으로 오름차순 or 내림차순으로 정렬합니다.
		public static void SortChildrenByName(Transform tr, SortMode sortMode = SortMode.Ascending)
		{
			// Descending order flips the sign of string.CompareTo, which is culture-sensitive.
			SortChildren(tr, (t1, t2) => t1.name.CompareTo(t2.name) * (sortMode == SortMode.Ascending ? 1 : -1));
		}

		//UnityEvent에 등록된 모든 함수의 호출 상태 변경.
		public static void SetPersistentListenersState(UnityEvent unityEvent, UnityEventCallState state)
		{
			// Only persistent listeners set up in the inspector are affected. Listeners added at
			// runtime with AddListener are not.
			for (int i = 0; i < unityEvent.GetPersistentEventCount(); ++i)
			{
				unityEvent.SetPersistentListenerState(i, state);
			}
		}

		//UnityEvent에 등록된 모든 함수의 호출 상태 변경.
		public static void SetPersistentListenersState<T>(UnityEvent<T> unityEvent, UnityEventCallState state)
		{
			for (int i = 0; i < unityEvent.GetPersistentEventCount(); ++i)
			{
				unityEvent.SetPersistentListenerState(i, state);
			}
		}

		public static void Switch<T>(ref T val1, ref T val2)
		{
			// The values are swapped through a temporary, so the caller's two variables exchange
			// contents.
			T tmp = val1;
			val1 = val2;
			val2 = tmp;
		}

		#endregion // Static Methods
	} //class
}
