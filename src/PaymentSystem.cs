using System;
using System.Collections;
using System.Collections.Generic;
using SYRIVO.GameShared;

/// <summary>
/// In-app payments. The store's billing is not here, so nothing is ever paid on this device; the
/// purchases the server has verified arrive in the player data (RecentPurchases), and
/// CheckPurchases grants them.
/// </summary>
public class PaymentSystem {

	public static PaymentSystem Instance { get; } = new PaymentSystem();

	public IEnumerator Initialize(Action<bool> callback) {
		yield return null;
		callback(true);
	}

	/// <summary>
	/// Grants the verified purchases, records that they were used up so the server does the same,
	/// and shows what was bought.
	/// </summary>
	public void CheckPurchases() {
		List<IapConfigurationRow> bought = Economy.Model.CheckPurchases();
		if (bought.Count > 0) {
			Economy.Engine.AddOperation(Operation.OperationType.IAPPurchase, Operation.Iap_Consume);
			SingletonPersistentBehaviour<PopupFactory>.Instance.ShowIapBoughtPopup(bought);
		}
	}
}
