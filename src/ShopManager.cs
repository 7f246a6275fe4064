/*
 * Builds the shop UI. On Start it lists the in-app products and fills a second container with the
 * BalanceManager bundles whose Type is "Shop". If billing is not connected yet, Init subscribes to
 * OnServiceConnected and starts a connection; the handler removes itself and builds the product
 * list on success. The inited flag stops the product list from being built twice.
 */
using System.Linq;
using GameItems;
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    public GameObject resourcesPrefab;
    public Transform resContainer;
    public GameObject shopPrefab;
    public Transform container;
    public Text errorText;

    private bool inited;

    #region Methods

    private void Start()
    {
        Init();
        CreateResourcesSlots();
    }

    private void CreateResourcesSlots()
    {
        if (!resourcesPrefab)
        {
            return;
        }
        if (!resContainer)
        {
            return;
        }

        // Each matching balance entry becomes one pooled slot, using its Name, its HP as the cost
        // and its files converted to items.
        var shopBalance = BalanceManager.ShopBalance.Where(x => x.Type == "Shop");
        foreach (var res in shopBalance)
        {
            var go = SmartPool.Instance.Spawn(resourcesPrefab, resContainer, Vector3.one);
            var slot = go.GetComponent<ShopSlot>();
            slot.Init(res.Name, res.HP, BalanceManager.ToItems(res.files));
        }
    }

    private void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
    {
        // The handler removes itself first, so it runs once per Connect attempt; a failed
        // connection is not retried here.
        UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;
        Debug.Log(
            result.isSuccess ? "Connected" : "Failed to connect"
            );
        if (result.isSuccess)
        {
            InitProducts();
        }
    }

    private void Init()
    {
        if (isConected)
        {
            InitProducts();
        }
        else
        {
            UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
            UM_InAppPurchaseManager.Client.Connect();
        }
    }

    private void InitProducts()
    {
        if (inited)
        {
            return;
        }
        if (!shopPrefab)
        {
            return;
        }
        foreach (var item in UM_InAppPurchaseManager.InAppProducts)
        {
            // SetParent keeps the world transform by default, so the local scale is reset to one
            // after parenting.
            var go = (GameObject)Instantiate(shopPrefab, container.position, Quaternion.identity);
            var t = go.transform;
            t.SetParent(container);
            t.localScale = Vector3.one;
            t.rotation = Quaternion.identity;
            t.GetComponent<BillingItem>().InitProduct(item);
        }
        // Set only after the loop, and only when shopPrefab exists, so a missing prefab leaves the
        // list free to be built later.
        inited = true;
    }

    public static bool isConected { get { return UM_InAppPurchaseManager.Client.IsConnected; } }
    #endregion
}
