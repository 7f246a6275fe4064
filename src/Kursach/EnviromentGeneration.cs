/*
 * Empty component that has no members and runs in edit mode.
 */
using UnityEngine;

namespace Kursach {
    [ExecuteInEditMode]
    public class EnviromentGeneration : MonoBehaviour {
    }
}
