/*
 * Tracks whether the first-person camera is below this water plane on each player update. On each
 * change it flips the plane, switches the underwater visuals, fog and swimming, and starts or
 * stops an oxygen countdown that ends the game. EventManager events swap the water material and
 * turn reflection on or off.
 */
using GameEvents;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

// purpose: to control everything around water
public class GameWater : MonoBehaviour
{
    public const float WaterLevel = 10f;

    public static GameWater instance;

    [SerializeField] private BlurOptimized[] blur;
    public GameObject underwater;
    public GameObject oxygenPanel;
    public Image oxygenFill;
    /// <summary>
    /// Static, so other code can read it without a reference to this object.
    /// </summary>
    public static bool isUnderWater { get; private set; }
    AudioSource audioCamera;

    private IEnumerator death;
    private IEnumerator gatheringWater;

    public AQUAS_Reflection reflect;

    bool oldUnderwater;

    void Start()
    {
        instance = this;
    }

    private Renderer _waterRend;
    private Renderer waterRend { get { if (!_waterRend) _waterRend = GetComponent<Renderer>(); return _waterRend; } }

    private Transform _cam;
    /// <summary>
    /// Stays null until the settings expose a first-person camera. Until then, CheckUnderwater
    /// keeps the last state.
    /// </summary>
    Transform _camera { get { if (!_cam && SettingsController.Instance.FPCamera) _cam = SettingsController.Instance.FPCamera.transform; return _cam; } }

    void OnEnable()
    {
        EventManager.Instance.setWaterMaterial += SetWaterMaterial;
        EventManager.Instance.setWaterReflection += SetWaterReflective;
        PlayerStats.playerUpdate += PlayerUpdate;
    }

    void OnDisable()
    {
        EventManager.Instance.setWaterMaterial -= SetWaterMaterial;
        EventManager.Instance.setWaterReflection -= SetWaterReflective;

        PlayerStats.playerUpdate -= PlayerUpdate;
    }

    void SetWaterReflective(bool state)
    {
        reflect.enabled = state;
    }
    void SetWaterMaterial(Material material)
    {
        waterRend.material = material;
    }

    void PlayerUpdate()
    {
        CheckUnderwater();
    }

    void OnStateChange()
    {
        if (isUnderWater)
        {
            // A 180-degree turn makes the plane face a camera below it.
            transform.rotation = Quaternion.Euler(180, 0, 0);
            // The null check keeps a second countdown from starting while one runs.
            if (death == null)
            {
                death = Death();
                StartCoroutine(death);
            }
        }
        else
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
            EventManager.Instance.DryLense();
            if (death != null)
            {
                StopCoroutine(death);
                oxygenPanel.SetActive(false);
                death = null;
            }

        }
        underwater.SetActive(isUnderWater);
        SettingsController.Instance.SetFog(true, isUnderWater);
        UserControl.Instance.SetSwim(isUnderWater);
    }

    IEnumerator Death()
    {
        oxygenPanel.SetActive(true);

        int secondsToDeath = 25;
        // Steps of 0.3 seconds give about 84 waits. The fill goes from 1 down to about 0.004, and
        // game over comes after about 25.2 seconds.
        for (float FPS = 0.3f, i = 0; i < secondsToDeath; i += FPS)
        {
            yield return new WaitForSeconds(FPS);
            oxygenFill.fillAmount = (secondsToDeath - i) / secondsToDeath;
        }

        SaveController.instance.GameOver(true);
    }

    void CheckUnderwater()
    {
        if (_camera)
        {
            var camPos = _camera.position;
            isUnderWater = (camPos.y < transform.position.y);
        }

        // Acts only on changes. oldUnderwater starts false, so starting above water triggers
        // nothing.
        if (oldUnderwater != isUnderWater)
        {
            oldUnderwater = isUnderWater;

            OnStateChange();
        }
    }
}
