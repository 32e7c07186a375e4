// Stand-in for the device's billing service: it takes no payment, so every purchase answers unpaid.
using UnityEngine;

public interface IBilling
{
	bool Purchase(string productId);
}

public class Billing : IBilling
{
	public static IBilling service = new Billing();

	public bool Purchase(string productId)
	{
		Debug.Log("Billing: " + productId + " not paid");
		return false;
	}

	internal static void Reset() => service = new Billing();
}
