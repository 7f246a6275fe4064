/*
 * Inspector-driven screenshot tool that also runs in edit mode. Ticking ShotThis saves one
 * upscaled capture of the current view. Ticking Capture starts a coroutine that takes each object
 * in objts, places it at the origin, shows only that object and captures it through frontCamera
 * and then through sideCamera. Update clears both flags as soon as it sees them, so each tick
 * fires once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScreenShoter : MonoBehaviour
{
    #region Members

    [SerializeField]
    private bool ShotThis = false;
    /// <summary>
    /// Appended to ShotThis file names so repeated shots in one session get distinct files; it
    /// starts again at 0 each session, so earlier files with the same index are overwritten.
    /// </summary>
    private int i = 0;
    [SerializeField]
    private bool Capture = false;
    public GameObject[] objts;
    [SerializeField]
    private Camera frontCamera;
    [SerializeField]
    private Camera sideCamera;
    #endregion

    private void Update()
    {
        if (ShotThis)
        {
            ShotThis = false;
            // The second argument is the supersize factor: the PNG is 3 times the screen
            // resolution on each side.
            Application.CaptureScreenshot(Application.persistentDataPath + "/ShotThis" + i + ".PNG", 3);
            i++;
            Debug.Log(Application.persistentDataPath);
        }
        if (Capture)
        {
            Capture = false;
            StartCoroutine(CaptureScreen());
        }
    }

    private System.Collections.IEnumerator CaptureScreen()
    {
        foreach (GameObject obj in objts)
        {
            // The one-second waits let each camera switch render before the next capture, because
            // CaptureScreenshot saves at the end of a frame.
            yield return new WaitForSeconds(1);
            obj.transform.position = Vector3.zero;
            obj.transform.rotation = Quaternion.identity;
            SetActiveObject(obj);
            SetActiveCamera(true);
            Application.CaptureScreenshot(Application.persistentDataPath + "/" + obj.name + "front.PNG", 10);
            yield return new WaitForSeconds(1);
            SetActiveCamera(false);
            Application.CaptureScreenshot(Application.persistentDataPath + "/" + obj.name + "side.PNG", 10);
            Debug.Log(Application.persistentDataPath + "/" + obj.name + "side.PNG");
        }
    }

    private void SetActiveCamera(bool state)
    {
        frontCamera.enabled = state;
        // The two cameras are always set opposite: true shows the front view, false the side view.
        sideCamera.enabled = !state;
    }

    #region Methods

    private void SetActiveObject(GameObject go)
    {
        foreach (var obj in objts)
        {
            obj.SetActive(obj == go);
        }
    }
    #endregion
}
