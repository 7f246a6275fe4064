using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class ExclusiveAddingItems
{
	/// <summary>
	/// Fades the graphic's alpha in (0 to 1) or out (1 to 0) over duration seconds of real time,
	/// so a fade still runs while the game is paused.
	/// </summary>
	public static IEnumerator AlphaFade(Graphic graphic, bool fadeIn, float duration)
	{
		Color color = graphic.color;
		for (float t = 0; t < duration; t += Time.unscaledDeltaTime)
		{
			color.a = fadeIn ? t / duration : 1 - t / duration;
			graphic.color = color;
			yield return null;
		}
		color.a = fadeIn ? 1 : 0;
		graphic.color = color;
	}
}
