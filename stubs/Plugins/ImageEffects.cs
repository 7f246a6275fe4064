// Stand-in of Unity's Standard Assets image effects: the effect components the game's scripts switch on and off; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : MonoBehaviour { }
	public class ColorCorrectionCurves : MonoBehaviour { }
}
