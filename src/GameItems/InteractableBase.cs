using UnityEngine;

namespace GameItems
{
    /// <summary> 
    /// Base simple item that is interactable. 
    /// </summary>
    public class InteractableBase : MonoBehaviour, IInteractable
    {
        /// <summary>
        /// indicates if the item can be detectable by ray 
        /// </summary>
        public virtual bool canInteract { get { return false; } }
        /// <summary>
        /// The spawned icon of a subclass that gives a path.
        /// </summary>
        public virtual GameObject icon { get; set; }
        public virtual string path { get { return null; } }
        /// <summary>
        /// for now used to return the picking time for items
        /// </summary>
        public virtual float interactTime { get { return 0; } }

        public virtual void SpawnIcon()
        {
            // Skips when there is no icon prefab path or an icon already exists, so repeated calls
            // spawn only one.
            if (path == null || icon != null) return;

            // Lifted to the BoxCollider centre height when one exists.
            icon = SmartPool.Instance.Spawn((Resources.Load(path) as GameObject), transform.position + (GetComponent<BoxCollider>()!= null ? GetComponent<BoxCollider>().center.y*Vector3.up : Vector3.zero), Quaternion.identity);
            icon.transform.SetParent(transform);
        }

        public virtual void DespawnIcon()
        {
            // Calling it with no icon does nothing.
            if (icon == null) return;

            SmartPool.Instance.Despawn(icon);
            icon = null;
        }

        public virtual void Use()
        {
        }
    }
}
