/*
 * On start, spawns the player prefab at this transform and moves it into the scene named
 * GameScene. It then reapplies the stored sensitivity and, in multiplayer, connects and authorizes
 * once a TCP server exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerSpawn : MonoBehaviour
{
    [SerializeField]
    private GameObject menPrefab;

    bool isMen;

    void Start()
    {
        GameObject hero_object = Instantiate(menPrefab, transform.position, transform.rotation) as GameObject;
        SceneManager.MoveGameObjectToScene(hero_object, SceneManager.GetSceneByName("GameScene"));
        // The stored sensitivity may have been applied before the player was there.
        SettingsController.Instance.SetSensitivity(SettingsController.Instance.ss.Sensitivity);
        if (MySingleton.isMultiplayerEnabled)
        {
            NetworkController NC = NetworkController.Instance;
            NC.Connect();
        if (NC.TcpServer != null) NC.Authorization();
        }
    }
}
