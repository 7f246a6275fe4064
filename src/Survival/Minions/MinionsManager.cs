/*
 * Tracks which creep types are unlocked, using a BitArray indexed by the Creeps enum. It loads the
 * bits asynchronously from a cloud snapshot and rebuilds one CreepSlot per enum value from them.
 * When a creep's unlock flag changes, the packed bits are saved back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AI;
using GameEvents;
using GALMEZA.Patterns;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Minions
{
    public class MinionsManager : Singleton<MinionsManager>
    {
        public const string keyName = "MinionsSave";

        [SerializeField]
        private GameObject minionSlotPrefab;
        [SerializeField]
        private Transform slotsRoot;
        [SerializeField]
        private GameObject[] minionsPrefabs;

        /// <summary>
        /// Starts with one bit per enum value, all false, until a snapshot replaces it.
        /// </summary>
        private BitArray bits = new BitArray(Enum.GetNames(typeof(Creeps)).Length);
        private List<GameObject> items = new List<GameObject>();

        void Start ()
        {
            items.Clear();
            Debug.Log("Minions start");
            DespawnSlots();
        }

        public void UpdateSlots()
        {
            // No slots means nothing has loaded yet, so the player is told to wait.
            if (items.Count == 0)
                SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.ShowToastNotification(Localization.GetTip("Wait data load."));

            Debug.Log("LoadData");
            // Loading is asynchronous, and the slots are built only in OnGetData.
            SingletonMonoBehaviour<CloudServicesManager>.Instance.LoadData(keyName, OnGetData);
        }

        private void DespawnSlots()
        {
            Debug.Log("DespawnSlots");

            foreach (var x in items)
                SmartPool.Instance.Despawn(x);
            items.Clear();
        }

        private void SpawnCreeps()
        {
            DespawnSlots();

            // Falls back to 32 false bits built from four zero bytes.
            if (bits.Length == 0)
                bits = new BitArray(BitConverter.GetBytes(0));

            Debug.Log("BitArray");
            // Slot i uses minionsPrefabs[i] and bits[i], so both must have at least as many
            // entries as Creeps has values, in enum order.
            for (int i = 0; i < Enum.GetNames(typeof(Creeps)).Length; i++)
            {
                Debug.Log(i);
                var go = SmartPool.Instance.Spawn(minionSlotPrefab, slotsRoot, Vector3.one);
                go.GetComponent<CreepSlot>().Init((Creeps)i, minionsPrefabs[i], bits[i]);
                Debug.Log(go);
                items.Add(go);
            }
        }

        private void OnGetData(GP_SpanshotLoadResult _result)
        {
            if (items.Count == 0)
            {
                SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.ShowToastNotification(Localization.GetTip("Data loaded."));
            }
            SetBits(_result);
            SpawnCreeps();
        }

        public void AddCreep(Creeps creep, bool state = true)
        {
            bits[(int)creep] = state;

            // Packs the bits into bytes with one byte to spare; for example, 12 bits give 2 bytes
            // and 8 bits also give 2. Because a reload builds Length = bytes × 8, the array grows
            // to a multiple of 8 after a round trip.
            byte[] myBytes = new byte[bits.Length / 8 + 1];
            bits.CopyTo(myBytes, 0);

            SpawnCreeps();

            SingletonMonoBehaviour<CloudServicesManager>.Instance.SaveData(keyName, myBytes);
        }


        void SetBits(GP_SpanshotLoadResult _result)
        {
            // A failed load keeps whatever bits are already held.
            if (!_result.IsSucceeded)
                return;

            bits = new BitArray(_result.Snapshot.bytes);
            Debug.Log("Bits Length " + bits.Length);
        }
    }
}
