/*
 * Gives Unity, collection and StringBuilder types fluent extension methods, so callers can write
 * v.IsZero() or list.RemoveFirst() instead of static JUtility calls. Almost every member passes
 * its receiver and arguments straight on to a same-named or similarly named JUtility method and
 * returns its result, so the real behaviour, including what happens on null or empty input, lives
 * in JUtility. A few members compute on their own: Clear, Distance, AddCopiedComponent and the
 * Lerp overloads that build a start pose from the transform's current state. The class holds no
 * state, so its methods can be called in any order. Several overloads differ only in receiver
 * type, and C# binds each call to the most specific one.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.AI;

namespace VelvoMex
{
	public static class JUtilityExtension
	{
		public static int IndexToFlag(this int idx)
		{
			return JUtility.IndexToFlag( idx );
		}
		public static bool HasFlag(this int mask, int flag)
		{
			return JUtility.HasFlag( mask , flag );
		}

		public static bool Include(this int val, int min, int max)
		{
			return JUtility.Include( val , min , max );
		}

		public static bool IsZero(this float f)
		{
			return JUtility.IsZero( f );
		}

		public static bool Include(this float val, float min, float max)
		{
			return JUtility.Include( val , min , max );
		}

		/// <summary>
		/// Empties the builder by removing every character from index 0 through its current Length;
		/// an already empty builder passes length 0 and is left as it is.
		/// </summary>
		public static void Clear(this StringBuilder sb)
		{
			sb.Remove( 0 , sb.Length );
		}

		//Vectorの相互変換
		public static Vector2 ToVector2(this Vector3 v)
		{
			return JUtility.ToVector2( v );
		}
		//yToZ == trueで、vのY要素をZとして反映する
		public static Vector3 ToVector3(this Vector2 v, bool yToZ = false)
		{
			return JUtility.ToVector3( v , yToZ );
		}
		//yToZ == trueで、vのY要素をZとして反映する
		public static Vector3 ToVector3(this Vector2Int v, bool yToZ = false)
		{
			return JUtility.ToVector3( v , yToZ );
		}

		//xからyへと向かう方向（ベクトル）を求める
		public static Vector3 Direction(this Vector3 from, Vector3 to)
		{
			return JUtility.Direction( from , to );
		}

		//Clamp
		public static Vector2 Clamp(this Vector2 v, Vector2 min, Vector2 max)
		{
			return JUtility.Clamp( v , min , max );
		}
		public static Vector3 Clamp(this Vector3 v, Vector3 min, Vector3 max)
		{
			return JUtility.Clamp( v , min , max );
		}

		//Vectorの要素の和・積を求める
		public static float SumElement(this Vector2 v)
		{
			return JUtility.SumElement( v );
		}
		public static int SumElement(this Vector2Int v)
		{
			return JUtility.SumElement( v );
		}
		public static float SumElement(this Vector3 v)
		{
			return JUtility.SumElement( v );
		}
		public static int SumElement(this Vector3Int v)
		{
			return JUtility.SumElement( v );
		}
		public static float MulElement(this Vector2 v)
		{
			return JUtility.MulElement( v );
		}
		public static int MulElement(this Vector2Int v)
		{
			return JUtility.MulElement( v );
		}
		public static float MulElement(this Vector3 v)
		{
			return JUtility.MulElement( v );
		}
		public static int MulElement (this Vector3Int v)
		{
			return JUtility.MulElement( v );
		}

		//2点間の距離を求める
		public static float Distance(this Vector3 a, Vector3 b)
		{
			// Unlike its neighbours, this computes directly with Vector3.Distance, the Euclidean
			// length of a minus b, so a.Distance(b) equals b.Distance(a); for example, (0,0,0) to
			// (3,4,0) gives 5.
			return Vector3.Distance( a , b );
		}

		//vの長さがゼロであるかどうか
		public static bool IsZero(this Vector2 v)
		{
			return JUtility.IsZero( v );
		}
		public static bool IsZero(this Vector3 v)
		{
			return JUtility.IsZero( v );
		}

		//vの長さが引数lenよりも長ければtrueを返す
		public static bool IsLonger(this Vector2 v, float len)
		{
			return JUtility.IsLonger( v , len );
		}
		public static bool IsLonger(this Vector3 v, float len)
		{
			return JUtility.IsLonger( v , len );
		}

		//vの長さが引数lenよりも短ければtrueを返す
		public static bool IsShorter(this Vector2 v, float len)
		{
			return JUtility.IsShorter( v , len );
		}
		public static bool IsShorter(this Vector3 v, float len)
		{
			return JUtility.IsShorter( v , len );
		}

		//Colorの拡張
		public static Color Grayscale(this Color color)
		{
			return JUtility.Grayscale( color );
		}
		public static Color AlphaColor(this Color color, float alpha)
		{
			return JUtility.AlphaColor( color , alpha );
		}
		//乗算されたpower分の色を取得する
		public static Color MulRGB(this Color color, float mul)
		{
			return JUtility.MulRGB( color, mul );
		}

		//Lambdaを適用する
		public static void ForEach<T>(this IEnumerable<T> iEnumerable, System.Action<T> action)
		{
			// On a List<T> receiver, a call with only an action binds to the instance method
			// List<T>.ForEach, because instance methods take precedence over extensions; other
			// IEnumerable<T> sources, and every call that passes a predicate, come here.
			JUtility.ForEach( iEnumerable , action );
		}
		public static void ForEach<T>(this IEnumerable<T> iEnumerable, System.Action<T> action, System.Predicate<T> match)
		{
			JUtility.ForEach( iEnumerable , action , match );
		}

		//Vector3PropertyのVector3同士で足し算をする（例：IEnumerable<Rigidbody> Rigidbody.velocity, Rigidbody.position, Rigidbody.angularVelocity）
		public static Vector3 Sum<T>(this IEnumerable<T> iEnumerable, System.Func<T, Vector3> selector)
		{
			return JUtility.Sum( iEnumerable , selector );
		}
		public static Vector3 Sum<T>(this IEnumerable<T> iEnumerable, System.Func<T, Vector3> selector, System.Predicate<T> match)
		{
			return JUtility.Sum( iEnumerable , selector , match );
		}

		//コレクションが空かどうか
		public static bool Empty(this ICollection iCollection)
		{
			return JUtility.IsNullOrEmpty( iCollection );
		}
		public static bool Empty<T>(this ICollection<T> iCollection)
		{
			return JUtility.IsNullOrEmpty( iCollection );
		}

		//match条件下でコレクション要素を探したら見つかるかどうか
		public static bool Contains<T>(this ICollection<T> iCollection, T item)
		{
			return JUtility.Contains( iCollection , item );
		}
		public static bool Exists<T>(this ICollection<T> iCollection, System.Predicate<T> match)
		{
			return JUtility.Exists( iCollection , match );
		}
		//コレクション要素からランダムに参照する
		public static T Random<T>(this ICollection<T> iCollection)
		{
			return JUtility.Random( iCollection );
		}

		public static bool Empty(this System.Array arr)
		{
			return JUtility.IsNullOrEmpty( arr );
		}
		/// <summary>
		/// For a T[] receiver, this overload wins over the System.Array and ICollection&lt;T&gt;
		/// versions, because T[] is the most specific parameter type among them.
		/// </summary>
		public static bool Empty<T>(this T[] arr)
		{
			return JUtility.IsNullOrEmpty( arr );
		}

		//引数idxが配列の範囲外かどうか
		public static bool OutOfRange(this System.Array arr, int idx)
		{
			// Note the argument order: JUtility.OutOfRange takes the index first and the
			// collection second, and the array, IList and List overloads all reorder their
			// arguments this way.
			return JUtility.OutOfRange( idx , arr );
		}
		public static bool OutOfRange<T>(this T[] arr, int idx)
		{
			return JUtility.OutOfRange( idx , arr );
		}

		//リスト拡張
		//初期化されたリスト要素を引数cnt分追加する
		public static void AddDefault<T>(this IList<T> list, int cnt)
		{
			JUtility.AddDefault( list , cnt );
		}
		//先頭に要素をinsert
		public static void InsertFirst<T>(this IList<T> list, T item)
		{
			JUtility.InsertFirst( list , item );
		}
		//先頭要素削除
		public static bool RemoveFirst<T>(this IList<T> list)
		{
			return JUtility.RemoveFirst( list );
		}
		//後方要素削除
		public static bool RemoveLast<T>(this IList<T> list)
		{
			return JUtility.RemoveLast( list );
		}
		//ランダムに要素削除
		public static bool RemoveRandom<T>(this IList<T> list)
		{
			return JUtility.RemoveRandom( list );
		}
		//matchの条件を満たす要素全てを削除
		public static void RemoveAll<T>(this IList<T> list, System.Predicate<T> match, List<T> removedList = null)
		{
			// On a List<T> receiver, a call with only a predicate binds to the instance method
			// List<T>.RemoveAll instead; passing removedList is what routes a List<T> call here.
			JUtility.RemoveAll( list , match , removedList );
		}
		//インデックス要素のスワップ
		public static void Switch<T>(this IList<T> list, int idx1, int idx2)
		{
			JUtility.Switch( list , idx1 , idx2 );
		}
		//リスト要素の移動
		public static void Move<T>(this IList<T> list, int srcIdx, int dstIdx)
		{
			JUtility.Move( list , srcIdx , dstIdx );
		}
		//リスト要素からランダムに値を参照する
		public static T Random<T>(this IList<T> list)
		{
			// Any receiver that is an IList<T>, including List<T> and arrays, binds here rather
			// than to the ICollection<T> Random, because IList<T> converts to ICollection<T> and
			// so is the more specific parameter type.
			return JUtility.Random( list );
		}
		//リストの最後尾のインデックスを返す
		public static int LastIndex<T>(this IList<T> list)
		{
			return JUtility.LastIndex( list );
		}
		//リストからランダムに選ぶインデックス
		public static int RandomIndex<T>(this IList<T> list)
		{
			return JUtility.RandomIndex( list );
		}
		//リストが空かどうか
		public static bool Empty<T>(this IList<T> list)
		{
			return JUtility.IsNullOrEmpty( list );
		}
		//引数idxがリストの範囲外かどうか
		public static bool OutOfRange(this IList list, int idx)
		{
			return JUtility.OutOfRange( idx , list );
		}
		public static bool OutOfRange<T>(this IList<T> list, int idx)
		{
			return JUtility.OutOfRange( idx , list );
		}
		//Listの拡張
		//リストが空かどうか
		public static bool Empty<T>(this List<T> list)
		{
			// Without this exact List<T> overload, a List<T> receiver would match both the
			// IList<T> and the non-generic ICollection versions of Empty, neither of which
			// converts to the other, and the call would not compile; OutOfRange has the same
			// pairing of IList<T> and IList.
			return JUtility.IsNullOrEmpty( list );
		}
		//引数idxがリストの範囲外かどうか
		public static bool OutOfRange<T>(this List<T> list, int idx)
		{
			return JUtility.OutOfRange( idx , list );
		}

		//LinkedListの拡張
		//matchの条件を満たすコレクション要素を全て削除
		public static void Remove<T>(this LinkedList<T> list, System.Predicate<T> match, List<T> removedList = null)
		{
			JUtility.RemoveAll( list , match , removedList);
		}

		//Dictionaryの拡張
		//matchの条件を満たす値を見つけたら対応するKeyを削除する
		public static void Remove<TKey, TVal>(this IDictionary<TKey, TVal> table, System.Predicate<KeyValuePair<TKey, TVal>> match, List<KeyValuePair<TKey, TVal>> removedList = null)
		{
			// The predicate sees each key together with its value, so entries can be matched on
			// either one; removedList, when supplied, is typed to hold whole key-value pairs.
			JUtility.RemoveAll( table , match , removedList );
		}
		//値からキーを探す
		public static TKey FindKey<TKey, TVal>(this IDictionary<TKey, TVal> iDic, TVal val)
		{
			return JUtility.FindKey( iDic , val );
		}
		public static bool TryFindKey<TKey, TVal>(this IDictionary<TKey, TVal> iDic, TVal val, out TKey key)
		{
			return JUtility.TryFindKey( iDic , val , out key );
		}

		//Queueの拡張
		//キューが空かどうか
		public static bool Empty<T>(this Queue<T> queue)
		{
			return JUtility.IsNullOrEmpty( queue );
		}

		//コンポーネントのコピー
		public static T AddCopiedComponent<T>(this GameObject obj, T src) where T : Component
		{
			// Adds a new component of type T to obj, then copies src into it through Copy below,
			// and returns whatever Copy returns; T is the compile-time type of src, so the added
			// component has that type, which may differ from the runtime type of src.
			return obj.AddComponent<T>().Copy( src );
		}
		public static T Copy<T>(this T dst, T src) where T : Component
		{
			// The receiver is the destination, but JUtility.Copy takes the source first, so the
			// two arguments swap places here.
			return JUtility.Copy( src , dst );
		}

		//汎用的なTransform拡張
		//Transform自身の座標をspaceに応じてsrcのトランスフォームから計算する
		//setParent == true で親もsrcに合わせる
		public static void Set(this Transform tr, Transform src, Space space, bool setLocalScale, bool setParent)
		{
			JUtility.SetTransform( tr , src , space , setLocalScale , setParent );
		}
		//localPositionとlocalRotationへそれぞれtargetPosとtargetRotを設定する
		public static void Set(this Transform tr, PosRot posRot, Space space)
		{
			// Each Set overload matches a JUtility.SetTransform overload with the same arguments;
			// a PosRot and a separate position and rotation are interchangeable, and parent and
			// localScale are extras that are picked by choosing the overload.
			JUtility.SetTransform( tr , posRot , space );
		}
		public static void Set(this Transform tr, Vector3 pos, Quaternion rot, Space space)
		{
			JUtility.SetTransform( tr , pos , rot , space );
		}
		//ワールド空間位置、回転を保持したまま親を設定する
		public static void Set(this Transform tr, Transform parent, PosRot posRot, Space space)
		{
			JUtility.SetTransform( tr , parent , posRot , space );
		}
		//ワールド空間位置、回転を保持したまま親を設定する
		public static void Set(this Transform tr, Transform parent, Vector3 pos, Quaternion rot, Space space)
		{
			JUtility.SetTransform( tr , parent , pos , rot , space );
		}
		//オーバーロード(localScaleも設定する)
		public static void Set(this Transform tr, PosRot posRot, Vector3 localScale, Space space)
		{
			JUtility.SetTransform( tr , posRot , localScale , space );
		}
		public static void Set(this Transform tr, Vector3 pos, Quaternion rot, Vector3 localScale, Space space)
		{
			JUtility.SetTransform( tr , pos , rot , localScale , space );
		}
		public static void Set(this Transform tr, Transform parent, PosRot posRot, Vector3 localScale, Space space)
		{
			JUtility.SetTransform( tr , parent , posRot , localScale , space );
		}
		public static void Set(this Transform tr, Transform parent, Vector3 pos, Quaternion rot, Vector3 localScale, Space space)
		{
			JUtility.SetTransform( tr , parent , pos , rot , localScale , space );
		}
		//initPos, initRot へリセットする
		public static void Reset(this Transform tr, Space space, bool resetScale)
		{
			JUtility.ResetTransform( tr , space , resetScale );
		}
		//parent の initPos, initRot へリセットする
		public static void Reset(this Transform tr, Transform parent, Space space, bool resetScale)
		{
			// Manager<T> calls this parent overload with Management's transform, Space.Self and
			// resetScale true to place each manager under Management.
			JUtility.ResetTransform( tr , parent , space , resetScale );
		}
		//RectTransform周り
		public static void ResetRect(this RectTransform rtTr)
		{
			JUtility.ResetRectTransform( rtTr );
		}
		public static void ResetRect(this RectTransform rtTr, RectTransform parent)
		{
			JUtility.ResetRectTransform( rtTr , parent );
		}

		//位置と回転の切り替え
		public static Vector3 GetPosition(this Transform tr, Space space)
		{
			return JUtility.GetPosition( tr , space );
		}
		public static Quaternion GetRotation(this Transform tr, Space space)
		{
			return JUtility.GetRotation( tr , space );
		}
		public static void SetPosition(this Transform tr, Vector3 pos, Space space)
		{
			JUtility.SetPosition( tr , pos , space );
		}
		public static void SetRotation(this Transform tr, Quaternion rot, Space space)
		{
			JUtility.SetRotation( tr , rot , space );
		}
		public static void SetEulerAngles(this Transform tr, Vector3 eulerAngles, Space space)
		{
			JUtility.SetEulerAngles( tr , eulerAngles , space );
		}

		//tr を target へ 割合：t で線形補間する
		public static void Lerp(this Transform tr, Vector3 targetPos, Quaternion targetRot, Space space, float t)
		{
			// Captures the transform's current pose in the given space as the start, then goes
			// through the overload that takes a PosRot start and a separate target position and
			// rotation, which passes everything to JUtility.LerpTransform; the PosRot-target
			// overload below works the same way.
			tr.Lerp( new PosRot( tr , space ) , targetPos , targetRot , space , t );
		}
		public static void Lerp(this Transform tr, PosRot target, Space space, float t)
		{
			tr.Lerp( new PosRot( tr , space ) , target , space , t );
		}
		public static void Lerp(this Transform tr, Transform target, Space space, float t, bool lerpLocalScale = false)
		{
			// With five arguments after the receiver, this binds to the overload that takes two
			// Transforms, passing tr itself as the source, so the start is always where tr
			// currently is; lerpLocalScale is forwarded unchanged.
			tr.Lerp( tr , target , space , t , lerpLocalScale );
		}
		public static void Lerp(this Transform tr, PosRot start, PosRot target, Space space, float t)
		{
			JUtility.LerpTransform( tr , start , target , space , t );
		}
		public static void Lerp(this Transform tr, Vector3 startPos, Quaternion startRot, PosRot target, Space space, float t)
		{
			JUtility.LerpTransform( tr , startPos , startRot , target , space , t );
		}
		public static void Lerp(this Transform tr, PosRot start, Vector3 targetPos, Quaternion targetRot, Space space, float t)
		{
			JUtility.LerpTransform( tr , start , targetPos , targetRot , space , t );
		}
		public static void Lerp(this Transform tr, Vector3 startPos, Quaternion startRot, Vector3 targetPos, Quaternion targetRot, Space space, float t)
		{
			JUtility.LerpTransform( tr , startPos , startRot , targetPos , targetRot , space , t );
		}
		public static void Lerp(this Transform tr, Transform src, Transform dst, Space space, float t, bool lerpLocalScale = false)
		{
			JUtility.LerpTransform( tr , src , dst , space , t , lerpLocalScale );
		}

		//最後尾の子を取得する
		public static Transform LastChild(this Transform tr)
		{
			return JUtility.LastChild( tr );
		}
		//ランダムに子を取得する
		public static Transform RandomChild(this Transform tr)
		{
			return JUtility.RandomChild( tr );
		}

		//名前を条件に全ての子孫オブジェクトから見つける
		public static Transform FindChildInHierarchy(this Transform tr, string name)
		{
			return JUtility.FindChildInHierarchy( tr , name );
		}
		public static Transform FindChildInHierarchy(this Transform tr, System.Predicate<Transform> match)
		{
			return JUtility.FindChildInHierarchy( tr , match );
		}

		//子要素全てに対して何か処理を行う
		public static void ForEachChildren(this Transform tr, System.Action<Transform> action, bool includeChildrensChildren)
		{
			JUtility.ForEachChildren( tr , action , includeChildrensChildren );
		}
		public static void ForEachChildren(this Transform tr, System.Action<Transform> action, System.Predicate<Transform> match, bool includeChildrensChildren)
		{
			JUtility.ForEachChildren( tr , action , match , includeChildrensChildren );
		}
		//子要素をname(GameObject名)によってソートする
		public static void SortChildrenByName(this Transform tr, SortMode sortMode = SortMode.Ascending)
		{
			JUtility.SortChildrenByName( tr , sortMode );
		}
		//子要素をソートする
		public static void SortChildren(this Transform tr, System.Comparison<Transform> comparison)
		{
			JUtility.SortChildren( tr , comparison );
		}

		//Transformから見たレイを作成する
		public static Ray Ray(this Transform tr)
		{
			return JUtility.GetRay( tr );
		}

		public static GameObject AttachedGameObject(this Collider col)
		{
			return JUtility.AttachedGameObject( col );
		}
		public static bool HasAttachedRigidbody(this Collider col)
		{
			return JUtility.HasAttachedRigidbody( col );
		}

		public static bool IsInside(this Collider col, Vector3 pos)
		{
			return JUtility.IsInside( col , pos );
		}

		//BoxColliderが他のColliderと重なっているかどうか
		public static bool Overlap(this BoxCollider box, Collider other)
		{
			return JUtility.Overlap( box, other );
		}

		//MaskにLayerがあるかどうか
		public static bool HasLayer(this LayerMask mask, int layerIdx)
		{
			// JVRUtility.RaycastOnNavMesh uses this to test whether the layer of the first hit
			// collider belongs to the terrain mask; layerIdx is a layer index such as
			// GameObject.layer.
			return JUtility.HasLayer( mask , layerIdx );
		}

		//パーティクルの拡張
		//Aweke時の再生フラグ設定
		public static void SetPlayOnAwake(this ParticleSystem sys, bool playOnAwake)
		{
			JUtility.SetPlayOnAwake( sys , playOnAwake );
		}
		//パーティクル数設定
		public static void SetMaxParticles(this ParticleSystem sys, int maxParticles)
		{
			JUtility.SetMaxParticles( sys , maxParticles );
		}
		//開始色設定
		public static void SetStartColor(this ParticleSystem sys, Color color)
		{
			JUtility.SetStartColor( sys , color );
		}
		//開始ライフ時間設定
		public static void SetStartLifetime(this ParticleSystem sys, float lifetime)
		{
			JUtility.SetStartLifetime( sys , lifetime );
		}
		//初速設定
		public static void SetStartSpeed(this ParticleSystem sys, float startSpeed)
		{
			JUtility.SetStartSpeed( sys , startSpeed );
		}
		//繰り返し設定
		public static void SetLoop(this ParticleSystem sys, bool loop)
		{
			JUtility.SetLoop( sys , loop );
		}
		//放出フレームレート設定
		public static void SetRateOverTime(this ParticleSystem sys, float rateOverTime)
		{
			JUtility.SetRateOverTime( sys , rateOverTime );
		}
		//放出範囲の半径設定
		public static void SetShapeRadius(this ParticleSystem sys, float shapeRadius)
		{
			JUtility.SetShapeRadius( sys , shapeRadius );
		}

		//Animatorの拡張
		//Animatorの持っているパラメーターに指定が存在するかどうかを調査する
		public static bool HasParameter(this Animator ani, string paramName)
		{
			return JUtility.HasParameter( ani , paramName );
		}

		//JointLimitsの拡張
		public static float Clamp(this JointLimits jointLimit, float val)
		{
			// The value to clamp goes first in JUtility.Clamp and the limits second, which is the
			// reverse of this extension's receiver-first order.
			return JUtility.Clamp( val , jointLimit );
		}

		//UnityEventの拡張
		public static void SetPersistentListenersState(this UnityEvent unityEvent, UnityEventCallState state)
		{
			JUtility.SetPersistentListenersState( unityEvent , state );
		}
		/// <summary>
		/// UnityEvent&lt;T&gt; does not derive from UnityEvent, so a separate generic overload is
		/// needed for events that carry one argument.
		/// </summary>
		public static void SetPersistentListenersState<T>(this UnityEvent<T> unityEvent, UnityEventCallState state)
		{
			JUtility.SetPersistentListenersState( unityEvent , state );
		}
	}
}
