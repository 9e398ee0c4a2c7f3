/*
 * Buffers gameplay operations and hands them to OperationPublisher in batches. Add queues an
 * operation and restarts an idle timer, and Update publishes once the player has been idle for a
 * few seconds. When nothing has been queued for a minute, Update adds a heartbeat StepTime. Saves
 * and steal events publish at once, and the event handlers pass purchases, spins and steals to
 * Economy.Engine.AddOperation.
 */
using UnityEngine;
using SYRIVO.GameShared;
using System.Collections.Generic;

public class OperationRecorder : SingletonBehaviour<OperationRecorder>, IEvents, IOperationRecorder {

	const float HEARTBEAT_INTERVAL = 60;

	public bool PublishImmediately = false;

	List<Operation> m_ops;

	/// <summary>
	/// Seconds of idle time before Update publishes; OnEnable lowers it to 1 for the internal test
	/// engine.
	/// </summary>
	float PUBLISH_AFTER_IDLE_FOR = 5;

	/// <summary>
	/// Time.time of the last Add or publish, which drives both idle checks in Update.
	/// </summary>
	float m_lastOperationSaved;

	public List<Operation> Ops { get { return m_ops; } }

	long Timestamp { get { return Economy.Engine.EpochSeconds; } }

	void OnEnable() {
        GameProgress.OnSaveProgress += PublishOperations;

        if (SingletonBehaviour<EnvironmentSettings>.Instance.InternalTestEngine)
			PUBLISH_AFTER_IDLE_FOR = 1;
	}

    void OnDisable() {
        GameProgress.OnSaveProgress -= PublishOperations;
    }

	public void Add(Operation op) {
		m_lastOperationSaved = Time.time;
		// The list is created lazily, so until the first Add, Update neither sends heartbeats nor
		// publishes.
		if (m_ops == null) {
			m_ops = new List<Operation>();
		}
		m_ops.Add(op);

		if (IsTestEnvironment() && PublishImmediately) {
			PublishOperations();
		}
	}

	void Update() {
		// Publish a heartbeat operation to ensure that the server knows the game is running
		// when the player is idle
		if (m_ops != null && m_ops.Count == 0 && Time.time - m_lastOperationSaved > HEARTBEAT_INTERVAL) {
			// Adding the heartbeat does not reset the timer, so the idle check below publishes it
			// in the same frame.
			m_ops.Add(new Operation(Economy.Engine.EpochSeconds, Operation.OperationType.StepTime, -1, -1, null));
		}

		if (m_ops != null && m_ops.Count > 0 && Time.time - m_lastOperationSaved > PUBLISH_AFTER_IDLE_FOR) {
			m_lastOperationSaved = Time.time;
			PublishOperations();
		}
	}

	bool IsTestEnvironment() {
	    return GameProgress.Instance != null && GameProgress.Instance.Server == ServerType.Development;
	}

	/// <summary>
	/// Every batch gets a closing StepTime stamped with engine time before posting. The list is
	/// replaced in every case, including when no publisher exists.
	/// </summary>
	public void PublishOperations() {

        if (m_ops != null) {
            Logging.Log("Publishing operations : " + m_ops.Count);
            if (OperationPublisher.Instance != null && m_ops.Count > 0) {
                m_ops.Add(new Operation(Timestamp, Operation.OperationType.StepTime, -1, -1, null));
                OperationPublisher.Instance.PostOperations(m_ops);
            }
            m_ops = new List<Operation>();
        }

    }

	#region Events

	public void OnPurchaseMarket(AreaData area) {
		Economy.Engine.AddOperation(Operation.OperationType.PurchaseMarket, area.Code);
	}

	public void OnIndustryPerkUpdated(PerkData industryPerk) {}

	public void OnRecalculateEarnings(BusinessData bd) { }

	public void OnEconomyUpdate() {}

	public void OnSpinsUpdate() {}

	public void OnPurchaseBusiness(BusinessData bd) {}

	public void OnUpgradeBusiness(BusinessData bd) {}

	#endregion

    public void OnSpin(int result, int cheatSector) {
        Economy.Engine.AddOperation(Operation.OperationType.Spin, result, cheatSector);
    }

    /// <summary>
    /// Steal requests and results are published at once rather than waiting for the player to go
    /// idle.
    /// </summary>
    public void OnStealRequest() {
        Economy.Engine.AddOperation(Operation.OperationType.StealRequest);
        PublishOperations();
    }

    public void OnStealResult(int target) {
        Economy.Engine.AddOperation(Operation.OperationType.StealResult, target);
        PublishOperations();
    }

    public void OnProduction(ProductionData production){ }

    public void OnPlayerLevelUp(PlayerLevelConfigurationRow levelUpData)

    {

    }
}
