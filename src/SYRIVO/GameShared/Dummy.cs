/*
 * Provides do-nothing implementations of the analytics, debug log, server data and game event
 * interfaces, plus GameRandom, a seeded generator whose sequence is set entirely by its state.
 * GameRandom draws values only through Next, so replaying the same seed and the same calls gives
 * the same results. PickRandomRow narrows configuration rows to the highest level the player has
 * reached, then draws among them by weight with DistributedProbability.
 */
using SYRIVO.GameShared;
using System.Collections.Generic;

namespace SYRIVO.GameShared
{
	public class DummyAnalyticsHandler : IAnalyticsEventHandler
	{
		public DummyAnalyticsHandler () 
		{
			Session = new SessionData();
		}
		/// <summary>
		/// Reports analytics as disabled; the builder methods return this so chained calls still
		/// work.
		/// </summary>
		public bool Enabled { get { return false; }}

		public IAnalyticsEventHandler Event(AnalyticsEventType eventType) { return this; }

		public IAnalyticsEventHandler AddParameter(string key, string value) { return this; }
		public IAnalyticsEventHandler AddParameter(string key, long value) { return this; }

		public IAnalyticsEventHandler AddPlayerState() { return this; }

		public void Write() {}

		public void Emotion(EmotionType e){}

		public void Steal(bool stealer, string player, string target, long amount, bool shield, long originalAmount, long stealTimestamp, long lastActiveTimestamp, bool isValid) {}

		public SessionData Session { get; private set; }
	}

	public class DummyDebugLog : IDebugLog
	{
		public DummyDebugLog () {}
		public void Log(string str){ }
		public void Log (string context, string txt) { }
	}

	public class DummyServerDataHandler : IServerDataHandler
	{
		public DummyServerDataHandler () {}

		public void SavePvPGroupData(long groupId, PvPGroupData data){}

		public void FindStealTargets(){}

		public void RemoveCustomersFromTarget(StealTarget stealTarget){}
		public void RemoveShieldFromTarget(StealTarget stealTarget){}

		public void SetEngine(Engine engine){}
		public void ProcessPayments(string paymentProvider){}
	}

	public class DummyEventHandler : IEvents
	{
		public DummyEventHandler() {}
		public void OnPurchaseBusiness (BusinessData business) {}
		public void OnUpgradeBusiness (BusinessData business) {}
		public void OnPurchaseMarket (AreaData area) {}
		public void OnEconomyUpdate() {}
		public void OnSpinsUpdate() {}
		public void OnSpin (int resultSector, int cheatSector) {}
		public void OnStealRequest () {}
		public void OnStealResult (int target) {}
		public void OnProduction (ProductionData production) {}
		public void OnIndustryPerkUpdated (PerkData industryPerk) {}
		public void OnRecalculateEarnings (BusinessData bd) {}
		public void OnPlayerLevelUp (PlayerLevelConfigurationRow levelUpData) {}
	}

	public class GameRandom : IGameRandom
	{
		public const int RandomMax = 32767;
		private const int A = 214013;
		private const int C = 2531011;
		private const int M = 2147483647;

		private int m_state;
	
		public GameRandom(int seed){
			m_state = seed;
		}
		
		public void SetSeed(int seed){
			m_state = seed;
		}

		public int GetSeed() {
			return m_state;
		}

		public int Next() {
			// Linear congruential step: + binds tighter than &, so the state is (A*state + C)
			// masked to 31 bits, keeping it non-negative; the shift returns bits 16 to 30, a value
			// from 0 to RandomMax.
			m_state = A*m_state+C & M;
			return m_state >> 16;
		}

		public int Range(int min, int max) {
			// The result runs from min up to but excluding max, so Range(3, 7) gives 3 to 6; spans
			// over RandomMax are rejected because Next cannot exceed it.
			if (min > max || System.Math.Abs(max - min) > RandomMax) {
				throw new System.ApplicationException("Random min max error: "+min+","+max);
			}
		
			if (min == max) {
				Next(); // still need to next to keep the randomness for future numbers
				return min;
			} else {
				return min + (Next() % (max - min));	
			}
		}

		public int DistributedProbability(List<int> probabilities) {
			return DistributedProbability(Next(), probabilities);
		}

		/// <summary>
		/// Returns the index of the bucket that value falls in. For example, weights [1,3] with
		/// value 2 give roll 2, and the result is index 1. If all weights are zero, the result is 0.
		/// </summary>
		public static int DistributedProbability(int value, List<int> probabilities) {
			int probabilitySum = 0;
			for (int i = 0; i < probabilities.Count; ++i) {
				probabilitySum += probabilities[i];
			}
			if (probabilitySum == 0) {
				return 0;
			}

			int roll = value % probabilitySum;

			int probs = 0;
			int n = 0;
			for (int i = 0; i < probabilities.Count; ++i) {
				if (roll < (probs + probabilities[i])){
					break;
				} else {
					n++;
					probs+=probabilities[i];	
				}
			}
			return n;
		}

		public T PickRandomRow<T>(int playerLevel, List<T> rows)
		{
			List<IConfigurationRowWithPlayerLevel> possibleRows = new List<IConfigurationRowWithPlayerLevel>();
			List<int> weights = new List<int>();
			int minLevel = -1;
			
			// Assumes rows are sorted by rising level: the scan stops at the first row above
			// playerLevel and keeps the highest level seen before it. For levels 1, 1, 3, 5 and
			// player level 4, the chosen level is 3.
			foreach(T row in rows)
			{
				IConfigurationRowWithPlayerLevel rowWithPlayerLevel = row as IConfigurationRowWithPlayerLevel;
				if(rowWithPlayerLevel.GetLevel() > playerLevel)
				{
					break;
				}
				else
				{
					if(rowWithPlayerLevel.GetLevel() > minLevel)
					{
						minLevel = rowWithPlayerLevel.GetLevel();
					}
				}
			}
			
			// Collects every row at that level, wherever it sits in the list, with its weight in
			// the same position so the index from DistributedProbability maps back to a row.
			foreach(T row in rows)
			{
				IConfigurationRowWithPlayerLevel rowWithPlayerLevel = row as IConfigurationRowWithPlayerLevel;
				if(rowWithPlayerLevel.GetLevel() == minLevel)
				{
					possibleRows.Add(rowWithPlayerLevel);
					weights.Add(rowWithPlayerLevel.GetWeight());
				}
			}
			
			if(weights.Count > 0)
			{
				int index = DistributedProbability(weights);
				return (T) possibleRows[index];
			}
			
			// Reached when no row qualifies, such as when the first row is already above the
			// player's level, leaving the level at -1.
			return rows[0];
		}
	}
}
