/*
 * Contract for objects that can be switched into or out of a warm state.
 */
using UnityEngine;

internal interface IWarmable
{
	void Warm (bool state);
}
