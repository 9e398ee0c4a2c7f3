using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// One business level. Row i of BusinessLevels.Levels describes level i, starting at level 0
    /// (not owned).
    /// </summary>
    public class BusinessLevelRow : BaseRow
    {
        public int Level;
        public int MajorLevel;
        public int MinorLevel;
        /// <summary>
        /// Market earnings bonus, in percent, when the lowest business of a market has this level.
        /// </summary>
        public int RevenueBonus;
        public int Tier;
    }

    /// <summary>
    /// Major and minor levels of the businesses. Reaching a level whose major level is higher than
    /// the one before is a major upgrade (a level up).
    /// </summary>
    public class BusinessLevels
    {
        public List<BusinessLevelRow> Levels;

        public BusinessLevels(List<BusinessLevelRow> levels)
        {
            Levels = levels;
        }

        public int MaxLevel
        {
            get { return Levels.Count - 1; }
        }

        private BusinessLevelRow Row(int level)
        {
            if (level < 0)
            {
                return Levels[0];
            }
            return Levels[level < Levels.Count ? level : Levels.Count - 1];
        }

        public int GetMajorLevel(int level)
        {
            return Row(level).MajorLevel;
        }

        public int GetMinorLevel(int level)
        {
            return Row(level).MinorLevel;
        }

        public bool IsMajorUpgrade(int level)
        {
            if (level <= 0 || level > MaxLevel)
            {
                return false;
            }
            return Levels[level].MajorLevel > Levels[level - 1].MajorLevel;
        }

        /// <summary>
        /// The first level above this one that is a major upgrade; MaxLevel + 1 when there is none.
        /// </summary>
        public int GetNextMajorLevel(int level)
        {
            for (int l = level + 1; l <= MaxLevel; l++)
            {
                if (IsMajorUpgrade(l))
                {
                    return l;
                }
            }
            return MaxLevel + 1;
        }
    }
}
