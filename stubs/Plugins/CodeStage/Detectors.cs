// Stand-in for CodeStage Anti-Cheat Toolkit's speed hack and time cheating detectors (CodeStage.AntiCheat.Detectors):
// components whose detection event a scene wires to its receiver. Each checks, at an interval of the game's clock,
// one clock against the real time (a Stopwatch), and raises its event once, the first time its threshold is passed.
using System;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Events;

namespace CodeStage.AntiCheat.Detectors
{
	/// <summary>Detects the game's clock (Time.unscaledTime) running faster than the real time: over an interval of
	/// game seconds, more game seconds per real second than the threshold.</summary>
	public class SpeedHackDetector : MonoBehaviour
	{
		public UnityEvent detectionEvent = new UnityEvent();
		[SerializeField] float threshold = 5f;
		[SerializeField] float interval = 30f;

		Stopwatch real;
		float gameStart;
		bool detected;

		void Start()
		{
			real = Stopwatch.StartNew();
			gameStart = Time.unscaledTime;
		}

		void Update()
		{
			float game = Time.unscaledTime - gameStart;
			if (detected || game < interval) return;
			detected = game / real.Elapsed.TotalSeconds > threshold;
			if (detected) detectionEvent.Invoke();
			real.Restart();
			gameStart = Time.unscaledTime;
		}
	}

	/// <summary>Detects the device's clock (DateTime.UtcNow) set ahead, as an online time check would: at each interval
	/// of game seconds, whether it has moved more seconds than the threshold beyond the real time since the start.</summary>
	public class TimeCheatingDetector : MonoBehaviour
	{
		public UnityEvent detectionEvent = new UnityEvent();
		[SerializeField] float threshold = 60f;
		[SerializeField] float interval = 10f;

		Stopwatch real;
		DateTime deviceStart;
		float lastCheck;
		bool detected;

		void Start()
		{
			real = Stopwatch.StartNew();
			deviceStart = DateTime.UtcNow;
			lastCheck = Time.unscaledTime;
		}

		void Update()
		{
			if (detected || Time.unscaledTime - lastCheck < interval) return;
			lastCheck = Time.unscaledTime;
			detected = (DateTime.UtcNow - deviceStart - real.Elapsed).TotalSeconds > threshold;
			if (detected) detectionEvent.Invoke();
		}
	}
}
