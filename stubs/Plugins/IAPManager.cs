// Stand-in for the in-app purchase service (billing), which is not rebuilt: there is no store
// here, so every purchase answers unpaid. Only a test's own call may make it answer paid.
using System;

public class IAPManager
{
	public class IAPItem
	{
		public string name;
	}

	public event Action<IAPItem> ItemPurchased;
	public event Action<IAPItem> PurchaseFailed;

	static bool answerPaid;

	/// <summary>For tests only: makes the next purchases answer paid (true) or unpaid (false).</summary>
	public static void AnswerPaidForTest(bool paid) { answerPaid = paid; }

	/// <summary>No store to ask: no price is known.</summary>
	public string GetLocalPrice(string name) { return string.Empty; }

	public void Buy(string name)
	{
		IAPItem item = new IAPItem { name = name };
		Action<IAPItem> answer = answerPaid ? ItemPurchased : PurchaseFailed;
		if (answer != null) answer(item);
	}
}
