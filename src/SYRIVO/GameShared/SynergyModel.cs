/*
 * Computes revenue bonuses from business synergies. CalculateSynergies rebuilds three caches from
 * scratch: Strategic rows give each listed business the Bonus entry at the row's summed levels,
 * and Combination rows count how many of a business's group pairings are owned on both sides.
 * GetRevenueIncreaseMultiplier reads only those caches, so its results change only when
 * CalculateSynergies runs again. The list, progress and count queries read the configuration
 * directly on every call.
 */
using System;
using System.Collections.Generic;

namespace SYRIVO.GameShared
{
	public class SynergyModel : ModelBase
	{
		/// <summary>
		/// Filled by CalculateStrategicBonuses. A business with a level sum of zero gets no entry,
		/// which reads as a bonus of 0.
		/// </summary>
		private Dictionary<int, int> m_strategicBonus; // <BusinessId, BonusPercentage>
		/// <summary>
		/// Holds counts of owned combinations, not percentages. GetCombinationBonusPercentage
		/// multiplies them by BonusPerCombination.
		/// </summary>
		private Dictionary<int, int> m_combinationBonus; // <BusinessId, BonusPercentage>
		/// <summary>
		/// Filled while combinations are counted, with the first business name of another group in
		/// the row.
		/// </summary>
		private Dictionary<int, string> m_combinationBusinessName; // <BusinessId, BusinessName>
        
        public SynergyModel(Engine engine) : base(engine) 
		{ 
			m_strategicBonus = new Dictionary<int, int>();
			m_combinationBonus = new Dictionary<int, int>();
			m_combinationBusinessName = new Dictionary<int, string>();
		}


        public SynergyDataConfiguration     SynergyConfiguration
        {
            get {return Config.SynergyConfiguration;}
        }


        /// <summary>
        /// Method that returns an array of business ID's based on a given Business ID and a given type of synergy requested
        /// </summary>
        /// <param name="businessId">Internal ID of the requesting business</param>
        /// <param name="type">type of the requested synergy, "Strategic", "Combination"</param>
        /// <returns>array of integers that represent the internal ID's of the requested synergies</returns>
        public List<int>    GetSynergyList(int businessId, string type)
        {
            // sending "all" will return all synergies without checking the type
            List<int>   buffer  = new List<int>();

            // Collects the other businesses that share a matching row with businessId. Each one
            // appears once, in first-seen order, and businessId itself is excluded.
            foreach (SynergyListRow row in SynergyConfiguration.Synergies)
            {
                if (row.Type.Equals(type) || (type == "all"))
                {
                    if (row.BusinessList.Contains(businessId))
                    {
                        foreach (int id in row.BusinessList)
                        {
                            if ((businessId != id) && (!buffer.Contains(id)))
                            {
                                buffer.Add(id);
                            }
                        }
                    }
                }
            }

            return buffer;
        }


        /// <summary>
        /// Method that returns the business ID's for a given group
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public List<int>    GetSynergyGroupBusinessIds(int groupId)
        {
            List<int>   buffer  = new List<int>();

            // Joins the lists of every row with this group number, keeping duplicates.
            // GetBusinessList, by contrast, returns only the first matching row's list.
            foreach (SynergyListRow row in SynergyConfiguration.Synergies)
            {
                if (row.Group == groupId)
                {
                    foreach (int id in row.BusinessList)
                    {
                        buffer.Add(id);
                    }
                }
            }

            return buffer;
        }


        public void         CalculateSynergies()
		{
			// New dictionaries throw away bonuses from businesses that no longer qualify.
			m_strategicBonus = new Dictionary<int, int>();
			m_combinationBonus = new Dictionary<int, int>();
			m_combinationBusinessName = new Dictionary<int, string>();

			List<SynergyListRow> listRow = SynergyConfiguration.Synergies;

			for(int index = 0; index < listRow.Count; index ++)
			{
				// Rows of other types are skipped.
				switch(listRow[index].Type)
				{
					case "Strategic":
						CalculateStrategicBonuses(listRow[index]);
						break;
					case "Combination":
						CalculateCombinationBonuses(listRow[index]);
						break;
				}
			}
		}


        public SynergyListRow   GetBusinessSynergyListRow(int key, out int currentLevel)
        {
			int index = 0;
			currentLevel = 0;
            // Returns the first Strategic row that contains key, with its summed level; it returns
            // null and 0 when there is none.
            for (index = 0; index < SynergyConfiguration.Synergies.Count; index++)
            {
                if (SynergyConfiguration.Synergies[index].Type == "Strategic" &&
                    SynergyConfiguration.Synergies[index].BusinessList.Contains(key))
				{
					currentLevel = CalculateSumOfLevels(SynergyConfiguration.Synergies[index]);
					return SynergyConfiguration.Synergies[index];
				}
			}

			return null;
		}


