/*
 * Runs the player's task trackers. On construction it rebuilds them from the saved strings in
 * Player.TaskData. It adds trackers through AddTask and removes them when a completed task is
 * claimed. Each StepTo refills the easy and hard scheduled categories once their refill time has
 * passed, then writes every running tracker's data back to Player.TaskData. Random picks draw from
 * Player.ScheduleTaskSeed and store the advanced seed back.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SYRIVO.GameShared
{
	public class TaskModel : ModelBase
	{
		List<ITaskTracker> m_running;
		public TaskModel(Engine engine) : base(engine)
		{
			m_running = new List<ITaskTracker>();
			// The dictionary must exist before UpdateSchedule writes into it, and both refill
			// times are computed from the player's stored last-update times before saved tasks
			// resume.
			m_nextScheduledUpdate = new Dictionary<TaskCategory, long>();
			UpdateSchedule(TaskCategory.ScheduledEasy);
			UpdateSchedule(TaskCategory.ScheduledHard);
			ResumeTasks();
		}

		public List<ITaskTracker> RunningTasks { get { return m_running; }}
		public const int CommandStart = 1;
		public const int CommandClaim = 2;

		/// <summary>
		/// Any category other than easy or hard is logged and treated as last updated at 0.
		/// </summary>
		private long GetLastScheduleUpdate(TaskCategory c)
		{
			switch (c)
			{
				case TaskCategory.ScheduledEasy: return Player.LastScheduledEasyTaskUpdate;
				case TaskCategory.ScheduledHard: return Player.LastScheduledHardTaskUpdate;
				default:
					Engine.Debug.Log("Invalid schedule category " +  c);
					break;
			}
			return 0;
		}
		
		/// <summary>
		/// Categories other than easy and hard fall back to the easy schedule.
		/// </summary>
		private string GetTaskSchedule(TaskCategory c)
		{
			switch (c)
			{
				case TaskCategory.ScheduledEasy: return Config.GameConfiguration.DailyEasyTaskSchedule;
				case TaskCategory.ScheduledHard: return Config.GameConfiguration.DailyHardTaskSchedule;
				default:
					break;
			}
			return Config.GameConfiguration.DailyEasyTaskSchedule;
		}

		private void UpdateSchedule(TaskCategory c)
		{
			m_nextScheduledUpdate[c] = Scheduler.GetNextScheduledEvent(GetLastScheduleUpdate(c), GetTaskSchedule(c));
		}

		/// <summary>
		/// Zero is always in the past, so GetSecondsUntilNewTasks clamps to 0 and the next
		/// qualifying StepTo refills both categories.
		/// </summary>
		private void ResetSchedules()
		{
			m_nextScheduledUpdate[TaskCategory.ScheduledEasy] = 0;
			m_nextScheduledUpdate[TaskCategory.ScheduledHard] = 0;
		}

		/// <summary>
		/// Stops every tracker so it no longer receives events, drops them, forces an immediate
		/// refill and rebuilds trackers from Player.TaskData as last saved.
		/// </summary>
		public void ResetTasks()
		{
			foreach (TaskTracker t in m_running)
			{
				t.Stop();
			}
			m_running = new List<ITaskTracker>();
			ResetSchedules();
			ResumeTasks();
		}
		
		/// <summary>
		/// Linear search of the configured tasks: first match by id, or null.
		/// </summary>
		public TaskConfiguration FindTaskWithId(string id)
		{
			foreach (TaskConfiguration c in Engine.Configuration.Tasks)
			{
				if (c.Id == id) { return c; }
			}
			return null;
		}

		public TaskTracker GetRunningTask(string id)
		{
			foreach (TaskTracker t in m_running)
			{
				if (t.Config.Id == id) { return t; }
			}
			return null;
		}

		/// <summary>
		/// Returns false and adds nothing when the id is not configured, a tracker with that id is
		/// already running, or the type has no tracker class.
		/// </summary>
		public bool AddTask(TaskData data)
		{
			TaskConfiguration taskConfiguration = FindTaskWithId(data.Id);
			if (taskConfiguration == null)
			{
				return false;
			}

			TaskTracker tracker = GetRunningTask(data.Id);
			if (tracker != null)
			{
				Engine.Debug.Log("Task is already running with id " + data.Id);
				return false;
			}

			tracker = CreateTaskTracker(taskConfiguration, data);
			if (tracker == null)
			{
				return false;
			}

			m_running.Add(tracker);
			return true;
		}

		/// <summary>
		/// An unhandled type is logged and yields null, which callers treat as nothing to add; each
		/// constructor registers its tracker for events.
		/// </summary>
		private TaskTracker CreateTaskTracker(TaskConfiguration taskConfiguration, TaskData data)
		{
			TaskTracker tracker = null;
			switch (taskConfiguration.Type)
			{
				case TaskType.UpgradeBusiness_X_Times : { tracker = new BusinessUpgradeTaskTracker(Engine, taskConfiguration, data); break; }
				case TaskType.Get_X_Customers : { tracker = new CustomerGainTaskTracker(Engine, taskConfiguration, data); break; }
				case TaskType.LevelUpBusinessTo_X : { tracker = new LevelUpBusinessTaskTracker(Engine, taskConfiguration, data); break; }
				case TaskType.PurchaseBusiness_X : { tracker = new PurchaseBusinessTaskTracker(Engine, taskConfiguration, data); break; }
				case TaskType.IncreaseEarnRateTo_X : { tracker = new EarnRateTaskTracker(Engine, taskConfiguration, data); break; }
				case TaskType.Upgrade_X_BusinessesToLevel_Y : { tracker = new UpgradeBusinessesToLevelTaskTracker(Engine, taskConfiguration, data); break; }
				case TaskType.UpgradeBusiness_B_X_Times : { tracker = new UpgradeBusiness_B_X_TimesTaskTracker(Engine, taskConfiguration, data); break; }
				case TaskType.CollectJackpot_X_Times : { tracker = new JackpotTaskTracker(Engine, taskConfiguration, data); break;}				
				case TaskType.Steal_X_Customers: { tracker = new StealTaskTracker(Engine, taskConfiguration, data); break; }
				default:
				{
					Engine.Debug.Log("Task type not implemented: " + taskConfiguration.Type);
					break;
				}
			}
			return tracker;
		}

		/// <summary>
		/// Saved entries whose id matches no configured task are logged and then removed from
		/// Player.TaskData; entries with an unhandled type are skipped but left in place.
		/// </summary>
		private void ResumeTasks()
		{
			if (Player.TaskData != null)
			{
				List<string> problemTaskIds = null;

				foreach (string taskDb in Player.TaskData)
				{
					TaskData data = new TaskData(taskDb);
					
					// Is this still actually a valid task?
					TaskConfiguration taskConfiguration = FindTaskWithId(data.Id);
					if (taskConfiguration != null)
					{
						TaskTracker tracker = CreateTaskTracker(taskConfiguration, data);
						if (tracker != null)
						{
							m_running.Add(tracker);
						}
					}
					else
					{
						Engine.Debug.Log("Unable to resume task with id: " + data.Id);
						if (problemTaskIds == null)
						{
							problemTaskIds = new List<string>();
						}
						problemTaskIds.Add(data.Id);
					}
				}

				// Remove garbage
				if (problemTaskIds != null)
				{
					foreach (string taskId in problemTaskIds)
					{
						Player.TaskData.RemoveAll(entry => new TaskData(entry).Id == taskId);
					}
				}
			}
		}
		
		private void RemoveTracker(TaskTracker tracker)
		{
			m_running.Remove(tracker);
			tracker.Stop();
		}

		/// <summary>
		/// Only a running, complete tracker is claimed. Claiming bumps the session counter for its
		/// scheduled category, grants the configured reward, records a claim operation and stops
		/// the tracker; otherwise it returns false.
		/// </summary>
		public bool ClaimTask(string taskId)
		{
			TaskTracker tracker = GetRunningTask(taskId);
			if (tracker == null)
			{
				return false;
			}

			if (tracker.IsComplete())
			{
				// Analytics
				if (tracker.Config.Category == TaskCategory.ScheduledEasy)
				{
					Analytics.Session.SmallTasksCompleted++;
				}
				else if (tracker.Config.Category == TaskCategory.ScheduledHard)
				{
					Analytics.Session.BigTasksCompleted++;
				}

				Engine.Rewards.ClaimReward(tracker.Config.Reward, "task");
				Engine.AddOperation(Operation.OperationType.Task, CommandClaim, taskId);
				
				RemoveTracker(tracker);
				return true;
			}
			return false;
		}
		
		private Dictionary<TaskCategory, long> m_nextScheduledUpdate;

		/// <summary>
		/// Refills wait for the InitialTaskComplete flag. Player.TaskData is then replaced with one
		/// string per running tracker, which also clears each Dirty flag, so claimed tasks drop out
		/// of the save.
		/// </summary>
		public override void StepTo(long timestamp)
		{
			List<string> taskData = new List<string>();
			if (Player.IsFlagSet(PlayerFlags.InitialTaskComplete))
			{
				CheckScheduledTasks(TaskCategory.ScheduledEasy, Config.GameConfiguration.DailyEasyTasks);
				CheckScheduledTasks(TaskCategory.ScheduledHard, Config.GameConfiguration.DailyHardTasks);
			}

			foreach (TaskTracker t in m_running)
			{
				taskData.Add(t.GetDataToSave().GetString());
			}

			Player.TaskData = taskData;
		}

		/// <summary>
		/// Example: a refill due at 1000 with EpochSeconds 1300 gives -300, clamped to 0, meaning a
		/// refill is due.
		/// </summary>
		public long GetSecondsUntilNewTasks(TaskCategory category)
		{
			long nextScheduledUpdate = m_nextScheduledUpdate[category];
			long seconds = nextScheduledUpdate - Engine.EpochSeconds;
			return (seconds < 0 ? 0 : seconds);
		}
		
		/// <summary>
		/// When due, the refill time is stamped first. Tasks of the category that are not yet
		/// running are then drawn at random until taskCount of them run or the pool empties. Each
		/// pick counts and leaves the pool even if AddTask fails.
		/// </summary>
		private void CheckScheduledTasks(TaskCategory category, int taskCount)
		{
			// Only update if time ran out for category
			if (GetSecondsUntilNewTasks(category) == 0)
			{
				switch (category)
				{
					case TaskCategory.ScheduledEasy : { Player.LastScheduledEasyTaskUpdate = Engine.EpochSeconds; break; }
					case TaskCategory.ScheduledHard : { Player.LastScheduledHardTaskUpdate = Engine.EpochSeconds; break; }
				}

				UpdateSchedule(category);

				List<TaskConfiguration> availableTasks = new List<TaskConfiguration>();
				foreach (TaskConfiguration config in Engine.Configuration.Tasks)
				{
					if (config.Category == category && GetRunningTask(config.Id) == null)
					{
						availableTasks.Add(config);
					}
				}

				int activeCategoryTasks = 0;
				foreach (ITaskTracker t in RunningTasks)
				{
					if (t.Config.Category == category)
					{
						activeCategoryTasks++;
					}
				}

				while (activeCategoryTasks < taskCount)
				{
					// Get random task from availableTasks
					if (availableTasks.Count == 0)
					{
						return;
					}

					// The seed is taken from the player and stored back after each draw, so
					// successive picks continue one sequence.
					IGameRandom r = new GameRandom(Player.ScheduleTaskSeed);
					int index = r.Range(0, availableTasks.Count);
					Player.ScheduleTaskSeed = r.GetSeed();

					// This type needs a business and an upgrade count; if none is found, the
					// refill loop ends.
					if (availableTasks[index].Type == TaskType.UpgradeBusiness_B_X_Times)
					{
						int key, upgraded;
						if (FindBusinessToUpgrade(availableTasks[index].X, out key, out upgraded))
						{
							AddTask(new TaskData(availableTasks[index].Id, 0, key, upgraded));
						}
						else
						{
							Engine.Debug.Log("Could not find UpgradeBusiness_B_X_Times task");
							activeCategoryTasks = taskCount; // abort
						}
					}
					else
					{
						AddTask(new TaskData(availableTasks[index].Id, 0));
					}
					
					activeCategoryTasks++;
					availableTasks.RemoveAt(index);
				}
			}
		}

		/// <summary>
		/// Tries up to three random businesses that no running UpgradeBusiness_B_X_Times task
		/// targets. For each, it estimates the cash and customers earned in the given minutes, then
		/// asks the economy for the upgrade level that amount reaches. It succeeds when that level
		/// is above the current one.
		/// </summary>
		public bool FindBusinessToUpgrade(long minutes, out int key, out int upgrades)
		{
			int maxTries = 3;
			key = 0;
			upgrades = 0;
			List<BusinessData> availableBusinesses = CreateListOfAvailableBusinessesForTasks();
			while (availableBusinesses.Count > 0 && maxTries-- > 0)
			{
				IGameRandom r = new GameRandom(Player.ScheduleTaskSeed);
				int index = r.Range(0, availableBusinesses.Count);
				BusinessData bd = availableBusinesses[index];
				availableBusinesses.RemoveAt(index);

				BigInt avgReward;
				long cust;
				Engine.Spinner.CalculateAverageReward(out cust, out avgReward);
				int spinsPerHour = Engine.Spinner.CalculateSpinsPerHour();
				// Cash per hour is spins times the average spin reward, plus Earnings times 60.
				BigInt cashPerHour =  new BigInt(spinsPerHour).Mult(avgReward).Add(new BigInt(Player.Earnings).Mult(60));
				long custsPerHour = spinsPerHour * cust;
				BigInt targetCash = new BigInt(cashPerHour).Div(60).Mult(minutes);
				// Integer division: 600 customers per hour over 30 minutes gives 10 * 30 = 300,
				// but fewer than 60 per hour gives 0.
				long targetCust = (custsPerHour/60) * minutes;
				BigInt totalCash;
				long totalCust;
				int targetUpgradeLevel = Engine.Economy.UpgradeLevelTargetForCost(bd, targetCash, targetCust, out totalCash, out totalCust);
				// The deficits, floored at zero, only feed the client debug log.
				BigInt cashDeficit = totalCash.Sub(targetCash);
				if (cashDeficit.Compare(0) < 0)
				{
					cashDeficit = new BigInt(0); 
				}
				long custDeficit = totalCust - targetCust;
				if (custDeficit < 0)
				{
					custDeficit = 0;
				}
				
				if (Engine.ClientEnvironment)
				{
					Engine.Debug.Log("Tasks", "CashPerHour: " + Format.Money(cashPerHour) + 
						" CustPerHour:" + Format.Customers(custsPerHour) +
						"Business " + bd.Key + " " + bd.Level +"->"+ targetUpgradeLevel + " minutes:"+minutes +
						"targetCash:" +	Format.Money(targetCash) + " cashDeficit:" + cashDeficit + 
						" targetCust:" + Format.Customers(targetCust) + " custDeficit:" + Format.Customers(custDeficit));
				}

				// The seed is stored on each try, whether or not this business is chosen.
				Player.ScheduleTaskSeed = r.GetSeed();
				upgrades = targetUpgradeLevel - bd.Level;
				key = bd.Key;
				if (upgrades > 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Running UpgradeBusiness_B_X_Times trackers hold their business key at Values[1];
		/// matching businesses are excluded.
		/// </summary>
		private List<BusinessData> CreateListOfAvailableBusinessesForTasks()
		{
			List<BusinessData> list = new List<BusinessData>();
			foreach (BusinessData bd in Player.Businesses)
			{
				bool shouldAdd = true;
				foreach (ITaskTracker taskTracker in RunningTasks)
				{
					// Filter out businesses that already have an active UpgradeBusiness task 
					if (taskTracker.Config.Type == TaskType.UpgradeBusiness_B_X_Times &&
					    taskTracker.Data.Values[1] == bd.Key)
					{ 
						shouldAdd = false;
						break;
					}
				}
				if (shouldAdd)
				{
					list.Add(bd);
				}
			}
			return list;
		}

		/// <summary>
		/// Replays a recorded task operation: Parameter1 selects start or claim, and Data carries
		/// the task id.
		/// </summary>
		public bool Playback(SYRIVO.GameShared.Operation op, out string explanation)
		{
			explanation = string.Empty;
			switch (op.Parameter1)
			{
				case CommandStart:
				{
					if (AddTask(new TaskData(op.Data, 0L)))
					{
						return true;
					}
					explanation = "Could not start task: " + op.Data;
					return false;
				}
				case CommandClaim:
				{
					if (ClaimTask(op.Data))
					{
						return true;
					}
					explanation = "Could not start claim: " + op.Data;
					return false;
				}
				default:
				{
					explanation = "Unknown Task command: " + op.Parameter1;
					return false;
				}
			}
		}

		private const int MAX_TASKS = 3;
	}
}
