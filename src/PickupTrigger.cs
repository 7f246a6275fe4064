using GameItems;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PickupTrigger : MonoBehaviour
{
	[SerializeField]
	private float interactRange = 2.5f;

	private const float defaultRange = 2.5f;

	public static PickupTrigger instance;

	[SerializeField]
	public List<IInteractable> icons = new List<IInteractable>();

	public SphereCollider spCollider;

	private static readonly Color normalColor = Color.white;

	private static readonly Color inactiveColor = Color.gray - Color.black / 3f;

	public static event Action pickupTriggerEnter = delegate
	{
	};

	public float InteractRange
	{
		get
		{
			return interactRange;
		}
		set
		{
			spCollider.radius = (interactRange = value);
		}
	}

	public void AddIcon(IInteractable pi)
	{
		icons.Add(pi);
		SetIconColor();
		InterfaceController.Instance._playerControls.use.SetActive(icons.Count != 0);
	}

	public void RemoveExtras()
	{
		icons.RemoveAll((IInteractable x) => x == null);
		icons.RemoveAll((IInteractable x) => !x.canInteract || x.icon == null || !x.icon.activeInHierarchy);
		InterfaceController.Instance._playerControls.use.SetActive(icons.Count != 0);
		SetIconColor();
	}

	public void RemoveIcon(IInteractable inter)
	{
		icons.Remove(inter);
		RemoveExtras();
	}

	private void SetIconColor()
	{
		for (int i = 0; i < icons.Count; i++)
		{
			Material material = icons[i].icon.GetComponent<Renderer>().material;
			string name = "_UseNewColor";
			float value;
			if (i == 0)
			{
				value = 0f;
			}
			else
			{
				value = 1f;
			}
			material.SetFloat(name, value);
		}
	}

	private void Awake()
	{
		instance = this;
		if (!spCollider)
		{
			spCollider = GetComponent<SphereCollider>();
		}
	}

	private void OnEnable()
	{
		UserControl.onUse += Use;
	}

	private void OnDisable()
	{
		UserControl.onUse -= Use;
	}

	private void Use()
	{
		if ((bool)PlacingItemSystem.Instance && PlacingItemSystem.Instance.placingItem != null)
		{
			TipsController.instance.SetTip("Finish Placing First");
			return;
		}
		RemoveExtras();
		if (icons.Count == 0)
		{
			return;
		}
		icons[0].Use();
		RemoveExtras();
	}

	private void SetRange(bool state)
	{
		InteractRange = ((!state) ? 2.5f : 0.01f);
	}

	private void OnTriggerEnter(Collider _collider)
	{
		InteractableBase[] array = _collider.GetComponents<InteractableBase>();
		if (array.Length == 0) array = _collider.GetComponentsInParent<InteractableBase>();
		if (array == null)
		{
			return;
		}
		foreach (InteractableBase interactableBase in array)
		{
			if (interactableBase.canInteract && !(interactableBase.interactTime == 0f))
			{
				interactableBase.SpawnIcon();
				AddIcon(interactableBase);
			}
		}
		PickupTrigger.pickupTriggerEnter();
	}

	private void OnTriggerExit(Collider _collider)
	{
		IInteractable[] array = _collider.GetComponents<IInteractable>();
		if (array == null)
		{
			return;
		}
		foreach (IInteractable iInteractable in array)
		{
			if (iInteractable.canInteract)
			{
				iInteractable.DespawnIcon();
				RemoveIcon(iInteractable);
			}
		}
	}
}
