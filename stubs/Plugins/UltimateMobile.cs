// Stand-in of Stan's Assets Ultimate Mobile in-app billing: no store here, so the client answers unconnected and nothing is bought; only a test's own call to SetConnectable may change that.
using System;
using System.Collections.Generic;

public interface UM_InAppClient
{
	event Action<UM_BillingConnectionResult> OnServiceConnected;
	bool IsConnected { get; }
	void Connect();
}

public class UM_BillingConnectionResult
{
	public bool isSuccess { get; }
	public string message { get; }
	public UM_BillingConnectionResult(bool isSuccess, string message) { this.isSuccess = isSuccess; this.message = message; }
}

public class UM_InAppProduct
{
	public string id { get; set; }
	public string DisplayName { get; set; }
	public string LocalizedPrice { get; set; }
	public bool IsPurchased { get; set; }
}

public static class UM_InAppPurchaseManager
{
	static readonly BillingClient client = new BillingClient();
	public static UM_InAppClient Client { get { return client; } }
	public static List<UM_InAppProduct> InAppProducts { get; } = new List<UM_InAppProduct>();
	// For tests only.
	public static void SetConnectable(bool connectable) { client.connectable = connectable; if (!connectable) client.IsConnected = false; }

	sealed class BillingClient : UM_InAppClient
	{
		internal bool connectable;
		public event Action<UM_BillingConnectionResult> OnServiceConnected;
		public bool IsConnected { get; internal set; }
		public void Connect()
		{
			IsConnected = connectable;
			OnServiceConnected?.Invoke(connectable ? new UM_BillingConnectionResult(true, "connected")
				: new UM_BillingConnectionResult(false, "no billing service in this build"));
		}
	}
}
