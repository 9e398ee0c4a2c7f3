/*
 * Base for task trackers. Each tracker receives game events from the engine's distributor from
 * construction until Stop. It records progress in the TaskData it was given, with Values[0] as the
 * shared progress Value, capped at Config.X by default. Subclasses override only the event hooks
 * they need; the others do nothing.
 */
namespace SYRIVO.GameShared
{
	/// <summary>
	/// Represents a running task goal and tracks the progress of it.
	/// Progress is stored in a datastructure TaskData, tracking any
	/// necessary values.
	/// Value is a common usage index in TaskData
	/// </summary>
	public abstract class TaskTracker : IEvents, ITaskTracker
	{
		protected TaskData m_data;
		protected TaskConfiguration m_config;
		protected Engine m_engine;

		protected TaskTracker(Engine engine, TaskConfiguration config, TaskData data)
		{
			m_engine = engine;
			m_config = config;
			m_data = data;
			m_engine.Distributor.AddListener(this);
			Dirty = false;
		}

		public bool Dirty { get; protected set; }
		/// <summary>
		/// Setting the value clamps it to GetMaxValue and marks Dirty only on a change: with X = 5,
		/// setting 7 stores 5, and setting 5 again leaves Dirty alone.
		/// </summary>
		public long Value
		{
			get
			{
				return m_data.Values[0];
			}
			protected set
			{
				if (value > GetMaxValue())
				{
					value = GetMaxValue();
				}
				
				if (value != m_data.Values[0])
				{
					m_data.Values[0] = value;
					Dirty = true;
				}
			}
		}

		public TaskConfiguration Config
		{
			get
			{
				return m_config;
			}
		}

		public TaskData Data
		{
			get
			{
				return m_data;
			}
		}
		
		protected PlayerData Player
		{
			get
			{
				return m_engine.Player;
			}
		}

		public virtual long GetMaxValue()
		{
			return m_config.X;
		}

		public void ClaimReward()
		{
			m_engine.Tasks.ClaimTask(Config.Id);
		}

		/// <summary>
		/// Reading the data for saving clears Dirty; TaskModel.StepTo calls this every step.
		/// </summary>
		public TaskData GetDataToSave()
		{
			Dirty = false;
			return m_data;
		}

		/// <summary>
		/// Must be called when a tracker is dropped, or it keeps receiving events.
		/// </summary>
		public void Stop()
		{
			m_engine.Distributor.RemoveListener(this);
		}

		public bool IsComplete()
		{
			return Value >= GetMaxValue();
		}
		
		public virtual void OnPurchaseBusiness(BusinessData business)
		{
		}
		
		public virtual void OnUpgradeBusiness(BusinessData business)
		{
		}
		
		public virtual void OnPurchaseMarket(AreaData area)
		{

		}
		
		public virtual void OnEconomyUpdate()
		{
		}

		public virtual void OnSpinsUpdate()
		{
		}
		
		public virtual void OnSpin(int resultSector, int cheatSector)
		{
		}
		
		public virtual void OnStealRequest()
		{
		}
		
		public virtual void OnStealResult(int target)
		{
		}
		
		public virtual void OnProduction(ProductionData production)
		{
			
		}
		
		public virtual void OnIndustryPerkUpdated(PerkData industryPerk)
		{
		}
		
		public virtual void OnRecalculateEarnings(BusinessData bd)
		{
		}
		
		public virtual void OnPlayerLevelUp(PlayerLevelConfigurationRow levelUpData)
		{
		}
	}
}
