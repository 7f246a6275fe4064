  /*
   * A serializable record that pairs a scene name and a bundle name with a position.
   */
  using System;
using UnityEngine;

[Serializable]
public struct SceneStruct
{
  public Vector3 coords;
  public string sceneName;
  public string bundleName;
}
