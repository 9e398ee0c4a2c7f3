/*
 * Holds the state for each simulated player: its engine and PlayerData, its advisor, running
 * counters used in the results, and a PlayPattern. PlayPattern schedules sessions from a rotating
 * list of weekday and hour slots. Each CalculateNextSession call moves to the next slot with a
 * random offset within that hour. An optional burst of closely spaced sessions can follow the very
 * first one.
 */
using System.Collections.Generic;
using SYRIVO.GameShared;

namespace Simulator
{
    public class TimeSlot
    {
        public System.DayOfWeek Weekday;
        public int Hour;
    }
    
    public class PlayPattern
    {
        public void AddSlot(int weekday, int hour)
        {
            var t = new TimeSlot();
            t.Weekday = (System.DayOfWeek)weekday;
            t.Hour = hour;
            TimeSlots.Add(t);
        }
        public List<TimeSlot> TimeSlots;
        public bool UseLongFirstGameSession;
        /// <summary>
        /// Length in seconds of the opening burst; 15 * 60 is 15 minutes.
        /// </summary>
        public int FirstGameSessionTime = 15 * 60;
        /// <summary>
        /// Seconds between sessions while the opening burst lasts.
        /// </summary>
        public int FirstGameSessionInterval = 5;

        public System.DateTime NextSession;
        private System.DateTime GameStartTime;
        private System.DateTime FirstSessionStopTime;
        private int m_session;
        private bool FirstGameSession;
        private int m_currentSlot;

        public PlayPattern()
        {
            TimeSlots = new List<TimeSlot>();
        }

        /// <summary>
        /// The first call always uses a slot, and if UseLongFirstGameSession is set, it opens a
        /// burst window lasting FirstGameSessionTime from that session. Inside the window each
        /// session follows FirstGameSessionInterval seconds after currentTime. Once currentTime
        /// passes the window end, scheduling returns to the slots.
        /// </summary>
        public void CalculateNextSession(System.DateTime currentTime)
        {
            if (FirstGameSession)
            {
                if (currentTime > FirstSessionStopTime)
                {
                    FirstGameSession = false;
                }
                else
                {
                    NextSession = currentTime.AddSeconds(FirstGameSessionInterval);
                }
            }

            if (FirstGameSession == false || m_session == 0)
            {
                NextSession = NextSessionAt(currentTime);
                if (m_session == 0)
                {
                    FirstGameSession = UseLongFirstGameSession;
                    GameStartTime = NextSession;
                    FirstSessionStopTime = GameStartTime.AddSeconds(FirstGameSessionTime);
                }
            }
            m_session++;
        }

        /// <summary>
        /// Example: for a Monday 12 o'clock slot at Wednesday 14:30, daysToAdd is (1 - 3 + 7) % 7 =
        /// 5, which lands on Monday. The time is cut to midnight, 12 hours are added, and then a
        /// random 0 to 3599 seconds. On the slot's own day before its hour, no days are added.
        /// </summary>
        private System.DateTime NextSessionAt(System.DateTime currentTime)
        {
            System.DateTime nextSession = currentTime;
            TimeSlot time = TimeSlots[m_currentSlot];
            if (time.Weekday != currentTime.DayOfWeek || currentTime.Hour >= time.Hour)
            {
                // Adding 7 keeps the result 0 to 6; a 0 here is the slot's own day past its hour,
                // which moves a full week ahead.
                int daysToAdd = ((int)time.Weekday - (int)(currentTime.DayOfWeek) + 7) % 7;
                daysToAdd = daysToAdd == 0 ? 7 : daysToAdd;
                nextSession = nextSession.AddDays(daysToAdd);
            }
            var span = new System.TimeSpan(0, nextSession.Hour, nextSession.Minute, nextSession.Second);
            nextSession -= span;
            nextSession = nextSession.AddHours(time.Hour);
            nextSession = nextSession.AddSeconds(UnityEngine.Random.Range(0, 60 * 60));
            // The slot index wraps, so the schedule cycles through the week in slot order.
            m_currentSlot++;
            if (m_currentSlot == TimeSlots.Count)
            {
                m_currentSlot = 0;
            }
            // Not expected, as every slot lands after currentTime; it is only logged.
            if (nextSession < currentTime)
            {
                Logging.Log("Time error");
            }
            return nextSession;
        }

    }

    public class SimPlayer
    {
        public Engine Engine;
        public PlayerData Player;
        public IEconomyAdvisor Advisor;
        public BigInt CashFromEarnings;
        public BigInt CashFromChance;
        public long CustomersFromJackpot;
        public long CustomersFromSpinner;
        public long CustomersFromSteals;
        public int SpinsFromTasks;
        public int TokensEarned;
        /// <summary>
        /// Incremented by the Runner once per turn and recorded in each Entry.
        /// </summary>
        public int Sessions;
        public int SessionsWithNoActions;
        public int SessionsWithNotEnoughCash;
        public int SessionsWithNotEnoughCustomers;
        public int Perks;

        public PlayPattern PlayPattern;
    }
}
