using UnityEngine;
using System.Collections.Generic;

using System;
using Rating;

namespace GameItems
{
    /// <summary>
    /// to create building there are 2ways of quard mode : 1 when we are intending to build on one place. 2 is when you can drag it to select several grids
    /// to create the building must have 
    /// 1. box collider (plane mode) should be attached on GO to raycaste 
    /// 2. script placeitem
    /// 3. create set in placebuild prefab
    /// prefab of parts must be in start condition (Physics.raycast(start,end) start.y<end.y)
    /// </summary>
    public class PlaceItem : DB_Core, PlaceAble
    {
        public int placingID;
        public bool requierCombine;
        public bool normalize;
        public Vector3 deltaRotation;
        public GameObject[] addMeshColider;
        public bool enableTriggers = true;
        public bool convex;
        public bool isCheckCollisions = true;
        public Behaviour[] destroyBeh;
        public Behaviour[] activateBeh;
        public GameObject[] activate;
        public System.Collections.Generic.List<AllItems> combineName;
        public List<CombinedPoints> combineBuildName;
        public BuildingTypes buildingType;
        public string[] crossTags;

        public bool isCheckDif;
        public Vector3 rayOffSet;
        public float maxHeightDif;
        /// <summary>
        /// used to determine who have the same parent, parent select true
        /// </summary>
        public int matrixId;
        public Vector2 pointDelta;
        public bool isMatrixPart;
        #region EVENTS
        public static event Action itemPlaced;
        #endregion
        /// <summary>
        /// Saved buildings being restored pass isFromSave so itemPlaced is not raised again. Other
        /// PlaceAble components on the same object are placed too, skipping this one to avoid
        /// recursion.
        /// </summary>
        public void Place(bool isFromSave = false)
        {
            if (!isFromSave )
                if (itemPlaced != null) itemPlaced();
            var placeables = GetComponents<PlaceAble>();
            foreach (var item in placeables)
            {
                if (item == this) continue;
                Debug.LogWarning("Place()");
                item.Place();
            }
            var ws = GetComponent<GameWorkbench>();
            if (ws != null)
            {
                // Each workbench type on the object raises its count in CraftManager by one.
                foreach (var type in ws.types)
                    CraftManager.instance.AddWorkBench(type, 1);
            }

            if (destroyBeh.Length > 0) DestroyComponentsOnPlace();
            if (enableTriggers) EnableTriggers();
            // destroyBeh, addMeshColider and activate must be assigned, even empty, as their
            // lengths are read directly.
            if (addMeshColider.Length > 0) AddMeshCollider();
            foreach (var itemGo in activate)
                itemGo.SetActive(true);

        }
        public void DestroyComponentsOnPlace()
        {
            foreach (var item in destroyBeh)
            {
                Destroy(item);
            }
        }

        public void AddMeshCollider()
        {
            // The BoxCollider list is built but not used here.
            var allColliders = new List<BoxCollider>();
            var col = GetComponent<BoxCollider>();
            if (col != null)
                allColliders.Add(col);

            allColliders.AddRange(GetComponentsInChildren<BoxCollider>());

            foreach (var go in addMeshColider)
            {
                // The old collider goes before the MeshCollider is added, so each listed object
                // keeps a single collider.
                Destroy(go.GetComponent<Collider>());
                var meshCollider = go.AddComponent<MeshCollider>();
                meshCollider.convex = convex;
            }

        }
        /// <summary>
        /// Switches every BoxCollider on the root and children to solid, so placed parts block
        /// movement.
        /// </summary>
        public void EnableTriggers()
        {
            var allColliders = new List<BoxCollider>();
            var col = GetComponent<BoxCollider>();
            if (col != null)
                allColliders.Add(col);
            foreach (var childCollider in GetComponentsInChildren<BoxCollider>())
            {
                allColliders.Add(childCollider);
            }

            foreach (var collider in allColliders)
            {
                collider.isTrigger = false;
            }
        }




        public struct CheckHightDifference
        {
            public bool isCheckDif;
            public Vector3 rayOffSet;
            public float maxHeightDif;
        }


    }



}
