/*
 * Serializable entry grouping prefabs with water and mountain lines, a DPM value and a normalize
 * flag; mountainsLine defaults to positive infinity.
 */
using System;
using UnityEngine;

namespace Kursach {
    [Serializable]
    public class GenerateObject {
        [Space(8)]
        public string name;
        [Space(10)]
        public GameObject[] prefabs;
        [Space(8)]
        public float waterLine = 2;
        public float mountainsLine = float.PositiveInfinity;
        public float DPM = 0.001f;
        public bool normalize = true;
    }
}
