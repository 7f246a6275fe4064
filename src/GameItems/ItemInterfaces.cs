/*
 * Contracts for usable objects with an icon, for placing that may come from a save, and an empty
 * Slot marker.
 */
using UnityEngine;

namespace GameItems
{
    public interface IInteractable
    {
        bool canInteract { get; }
        GameObject icon { get; }
        void Use();
        void DespawnIcon();
    }

    public interface PlaceAble
    {
        void Place(bool isFromSave = false);
    }

    public interface Slot
    {
    }
}
