/*
 * Computes the next firing time, in epoch seconds, for a schedule of ';'-separated entries. Each
 * entry is an hour field and a minute field separated by a space, and either field is '*' or a
 * comma list. GetNextScheduledEvent turns the current time into a SchedulerTime, advances its
 * minute, hour or day using FindMinutesForHour, converts it back with ToEpoch, and keeps the
 * earliest result. Days are whole 86400-second spans of the epoch value.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace SYRIVO.GameShared
{
	public class Scheduler
	{

        public static long GetNextScheduledEvent(long currentTime, string cronString)
        {

            // An empty entry, such as one after a trailing ';', has no second field and throws on
            // eventSplit[1].
            string[] events = cronString.Split(';');
            
            // Zero means no candidate yet; each later entry replaces it only with an earlier time.
            long earliestTime = 0;
			
            foreach (string evt in events)
            {
                string[] eventSplit = evt.Split(' ');
                string hourString = eventSplit[0];
                string minuteString = eventSplit[1];

                SchedulerTime nextTime = new SchedulerTime(currentTime);
                // Clearing seconds puts each result on a minute boundary, so 10:25:30 with '* *'
                // yields 10:26:00.
                nextTime.Second = 0;
                
                string[] minuteSplit = minuteString.Split(',');

                if (hourString == "*")
                {
                    if (minuteString == "*")
                    {
                        //Fire Next minute
                        nextTime.Minute++;
						// A '* *' entry returns at once, so entries after it are never compared.
						return nextTime.ToEpoch();
                    }
                    else
                    {
                        int minute = FindMinutesForHour(minuteSplit, nextTime);
                        if (minute >= 0)
                        {
                            nextTime.Minute = minute;

                        }
                        else
                        {
                            //next hour
                            nextTime.Hour++;
                            // Hour can reach 24 here; ToEpoch is a plain sum, so that rolls into
                            // the next day's hour 0.
                            nextTime.Minute = int.Parse(minuteSplit[0]);
                        }

                        long eventTime = nextTime.ToEpoch();
                        if(earliestTime == 0 || eventTime < earliestTime)
                            earliestTime = eventTime;

                    }
                }
                else
                {
                    // Each entry's next time, today or the next day, is compared across entries.
                    string[] hourSplit = hourString.Split(',');
					bool today = false;
					
					for(int h=0;h<hourSplit.Length;++h)
					{												
						int hour = int.Parse(hourSplit[h]);						
						if(hour == nextTime.Hour)
						{
							//Find earliest minute this hour if any
							int minute = FindMinutesForHour(minuteSplit, nextTime);
							
							// The current hour only counts if a listed minute remains, so at 10:50
							// with '10,14 30' the loop moves on to hour 14 and gives 14:30.
							if(minute>=0)
							{
								nextTime.Minute = minute;
								today = true;
								break;
							}
						}
						else if(hour > nextTime.Hour)
						{
							//if we find the first hour this minute, this is the next event
							nextTime.Hour = hour;
							// A later hour starts at its first listed minute, or at minute 0 for
							// '*'.
							nextTime.Minute = minuteSplit[0] == "*" ? 0 : int.Parse(minuteSplit[0]);
							today = true;
							break;
						}
					}
					
					//Lastly set to the next day
					if(!today)
					{
						// This takes tomorrow's first slot, so hours '8,9' with minutes '0' at
						// 10:25 give 08:00 the next day.
						nextTime.Day++;
						nextTime.Hour = int.Parse(hourSplit[0]);
						nextTime.Minute = minuteSplit[0] == "*" ? 0 : int.Parse(minuteSplit[0]);
					}
					
					long eventTime = nextTime.ToEpoch();
                    
					if(earliestTime == 0 || eventTime < earliestTime)
						earliestTime = eventTime;
                }
                
                
                
            }
			
            return earliestTime;
            
        }
        
        /// <summary>
        /// Returns the first listed minute after t.Minute, the next minute for "*", or -1 when none
        /// remain this hour.
        /// </summary>
        static int FindMinutesForHour(string[] minuteSplit, SchedulerTime t)
        {
            if (minuteSplit[0] == "*")
                return t.Minute < 59 ? t.Minute + 1 : -1;

            for (int i = 0; i < minuteSplit.Length; i++)
            {
                int minute = int.Parse(minuteSplit[i]);
                // Minutes are checked in the order listed, so the first one past the current
                // minute wins, not the smallest.
                if (minute> t.Minute)
                    return minute;
            }

            return -1;
        }

		/// <summary>
		/// Returns the first listed hour after epoch on the same day, or else the list's first hour
		/// on the next day, so 10:25 with [8,12] gives 12:00 that day.
		/// </summary>
		static long TimestampForNextExactHour(long epoch, List<int>hours)
		{
			long SECSPERDAY=86400;
	        long daytime = epoch % SECSPERDAY;
	        long timestamp = epoch - daytime;
	
			foreach(int hour in hours)
			{
				long exactHourTime = timestamp + (hour * 3600);
				if (exactHourTime > epoch)
					return exactHourTime;
			
			}
			
			return timestamp + SECSPERDAY + (hours[0] * 3600);
			
		}
		
		/// <summary>
		/// Works the same way within the current hour: at 10:25, [15,45] gives 10:45, and [5,15]
		/// gives 11:05.
		/// </summary>
		static long TimestampForNextExactMinutes(long epoch, List<int>minutes)
		{
			long SECSPERHOUR = 3600;
			
	        long dayHourTime = epoch % SECSPERHOUR;
	        long timestamp = epoch - dayHourTime;
	
			foreach(int minute in minutes)
			{
				long nextMinute = timestamp + (minute * 60);
				if (nextMinute > epoch)
					return nextMinute;
			
			}
			
			return timestamp + SECSPERHOUR + (minutes[0] * 60);
			
		}


		public class SchedulerTime
		{
			public int Day;
			public int Hour;
			public int Minute;
			public int Second;

		    public SchedulerTime()
		    {

		    }

			public SchedulerTime(long epoch)
			{
				Set(epoch);
			}
            /// <summary>
            /// Splits epoch seconds into whole days plus hour, minute and second; for example,
            /// 90061 gives Day 1, Hour 1, Minute 1, Second 1, which ToEpoch turns back into 90061.
            /// </summary>
            public void Set(long epoch)
            {
                Day = (int)(epoch / 86400);
                long DayTime = Day * 3600 * 24;
                Hour = (int)((epoch - DayTime) / 3600);
                long HourTime = DayTime + (Hour * 3600);
                Minute = (int)((epoch - HourTime) / 60);
                long MinuteTime = HourTime + (Minute * 60);
                Second = (int)(epoch - MinuteTime);
            }
            
            public long ToEpoch()
            {
                return (Day * 3600 * 24) + (Hour * 3600) + (Minute * 60) + Second;
            }

		}

		
	}
}
