/*
 * Runs the steal flow. FindStealTargets asks the server data for targets unless some are already
 * held and sets the status to Selecting, and SetStealTargets stores the list that arrives.
 * StealFromTarget then settles one choice, paying stolen customers or a consolation prize, and
 * afterwards resets the status and the targets. AcknowledgeStealAttempts keeps only the attempts
 * newer than the last read mark and then moves that mark to the current time.
 */
using System.Collections.Generic;



namespace SYRIVO.GameShared
{
    public class StealModel : ModelBase
    {
        public StealModel(Engine engine) : base(engine)
        {
        }


        /// <summary>
        /// Acts only while the status is Selecting and the index is within the list. It returns
        /// true only when a target was settled.
        /// </summary>
        public bool         StealFromTarget(int target)
        {
            bool    startProcessing         = false;

            if (Engine.Player.StealStatus == StealingStatus.Selecting && Engine.Player.StealTargets != null && Engine.Player.StealTargets.Count > target)
            {
                StealTarget     targetData  = Engine.Player.StealTargets[target];

                if (!targetData.Shield)
                {
                    Analytics.Session.CustomersGainedSteal  += targetData.Customers;
                    Engine.Economy.AddCustomers(targetData.Customers);

                    // Placeholder targets pay the player but leave the server-side data untouched.
                    if (!targetData.Placeholder)
                    {
                        Engine.ServerData.RemoveCustomersFromTarget(targetData);
                    }
                }
                else
                {
                    // Setting this flag is what lets Shield sectors in SpinnerModel.GiveReward pay
                    // shields instead of replacement customers.
                    Engine.Player.SetFlag(PlayerFlags.StealTargetShieldFound);

                    Analytics.Session.CustomersGainedSteal += Engine.Configuration.GameConfiguration.StealConsolationPrize;
                    Engine.Economy.AddCustomers(Engine.Configuration.GameConfiguration.StealConsolationPrize);

                    if (!targetData.Placeholder)
                    {
                        Engine.ServerData.RemoveShieldFromTarget(targetData);
                    }
                }

                // Analytics
                Player.CumulativeStolenCustomers += targetData.Shield ? 0 : targetData.Customers;

                Analytics.Event(AnalyticsEventType.EXPERIENCE_STEAL_SENT);
                Analytics.AddParameter("customers",            targetData.Shield ? 0 : targetData.Customers);
                Analytics.AddParameter("cumulative_customers", Player.CumulativeStolenCustomers);
                Analytics.AddParameter("friend",               targetData.FacebookFriend.ToString());
                Analytics.AddParameter("placeholder",          targetData.Placeholder.ToString());
                Analytics.AddParameter("user_id",              targetData.Uid);
                Analytics.Write();

                //-----

                EventDistributor.OnStealResult(target);

                startProcessing             = true;
            }

            // Runs on every call, so an invalid choice also ends the steal, with no reward.
            Engine.Player.StealStatus       = StealingStatus.None;
            Engine.Player.StealTargets      = null;
            return startProcessing;
        }


        public void     CustomersStolen(long customers)
        {
            Engine.Economy.RemoveStolenCustomers(customers);
        }


        public void     FindStealTargets()
        {
            // Targets already held are reused, and no new request is made.
            if (Engine.Player.StealTargets == null)
            {
                Engine.Player.StealTargets  = null;
                Engine.ServerData.FindStealTargets();
            }

            EventDistributor.OnStealRequest();

            // Set last, after the request event, so StealFromTarget accepts a choice from here on.
            Engine.Player.StealStatus       = StealingStatus.Selecting;
        }


        public void     SetStealTargets(List<StealTarget> targets)
        {
            Engine.Player.StealTargets      = targets;
        }


        public void     AcknowledgeStealAttempts()
        {
            if (Engine.Player.StealAttempts != null)
            {
                // The old list is swapped for a new one that keeps only unread attempts. For
                // example, with a read mark of 100, attempts at 90 and 120 leave only 120.
                List<StealAttempt>      oldStealAttempts    = Engine.Player.StealAttempts;
                Engine.Player.StealAttempts                 = new List<StealAttempt>();

                foreach (StealAttempt attempt in oldStealAttempts)
                {
                    if (attempt.Timestamp > Engine.Player.StealAttemptsRead)
                    {
                        Engine.Player.StealAttempts.Add(attempt);
                    }
                }
            }

            // The operation is recorded and the mark moved even when there is no attempt list.
            Engine.AddOperation(Operation.OperationType.AcknowledgeStealAttempts);
            Engine.Player.StealAttemptsRead     = Engine.Timestamp;
        }


        public override void StepTo(long timestamp)
        {
        }
    }
}
