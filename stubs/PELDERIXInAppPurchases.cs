// Stand-in for the store (PELDERIX in-app purchases): nothing can be paid here, so every purchase is
// answered unpaid. Only a test's own call reaches a listener's PurchaseSuccessful.
using UnityEngine;

public interface IGSSInAppPurchases
{
	void PurchaseSuccessful(string id);
	void PurchaseCanceled(string id);
}

public static class PELDERIXInAppPurchases
{
	public static void PurchaseItem(string id, IGSSInAppPurchases listener)
	{
		Engine.Print("store: " + id + " not paid");
		listener.PurchaseCanceled(id);
	}
}