        /// <summary>
        /// Synergy progression starting at 0:  nextBonus is the index in the array which contains the synergy level for the next bonus. Eg. array goes {1, 1, 2, 2, 3, 3, 4}. if current sum is 0, nextBonusAt will return 2 and the currentSynergyLevel will return 0, if the current sum is 2, nextBonus at 4, currentSynergyLevel 1.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="currentLevel"></param>
        /// <param name="nextBonusAt"></param>
        /// <param name="currentSynergyLevel"></param>
        /// <param name="maxSynergyLevel"></param>
        public void             CalculateSynergyProgress(int key, out int currentLevel, out int nextBonusAt, out int currentSynergyLevel, out int maxSynergyLevel)
		{
			nextBonusAt = 0;
			currentSynergyLevel = 0;
			maxSynergyLevel = 0;

			SynergyListRow synergyRow = GetBusinessSynergyListRow(key, out currentLevel);

			// Starts below any real bonus, so the first entry always starts a new run.
			int previousBonus = -1;

			if (synergyRow == null)
			{
				return;
			}
			
			// have to find how many unique bonuses there are in sum of levels
			for(int level = 0; level < synergyRow.Bonus.Count; level++)
			{
				// Checked before the run counter moves, so currentSynergyLevel counts the runs
				// that started before index currentLevel.
				if (currentLevel == level)
				{
					currentSynergyLevel = maxSynergyLevel;
				}

				if (synergyRow.Bonus[level] != previousBonus)
				{
					// Counts runs of consecutive equal entries, not distinct values; for example,
					// {1,2,1} gives 3.
					maxSynergyLevel++;
					previousBonus = synergyRow.Bonus[level];
				}
			}

			// if the sum of the levels is higher than level count synergies, there you go
			if (currentLevel >= synergyRow.Bonus.Count)
			{
				// Past the end of the table: for example, a sum of 9 on the 7-entry table in the
				// summary gives nextBonusAt 9 and both levels 4.
				nextBonusAt = currentLevel;
				currentSynergyLevel = maxSynergyLevel;
				return;
			}

			int currentBonus = synergyRow.Bonus[currentLevel];
			nextBonusAt = currentLevel;

			// Moves forward to the first index whose bonus differs from the current one. For
			// example, {1,1,2,2,3,3,4} at sum 3 stops at 4.
			while(nextBonusAt < synergyRow.Bonus.Count && synergyRow.Bonus[nextBonusAt] == currentBonus)
			{
				nextBonusAt++;
			}
		}


        private void            CalculateCombinationBonuses(SynergyListRow listRow)
		{
			int index3 = 0;
			
			// In a Combination row, BusinessList holds group numbers, and GetBusinessList turns
			// each into its businesses.
			for(int index = 0; index < listRow.BusinessList.Count; index ++)
			{
				// These are declared once per group of the row, so they are not reset between that
				// group's businesses.
				bool seenOne = false;
				bool seenTheOther = false;
				
				List<int> tmpBusAList = GetBusinessList(listRow.BusinessList[index]);
				
				for(index3 = 0; index3 < tmpBusAList.Count; index3++)
				{
					for(int index2 = 0; index2 < listRow.BusinessList.Count; index2 ++)
					{
						List<int> tmpBusBList = GetBusinessList(listRow.BusinessList[index2]);
						
						// seenOne is set when a group containing this business has an owned
						// member. Any other group sets seenTheOther in the same way, and also
						// records that group's first business name for this business.
						if (tmpBusBList.Contains(tmpBusAList[index3]))
						{
							for(int index4 = 0; index4 < tmpBusBList.Count; index4++)
							{
								if (Economy.GetBusinessData(tmpBusBList[index4]) != null)
								{
									seenOne = true;
									break;
								}
							}
						}
						else
						{
							this.m_combinationBusinessName[tmpBusAList[index3]] = Economy.GetBusiness(tmpBusBList[0]).Name;

							for(int index4 = 0; index4 < tmpBusBList.Count; index4++)
							{
								if (Economy.GetBusinessData(tmpBusBList[index4]) != null)
								{
									seenTheOther = true;
									break;
								}
							}

						}
					}
					
					// For example, row groups 1 = {101,102} and 2 = {201}: owning 101 and 201
					// gives business 101 a count of 1.
					if (seenOne && seenTheOther)
					{
						if(m_combinationBonus.ContainsKey(tmpBusAList[index3]))
						{
							m_combinationBonus[tmpBusAList[index3]]++;
						}
						else
						{
							m_combinationBonus[tmpBusAList[index3]] = 1;
						}
					}
				}
			}
		}


