// Stand-in of the Time of Day asset: the sky component with the fog mode and the clock the game's scripts set (its enums are in src/TOD.Sky.cs); nothing is drawn and the clock does not run.
using System;
using UnityEngine;

public class TOD_Sky : MonoBehaviour
{
	static TOD_Sky active;
	public static TOD_Sky Instance { get { return active != null ? active : (active = FindObjectOfType<TOD_Sky>()); } }

	public TOD_FogParameters Fog { get; } = new TOD_FogParameters();
	public TOD_CycleParameters Cycle { get; } = new TOD_CycleParameters();

	void OnEnable() { active = this; }
	void OnDisable() { if (ReferenceEquals(active, this)) active = null; }
}

public class TOD_FogParameters
{
	public TOD_FogType Mode { get; set; }
}

public class TOD_CycleParameters
{
	public DateTime DateTime { get; set; } = new DateTime(2000, 1, 1, 12, 0, 0);
	public float Hour { get { return (float)DateTime.TimeOfDay.TotalHours; } }
}
