/*
 * Tracks the interactables whose colliders are inside the player's sphere trigger, and acts on the
 * first of them when the use input fires. Entering adds items and shows their icons, and leaving
 * hides and drops them. Each change prunes dead or unusable entries and shows the use button only
 * while the list is not empty. The icon shader flag marks the first entry, which is the one the
 * next use will act on.
 */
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
			// Keeps the sphere collider radius in step with the range, so the trigger reach
			// changes at once.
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
		// Nulls are removed first so the second filter can read the members of every entry left.
		icons.RemoveAll(x => x == null);
		icons.RemoveAll(x => !x.canInteract || x.icon == null || !x.icon.activeInHierarchy);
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
			// Only the first icon, the one Use acts on, gets 0; the rest get 1.
			material.SetFloat("_UseNewColor", (i == 0) ? 0f : 1f);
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
		if (PlacingItemSystem.Instance && PlacingItemSystem.Instance.placingItem != null)
		{
			TipsController.instance.SetTip("Finish Placing First");
			return;
		}
		// The list is pruned before and after, because stale entries must not be used and the used
		// item may stop being usable.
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
		InteractRange = ((!state) ? defaultRange : 0.01f);
	}

	private void OnTriggerEnter(Collider _collider)
	{
		InteractableBase[] interactables = _collider.GetComponents<InteractableBase>();
		if (interactables.Length == 0) interactables = _collider.GetComponentsInParent<InteractableBase>();
		if (interactables == null)
		{
			return;
		}
		foreach (InteractableBase interactableBase in interactables)
		{
			if (interactableBase.canInteract && interactableBase.interactTime != 0f)
			{
				interactableBase.SpawnIcon();
				AddIcon(interactableBase);
			}
		}
		PickupTrigger.pickupTriggerEnter();
	}

	private void OnTriggerExit(Collider _collider)
	{
		IInteractable[] interactables = _collider.GetComponents<IInteractable>();
		if (interactables == null)
		{
			return;
		}
		foreach (IInteractable interactable in interactables)
		{
			if (interactable.canInteract)
			{
				interactable.DespawnIcon();
				RemoveIcon(interactable);
			}
		}
	}
}
