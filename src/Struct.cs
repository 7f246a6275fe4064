/*
 * Defines the shapes of the JSON config that ContentManager downloads. GetAvalibleBundles lists
 * the names of its bundles.
 */
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Bundle
{
    public string name;
    public string link;
}
[System.Serializable]
public class Config
{
    public int version;
    public string manifest;
    public string[] baseBundles;
    public Bundle[] bundles;

    /// <summary>
    /// Throws if bundles is null. An empty array gives an empty result.
    /// </summary>
    public string[] GetAvalibleBundles(){
        return bundles.Select(content => content.name ).ToArray();
    }
}
