using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The crosshair at the screen centre: it moves onto a target in reach and takes the attack colour
/// while an attack can hit.
/// </summary>
public class CrossHairIndicator : MonoBehaviour
{
	public enum CrossHairStates
	{
		CanAttack
	}

	public static CrossHairIndicator Instance { get; private set; }

	[SerializeField] private Image crossHair;
	[SerializeField] private Color normalColor = Color.white;
	[SerializeField] private Color attackColor = Color.red;

	public Ray attackRay
	{
		get
		{
			Transform cam = Camera.main.transform;
			return new Ray(cam.position, cam.forward);
		}
	}

	void Awake()
	{
		Instance = this;
	}

	// The crosshair is anchored at the centre of its canvas, so the target's viewport point is
	// scaled to the canvas size.
	public void UpdateTarget(Vector3 worldPosition)
	{
		Vector3 viewport = Camera.main.WorldToViewportPoint(worldPosition);
		Vector2 canvasSize = ((RectTransform)crossHair.rectTransform.parent).sizeDelta;
		crossHair.rectTransform.anchoredPosition = new Vector2((viewport.x - 0.5f) * canvasSize.x, (viewport.y - 0.5f) * canvasSize.y);
	}

	public void AddState(CrossHairStates state, bool value)
	{
		crossHair.color = value ? attackColor : normalColor;
	}

	public void Clear()
	{
		crossHair.rectTransform.anchoredPosition = new Vector2(0, 0);
	}
}
