using SYRIVO.GameShared;

/// <summary>
/// Passes the engine's events on to GameProgress's events of the same meaning, which the client's
/// views listen to. Spins and steals have no GameProgress event; OperationRecorder records them.
/// </summary>
public class ClientEventHandler : IEvents {

	public void OnPurchaseBusiness(BusinessData business) {
		GameProgress.OnPurchaseBusiness.Invoke(business);
	}

	public void OnUpgradeBusiness(BusinessData business) {
		GameProgress.OnUpgradeBusiness.Invoke(business);
	}

	public void OnPurchaseMarket(AreaData area) {
		GameProgress.OnPurchaseMarket.Invoke(area);
	}

	public void OnEconomyUpdate() {
		GameProgress.OnEconomyUpdate.Invoke();
	}

	public void OnSpinsUpdate() {
		GameProgress.OnSpinsUpdate.Invoke();
	}

	public void OnSpin(int resultSector, int cheatSector) {
	}

	public void OnStealRequest() {
	}

	public void OnStealResult(int target) {
	}

	public void OnProduction(ProductionData production) {
		GameProgress.OnProduction.Invoke(production);
	}

	public void OnIndustryPerkUpdated(PerkData industryPerk) {
		GameProgress.OnIndustryPerkUpdated.Invoke(industryPerk);
	}

	public void OnRecalculateEarnings(BusinessData business) {
		GameProgress.OnRecalculateEarnings.Invoke(business);
	}

	public void OnPlayerLevelUp(PlayerLevelConfigurationRow levelUpData) {
		GameProgress.OnPlayerLevelUp.Invoke(levelUpData);
	}
}
