// Stand-in for the in-app billing plug-in: only the members the game calls. Every purchase
// answers unpaid (nothing is reported back). Only a test's own call to PayForTest makes one pay.
using UnityEngine;

public static class AndroidPurchases
{
	// Store product ids of the five jewel packs (Character.JewelID holds the same ids).
	public static string[] PurchasableItems = { "jewel_1", "jewel_2", "jewel_3", "jewel_4", "jewel_5" };

	public static void PurchaseItem(string productId)
	{
		Debug.Log("AndroidPurchases.PurchaseItem(" + productId + "): not paid.");
	}

	/// <summary>
	/// For tests only (nothing else calls it): reports productId as paid, as the store does, by
	/// sending "PurchaseJewel" with the id to the lobby's "UpgradeScene" object.
	/// </summary>
	public static void PayForTest(string productId)
	{
		GameObject.Find("UpgradeScene").SendMessage("PurchaseJewel", productId);
	}
}
