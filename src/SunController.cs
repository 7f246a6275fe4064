using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs the sky's clock: a whole day of 24 hours passes in dayLong seconds of game time.
/// </summary>
public class SunController : MonoBehaviour
{
	public const float dayLong = 1200;

	// Night is the eight hours from 22:00 to 06:00, so sleeping (eight hours on) always wakes into
	// the day.
	const float nightStart = 22, nightEnd = 6;

	static readonly Dictionary<int, float> timeScales = new Dictionary<int, float>();

	void Update()
	{
		var cycle = TOD_Sky.Instance.Cycle;
		cycle.DateTime = cycle.DateTime.AddHours(Time.deltaTime * 24 / dayLong);
	}

	public static bool isNight()
	{
		float hour = TOD_Sky.Instance.Cycle.Hour;
		return hour >= nightStart || hour < nightEnd;
	}

	/// <summary>
	/// Each mode is one caller asking for a time scale (-1 the content download, 0 the menus); the
	/// game runs at the lowest one asked for, so a menu cannot resume a paused download.
	/// </summary>
	public static void SetTimeScale(float timeScale, int mode)
	{
		timeScales[mode] = timeScale;
		Time.timeScale = timeScales.Values.Min();
	}
}