        private void            CalculateStrategicBonuses(SynergyListRow listRow)
		{
			// Read once, so the tip flag is set at most from the first positive bonus on.
			bool spoken = Player.IsFlagSet(PlayerFlags.StrategicTipGiven);
			for(int index = 0; index < listRow.BusinessList.Count; index ++)
			{
				int sum = 0;

                sum 	= CalculateSumOfLevels(listRow);
				
				if (sum > 0)
				{
					// Sums beyond the table use its last entry. For example, Bonus {0,5,5,10} with
					// a sum of 5 gives 10.
					if (sum >= listRow.Bonus.Count)
					{
						sum = listRow.Bonus.Count - 1;
					}
					
					m_strategicBonus[listRow.BusinessList[index]] = listRow.Bonus[sum];
					
					if (!spoken && m_strategicBonus[listRow.BusinessList[index]] > 0)
					{
						Engine.Player.SetFlag(PlayerFlags.StrategicTipGiven);
					}
				}
			}
		}


        private int             CalculateSumOfLevels(SynergyListRow listRow)
		{
			int sum = 0;
			for(int index = 0; index < listRow.BusinessList.Count; index ++)
			{
				BusinessData business = Economy.GetBusinessData(listRow.BusinessList[index]);
				if (business != null)
				{
                    // Only owned businesses, those with business data, count. Each contributes its
                    // major level.
                    sum += Economy.BusinessLevels.GetMajorLevel(business.Level);
				}
			}
			
			return sum;
		}


        /// <summary>
        /// Returns the business list of the first row with this group number, or null if there is
        /// none.
        /// </summary>
        private List<int>       GetBusinessList(int groupId)
		{
			for(int i = 0; i < this.SynergyConfiguration.Synergies.Count; i++)
			{
				if (SynergyConfiguration.Synergies[i].Group == groupId)
				{
					return SynergyConfiguration.Synergies[i].BusinessList;
				}
			}
			
			return null;
		}


        public string           GetCombinationBusinessName(int businessKey)
        {
            // Null when the business never appeared in a Combination row.
            if (m_combinationBusinessName.ContainsKey(businessKey))
            {
                return m_combinationBusinessName[businessKey];
            }

            return null;
        }


		public int              GetSynergyBonusPercentage(int businessKey)
		{
			int bonusPercentage = 0;
			
			if(this.m_strategicBonus.ContainsKey(businessKey))
			{
				bonusPercentage = m_strategicBonus[businessKey];
			}

			return bonusPercentage;
		}


        public bool             HasSynergies(int businessKey)
        {
            int currentLevel;
            // Only Strategic rows count as having synergies.
            SynergyListRow row = this.Economy.Engine.Synergies.GetBusinessSynergyListRow(businessKey, out currentLevel);

            if (row == null)
            {
                return false;
            }

            return true;
        }


        public void             GetSynergyCount(int businessKey, out int totalCount, out int ownedCount)
        {
            totalCount = 0;
            ownedCount = 0;

            for (int index = 0; index < SynergyConfiguration.Synergies.Count; index ++)
            {
                switch(SynergyConfiguration.Synergies[index].Type)
                {
                    case "Strategic":
                        bool hasFound = false;
                        int tmpTotalCount = 0;

                        foreach (int id in SynergyConfiguration.Synergies[index].BusinessList)
                        {
                            if (id == businessKey)
                            {
                                hasFound = true;
                            }

                            tmpTotalCount ++;
                        }

                        if (hasFound)
                        {
                            // Uses the first Strategic row that contains the business. The owned
                            // count splits each id with Key.Market and Key.Business, and both
                            // counts stay 0 when no row matches.
                            totalCount = tmpTotalCount;
                            foreach (int id in SynergyConfiguration.Synergies[index].BusinessList)
                            {
                                int marketId = Key.Market(id);
                                int businessId = Key.Business(id);

                                if (Engine.Economy.OwnsBusiness(marketId, businessId))
                                {
                                    ownedCount ++;
                                }
                            }

                            return;
                        }

                        break;
                }
            }
        }


		public int              GetCombinationBonusPercentage(int businessKey)
		{
			int bonusPercentage = 0;
			
			if(m_combinationBonus.ContainsKey(businessKey))
			{
				bonusPercentage = m_combinationBonus[businessKey];
			}
			
			// For example, 2 owned combinations × BonusPerCombination 5 = 10.
			bonusPercentage = bonusPercentage * this.SynergyConfiguration.Configuration.BonusPerCombination;
			
			return bonusPercentage;
		}


		public int              GetRevenueIncreaseMultiplier(int businessKey)
		{
			// A percentage multiplier. For example, a strategic bonus of 10 and a combination
			// bonus of 10 give 120.
			return 100 + GetSynergyBonusPercentage(businessKey) + GetCombinationBonusPercentage(businessKey);
		}


        public override void    StepTo(long timestamp)
        {
        }
    }
}
