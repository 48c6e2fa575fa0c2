/*
 * Turns a VR pointer ray into a point the player can stand on, using the terrain-layer test
 * JUtilityExtension.HasLayer and Unity's NavMesh. The Ray overload unpacks into the
 * origin-and-direction form. That form casts once against hitMask and keeps a direct terrain hit
 * as it is; otherwise it casts vertically from the hit toward foot height to reach the terrain
 * above or below. The chosen point is then snapped to the nearest NavMesh position if one exists.
 * The returned struct records both the first hit and the final result, with flags showing which
 * path was taken.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.AI;

namespace VelvoMex.VR
{
	public static class JVRUtility
	{
		/// <summary>
		/// rayHitCol and firstRayEndPos describe the first cast, and rayHitCol stays null on a
		/// miss; result is the final point after the vertical cast and the NavMesh snap.
		/// </summary>
		public struct RaycastOnNavMeshData
		{
			public Collider rayHitCol;
			public Vector3 firstRayEndPos, result;
			public bool isHitTerrainDirectly, isHitOnNavMesh;
		}

		//NavMeshの地形の上ならまっすぐRayが届く、地形の裏ならくぐった先の地点を、地形が出っ張ってる箇所ならその箇所をVRで選択できるようにする
		public static RaycastOnNavMeshData RaycastOnNavMesh ( Ray ray, float maxDist, float footHei, LayerMask hitMask, LayerMask terrainMask, int navMeshAreaMask = NavMesh.AllAreas )
		{
			return RaycastOnNavMesh( ray.origin , ray.direction , maxDist , footHei , hitMask , terrainMask , navMeshAreaMask ); 
		}

		public static RaycastOnNavMeshData RaycastOnNavMesh ( Vector3 origin, Vector3 dir, float maxDist, float footHei, LayerMask hitMask, LayerMask terrainMask, int navMeshAreaMask = NavMesh.AllAreas )
		{
			var ret = new RaycastOnNavMeshData();
			// Normalizing makes maxDist a distance in world units, both for the cast and for the
			// endpoint used on a miss.
			dir.Normalize();

			RaycastHit hit;
			if ( Physics.Raycast( origin , dir , out hit , maxDist , hitMask ) )
			{
				ret.rayHitCol = hit.collider;
				ret.firstRayEndPos = hit.point;

				if ( terrainMask.HasLayer(hit.collider.gameObject.layer) )	//1回目のレイが地形を直接ヒットした場合は、そのままでOK
				{
					ret.isHitTerrainDirectly = true;
				}
				else	//それ以外の場合は、さらに下方向へRayを飛ばして床の裏の座標を狙えるようにする
				{
					// Example: a hit at y = 3 with footHei 0 gives dist -3, so the second ray
					// points straight down for 3 units; with footHei 5 it would point up for 2
					// units instead.
					var dist = footHei - hit.point.y;	//Rayがぶつかった位置から、プレイヤーの足裏の地点までの距離

					var rayDown = new Ray( hit.point , (Vector3.up*dist).normalized );

					var downHit = Physics.Raycast( rayDown , out var _hitDownRay, Mathf.Abs(dist), terrainMask );

					if ( !downHit )	//下方向にRayを飛ばしても何もヒットしなかったら、そのままrayの最後の位置を返す
					{
						// The fallback lands exactly at foot height: starting from y = 3 and
						// moving down 3 units gives y = 0, with x and z unchanged.
						var target = rayDown.origin + rayDown.direction * Mathf.Abs( dist );
						_hitDownRay.point = target;
					}

					//最後の行で上書きして、Rayがぶつかった裏地形のポジションを返す
					hit = _hitDownRay;
				}
			}
			else
			{	//Rayが何もぶつからなかった際のベースデータを格納する
				var nothingHitTargetPos = origin + dir * maxDist;
				hit.point = nothingHitTargetPos;
				ret.firstRayEndPos = nothingHitTargetPos;
			}

			ret.result = hit.point;

			//現在の座標に最も近いNavMesh上の座標を格納する
			var navHit = new NavMeshHit();
			// Passing float.MaxValue as the search radius accepts NavMesh at any distance within
			// the chosen areas; if sampling fails, result keeps the unsnapped point and
			// isHitOnNavMesh stays false.
			if ( NavMesh.SamplePosition( hit.point , out navHit , float.MaxValue , navMeshAreaMask ) )
			{
				ret.isHitOnNavMesh = true;
				ret.result = navHit.position;
			}

			return ret;
		}
	}
}
