/*
 * UI slot for one creep type that summons it and then blocks further summons for a cooldown. The
 * fill image runs from 1 down to 0 over callDownSpeed seconds, and a running cooldown coroutine in
 * reset blocks SetActive. The fill amount and a timestamp are saved on disable. On enable the time
 * spent away is subtracted, so the cooldown keeps running while the slot is hidden. A locked slot
 * shows a buy panel: it either plays an ad when the cost is zero or spends gold and unlocks the
 * creep through MinionsManager.
 */
using System;
using System.Collections;
using System.Linq;
using Survival.Minions;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Minions
{
    public class CreepSlot : MonoBehaviour
    {
        /// <summary>
        /// The icon sprite is loaded from Resources at "Pets/" followed by the creep's enum name.
        /// </summary>
        public const string resourcesPath = "Pets";

        [SerializeField]
        private Image icon;
        private GameObject minionPrefab;
        private int cost;
        public Image filledPlace;

        public GameObject buyThisPanel;
        public Text costText;
        public string saveKey;
        public float callDownSpeed;
        public bool sharedCallDown;
        private Creeps creep;

        /// <summary>
        /// Non-null while a cooldown coroutine is running. Reset sets it back to null when the fill
        /// reaches zero.
        /// </summary>
        public IEnumerator reset;

        public void Init(Creeps c, GameObject prefab, bool isActive = true)
        {
            creep = c;
            saveKey = c.ToString();
            minionPrefab = prefab;
            icon.sprite = Resources.Load<Sprite>(string.Format("{0}/{1}", resourcesPath, c));
            // The cost is the HP field of the shop entry whose name matches the creep; without an
            // entry the cost is 0, which makes BuyThis offer an ad.
            var resource = BalanceManager.ShopBalance.FirstOrDefault(x =>x.Name == c.ToString());
            if (resource != null)
            {
                cost = resource.HP;
                costText.text =  resource.HP.ToString();
            }
            else
            {
                cost = 0;
                costText.text = "0";
            }
            // A full cooldown therefore lasts 300 seconds.
            callDownSpeed = 300;
            // The buy panel covers slots that are not unlocked.
            buyThisPanel.SetActive(!isActive);
        }

        public void SetActive()
        {
            if (reset != null)
                return;

            // With a shared cooldown, every sibling slot that also shares starts its cooldown too.
            // The coroutines run on this slot's component, not on each sibling's own.
            if (sharedCallDown)
            {
                var slots = transform.parent.GetComponentsInChildren<CreepSlot>();
                foreach(var slot in slots)
                {
                    if (slot.sharedCallDown)
                    {
                        slot.filledPlace.fillAmount = 1;
                        slot.reset = slot.Reset();
                        StartCoroutine(slot.reset);
                    }
                }
            }else
            {
                filledPlace.fillAmount = 1;
                reset = Reset();
                StartCoroutine(reset);
            }

            MinionPlacing.Instance.TurnOn(minionPrefab);
        }

        /// <summary>
        /// Each frame takes deltaTime/callDownSpeed off the fill. At 300 seconds, that is 1/300 per
        /// second of play, regardless of frame rate.
        /// </summary>
        public IEnumerator Reset()
        {
            while (filledPlace.fillAmount > 0)
            {
                yield return null;
                filledPlace.fillAmount -= Time.deltaTime / callDownSpeed;
            }
            reset = null;
        }

        private void OnEnable()
        {
            // Restores the saved fill and subtracts the time spent away. For example, a saved 0.5
            // and 90 seconds away gives 0.5 - 90/300 = 0.2, so 60 seconds of cooldown remain.
            filledPlace.fillAmount = SaveController.GetKey<float>(saveKey, MySingleton.saveID);
            var secondsValue = SaveController.GetKey<string>(saveKey + "time", MySingleton.saveID);
            if (!string.IsNullOrEmpty(secondsValue))
            {
                var beginTime = DateTime.Parse(secondsValue);
                var curTime = DateTime.Now - beginTime;
                var seconds = (float)curTime.TotalSeconds;
                filledPlace.fillAmount -= seconds / callDownSpeed;
            }

            if (filledPlace.fillAmount > 0)
            {
                // Stops any previous cooldown before starting a new one, so the fill is never
                // reduced twice per frame.
                if (reset != null)
                    StopCoroutine(reset);

                reset = Reset();
                StartCoroutine(reset);
            }
        }

        private void OnDisable()
        {
            if (!SaveController.instance)
                return;

            // Saving the fill and the current time lets OnEnable work out how much of the cooldown
            // passed while the slot was hidden.
            SaveController.instance.WriteKey<float>(saveKey, filledPlace.fillAmount, MySingleton.saveID);
            SaveController.instance.WriteKey<string>(saveKey + "time", DateTime.Now.ToString(), MySingleton.saveID);

            // Disabling the object stops its coroutines, so reset is cleared here; otherwise a
            // stale reference would keep SetActive returning early.
            reset = null;
        }



        void BuyThis()
        {
            // A zero cost, which Init sets when there is no shop entry, unlocks the creep by
            // showing an ad instead of spending gold.
            if (cost == 0)
            {
                if (AdvertiseService.ShowSkipableAds())
                {
                    buyThisPanel.SetActive(false);
                }
                else
                {
                    ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.RewardNotReady, ErrorDialog.ActionType.onlyCansel);
                }
                return;
            }

            Debug.Log(cost +"PlayerStats.instance.goldValue " + PlayerStats.instance.goldValue);
            if (cost > PlayerStats.instance.goldValue)
            {
                ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.NotEnoughtMoney, null);
            }
            else
            {
                // Gold is taken only when the player confirms the dialog. AddCreep then sets the
                // unlock bit and rebuilds every slot.
                ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.ShopSure, () =>
                {
                    PlayerStats.CallAddGold(-cost, false);
                    ErrorDialog.Instance.SetActive(false);
                    MinionsManager.Instance.AddCreep(creep, true);
                });
            }
        }
    }
}
