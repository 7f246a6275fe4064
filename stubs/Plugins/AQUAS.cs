// Stand-in of the AQUAS water asset: the reflection component the game's scripts switch on and off; nothing is drawn.
using UnityEngine;

public class AQUAS_Reflection : MonoBehaviour { }
