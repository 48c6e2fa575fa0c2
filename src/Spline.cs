/*
 * Builds a curve of cubic Bézier segments through a list of 2D points and tabulates its
 * approximate arc length, so a distance along the curve (called time) can be turned into a phase
 * and back. GenerateCurve must run first: it sets the control points and calls GenerateTimes,
 * which the time and phase methods read. A phase is a segment index plus a fraction of that
 * segment.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ベース曲線クラス.
/// </summary>
public class Spline
{
	const int END_HIDE_DRAW = 1;				//終端予備線
	const float SMOOTH_WIND_LINE = 0.7f;		//風グラデーションの影響を受ける長さ
	
	const int WIND_COLLIDER_COUNT = 10;			//風を当てられる当たり判定数
	const int WIND_VERTEX_COUNT = 10;			//風に影響を受けるジャンプの頂点数
	const int WIND_TIME_COUNT = 10;				//フェイズ時間を計算する単位
	const float WIND_TIME_UNIT = (0.1f);		//フェイズ進行許容時間

	protected List<Vector2>		points;			//サークル中心点
	public		Vector2[]		ridePoints;		//サークル中心点
	public		List<Vector2>	controls;		//制御点
	/// <summary>
	/// Running distance at 10 samples per segment, starting with 0, so 3 points give 2 segments and
	/// 21 entries.
	/// </summary>
	private		List<float>		times;			//通過時間
	

    public Spline()
	{
		points = new List<Vector2>();
		controls = new List<Vector2>();
		times = new List<float>();
	}

	/// <summary>
	/// 制御点の個数
	/// </summary>
    public int CountSegments
    {
        get
        {
            return points.Count - 1;
        }
    }
    /// <summary>
    /// 線の距離
    /// </summary>
    public float TotalLength
    {
        get
        {
			// Reads the last entry, so it fails while the list is still empty.
			return times[times.Count-1];
        }
    }

	/// <summary>
	/// エルミートクラス曲線.
	/// </summary>
	/// <returns>線の距離.</returns>
	/// <param name="keyPoints">Key points.</param>
	public float GenerateCurve(List<Vector2> keyPoints)
	{
		int countPoints = keyPoints.Count;
		// Keeps a reference to the caller's list, so later changes to it alter the curve; at least
		// two points are needed.
		this.points = keyPoints;

		this.controls.Clear();

		//一番目の点
		var vec = points[1] - points[0];
		controls.Add(points[0] + vec / 3.0f);
		
		//間補中心点
		for (int i = 1; i < countPoints-1; i++) 
		{
			// An interior point gets two controls along the line between its neighbours, at one
			// sixth of that distance on each side; segment i uses controls 2i and 2i+1.
			vec = (points [i + 1] - points [i - 1]) / 6.0f;
			controls.Add(points[i] - vec);
			controls.Add(points[i] + vec);
		}
		
		//末端中心点
		vec = points[countPoints - 1] - points[ countPoints - 2];
		controls.Add( points[countPoints - 1] - vec / 3.0f );
		
		GenerateTimes();

		//乗る用のポイントリスト
		ridePoints = new Vector2[points.Count+1];
		for (int i = 0; i < points.Count; i++) 
		{
			ridePoints[i] = points[i];
		}
		// The extra point repeats the last step past the end and adds (10,0); for example, (0,0)
		// then (2,1) gives (14,1).
		ridePoints[ridePoints.Length-1] = points[points.Count-1] + points[points.Count-1]-points[points.Count-2] + new Vector2(10,0);

		return TotalLength;
	}


	/// <summary>
	/// 曲線から補間ポイントを取得する
	/// </summary>
	/// <returns>点.</returns>
	/// <param name="index">添え字</param>
	/// <param name="t">進行度</param>
	public Vector2 CalcPoint(int index, float t)
	{
		float add = 0.0f;
		// When t is above 1, the curve continues in a straight line along the end tangent, which
		// is 3 times the last point minus its control point.
		if (t > 1) 
		{
			add = t - 1.0f;
			t = 1.0f;
		}

		var param = 1 - t;
		var coefficient0 = param * param * param;
		var coefficient1 = param * param * t * 3;
		var coefficient2 = param * t * t * 3;
		var coefficient3 = t * t * t;

		return points[index] * coefficient0 + 
				controls[index * 2] * coefficient1 + 
				controls[index * 2 + 1] * coefficient2 + 
				points[index + 1] * coefficient3 + 
				(points[index+1] - controls[index*2+1]) * add * 3;
	}

	/// <summary>
	/// 接線の計算
	/// </summary>
	/// <returns>接線.</returns>
	/// <param name="index">Index.</param>
    /// <param name="t">T.</param>
	public Vector2 CalcTangent(int index, float t)
    {
        // These weights give one third of the Bézier derivative, so the length of the result is
        // scaled.
        var param = 1 - t;
		var coefficient0 = param * param;
		var coefficient1 = coefficient0 - 2 * t * param;
		var coefficient2 = -t * t + 2 * t * param;
		var coefficient3 = t * t;

		return points[index] * -coefficient0 + 
			controls[index * 2] * coefficient1 + 
			controls[index * 2 + 1] * coefficient2 + 
			points[index + 1] * coefficient3;
    }

	/// <summary>
	/// 時間からフェイズを求める.
	/// </summary>
	/// <returns>フェイズ.</returns>
	/// <param name="time">時間.</param>
	public float CalcPhase(float time)
	{
		time = Mathf.Clamp( time, 0, times[times.Count-1] );
		
		int min = 0;			//検索範囲.
		int max = times.Count;
		int check = (min + max)/2;
		// The search finishes with min at the last sample whose distance is below the given time,
		// or at 0.
		while (min + 1 < max) 
		{
			if (times [check] < time) 
			{
				min = check;
			} 
			else 
			{
				max = check;
			}
			check = (min + max) / 2;
		}
		
		int indexPhase = min / WIND_TIME_COUNT;
		float progress = Mathf.InverseLerp (times [min], times [min + 1], time);
		// For example, min 23 with progress 0.5 gives 2 + 0.1 × 3.5 = 2.35.
		return indexPhase + WIND_TIME_UNIT * ((float)(min % WIND_TIME_COUNT) + progress);
	}

	/// <summary>
	/// フェイズ最初の時間を取得する
	/// </summary>
	/// <returns>時間.</returns>
	/// <param name="phase">Phase.</param>
	public float GetTimeForPhase(int phase)
	{
		if( phase > points.Count - 2 )
			phase = points.Count - 2;

		return times[phase * WIND_TIME_COUNT];
	}


	/// <summary>
	/// フェイズからインデックス番号を取得する.
	/// </summary>
	/// <returns>インデックス番号.</returns>
	/// <param name="phase">フェイズ.</param>
	public int GetPhaseIndex(float phase)
	{
		return Mathf.Clamp( (int)Mathf.Floor(phase), 0, points.Count - 2 );
	}

	/// <summary>
	/// フェイズから時間を求める
	/// </summary>
	/// <returns>フェイズ指定時間.</returns>
	/// <param name="phase">Phase.</param>
	public float CalcTimeForPhase(float phase)
	{
		phase = Mathf.Clamp( phase, 0, points.Count-1 );	//終端は終了点
		
		//進行度から補完割合を求める
		var ratio = phase * WIND_TIME_COUNT;
		
		//時間から補完区間を求める
		int index = (int)Mathf.Floor(ratio);
		// A phase equal to the last point clamps to the final pair, with progress 1, which gives
		// the total length.
		if( index > times.Count - 2 )
			index = times.Count - 2;
		var progress = ratio - index;			//端数
		
		return Mathf.Lerp( times[index], times[index+1], progress );
	}
	
	/// <summary>
	/// 距離・時間を計算する
	/// </summary>
	public void GenerateTimes()
	{
		times.Clear();
		times.Add(0);

		float allDistance = 0;
		for (int i = 0; i < points.Count-1; i++) 
		{
			//始点
			var begin = CalcPoint (i, 0);
			// Each segment is sampled 11 times, and the straight distances between samples add up
			// to its approximate length.
			for( int work = 1; work <= WIND_TIME_COUNT; work++ )
			{
				var end = CalcPoint (i, (float)work / (float)WIND_TIME_COUNT);
				allDistance += Vector2.Distance (begin, end);  
				begin = end;

				times.Add(allDistance);
			}
		}
	}
}
