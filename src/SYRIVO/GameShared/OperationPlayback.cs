/*
 * Replays a recorded list of operations against an Engine and checks that each one is still
 * accepted. Play steps the engine to each operation's timestamp, then dispatches on the operation
 * type to the matching model call, and stops at the first failure with LastErrorAt on the failing
 * index and Explanation saying why. Some operations append OperationInfo results, which are read
 * through OperationInfos, and name or avatar changes set RefreshLeaderboard. Because each call
 * mutates the engine, the outcome depends on the engine's state before Play starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// This class takes a list of operations and plays them back on the engine.
    /// </summary>
    public class OperationPlayback
    {
        /// <summary>
        /// Operations are played in list order, and their timestamps must not go backwards or
        /// StepTime rejects them.
        /// </summary>
        private List<Operation> m_ops;
        /// <summary>
        /// Recreated on every Play, so infos from an earlier run are discarded. It is null until
        /// Play is first called.
        /// </summary>
        private List<OperationInfo> m_playbackInfo;
        private Engine m_engine;
        /// <summary>
        /// Index in m_ops of the operation being played. After a false return it points at the one
        /// that failed; after a true return it holds the last index, or 0 for an empty list.
        /// </summary>
        public int LastErrorAt;
        /// <summary>
        /// Set by SetAttribute for name and avatar changes and never reset by Play, so it stays
        /// true across later runs on the same instance.
        /// </summary>
        public bool RefreshLeaderboard;

        /// <summary>
        /// Empty on success. It also stays empty when StepTime fails, so a false return with no
        /// explanation means a timestamp went backwards.
        /// </summary>
        public string Explanation;

        public OperationPlayback(Engine engine, List<Operation> ops)
        {
            m_ops = ops;
            m_engine = engine;
        }

        public List<OperationInfo> OperationInfos
        {
            get { return m_playbackInfo; }
        }


        public bool Play(bool debugMode)
        {
            LastErrorAt = 0;
            Explanation = string.Empty;

            m_playbackInfo = new List<OperationInfo>();

            for (var i = 0; i < m_ops.Count; i++)
            {
                var op = m_ops[i];

                bool stepped = false;

                LastErrorAt = i;

                // StepTime fails only when the timestamp is earlier than Player.LastActive. Equal
                // timestamps are allowed, so several operations recorded in the same second replay
                // in order.
                stepped = m_engine.StepTime(op.Timestamp);

                if (stepped == false)
                {
                    return false;
                }

                switch (op.Type)
                {
                    case Operation.OperationType.StepTime:
                        //Nothing to do, just advanced the simulation
                        break;
                    case Operation.OperationType.PurchaseMarket:
                        if (m_engine.Economy.PurchaseMarket((int) op.Parameter1) == false)
                        {
                            Explanation = "Cannot purchase market";
                            return false;
                        }
                        break;
                    case Operation.OperationType.PurchaseBusiness:
                        // Parameter2 is passed as a boolean, and only the value 1 gives true.
                        if (m_engine.Economy.PurchaseBusiness((int) op.Parameter1, op.Parameter2 == 1) == false)
                        {
                            Explanation = "Cannot purchase business";
                            return false;
                        }
                        break;
                    case Operation.OperationType.UpgradeBusiness:
                        if (m_engine.Economy.UpgradeBusiness((int) op.Parameter1, op.Parameter2 == 1) == false)
                        {
                            Explanation = "Cannot upgrade business";
                            return false;
                        }
                        break;
                    case Operation.OperationType.SpinCheatUsed:
                        // Passes Parameter1 to SetCheatResult ahead of a later Spin. Spin
                        // operations can also carry their own sector in Parameter2.
                        m_engine.Spinner.SetCheatResult((int) op.Parameter1);
                        break;
                    case Operation.OperationType.Spin:
                        {
                            int result;
                            bool bonus;

                            // A Parameter2 of -1, the default filled in by the Engine.AddOperation
                            // overloads, means no cheat sector. Any value of 0 or above is applied
                            // before spinning.
                            if (op.Parameter2 >= 0)
                            {
                                m_engine.Spinner.SetCheatResult((int) op.Parameter2);
                            }

                            if (m_engine.Spinner.Spin(out result, out bonus) == false)
                            {
                                Explanation = "Cannot spin";
                                return false;
                            }

                            // Parameter1 holds the sector the client recorded, and the replayed
                            // spin must land on exactly the same sector.
                            if (result != op.Parameter1)
                            {
                                Explanation = "Spinner results do not match";
                                return false;
                            }

                            // Jackpot collection has no operation type of its own, so it is done
                            // right after any spin that leaves a jackpot ready.
                            if (m_engine.Spinner.IsJackpotReadyToCollect())
                                m_engine.Spinner.CollectJackpot();
                        }
                        break;
                    case Operation.OperationType.StealRequest:
                        // A steal request is only valid while the player's steal status is
                        // Targeting, and the targets are then found on this engine.
                        if (m_engine.Player.StealStatus != StealingStatus.Targeting)
                        {
                            Explanation = "Stealing status is not Targeting";
                            return false;
                        }

                        m_engine.Steal.FindStealTargets();
                        break;
                    case Operation.OperationType.StealResult:
                        // Parameter1 is the target passed to StealFromTarget, and a false result
                        // is reported as a mismatch.
                        if (m_engine.Steal.StealFromTarget((int) op.Parameter1) == false)
                        {
                            Explanation = "Stealing results do not match";
                            return false;
                        }
                        break;
                    case Operation.OperationType.AcknowledgeStealAttempts:
                        m_engine.Steal.AcknowledgeStealAttempts();
                        break;
                    case Operation.OperationType.CollectMapDrop:
                        if (m_engine.MapDrop.CollectDrop() == false)
                        {
                            Explanation = "Map drop collect does not match";
                            return false;
                        }
                        break;
                    case Operation.OperationType.IAPPurchase:
                        // Parameter1 selects the sub-action. Iap_Purchase processes the payment
                        // data in op.Data, Iap_Consume re-checks purchases, and any other value
                        // does nothing.
                        if (op.Parameter1 == Operation.Iap_Purchase)
                        {
                            m_engine.ServerData.ProcessPayments(op.Data);
                            if (m_engine.Player.RecentPurchases != null && m_engine.Player.RecentPurchases.Count > 0)
                            {
                                // Joins the product ids with semicolons, so purchases A and B give
                                // "A;B", and reports them as RecentPurchases under this
                                // operation's id. Nothing is added when the list is null or empty.
                                var productIds = string.Empty;
                                foreach (var p in m_engine.Player.RecentPurchases)
                                {
                                    if (productIds.Length > 0)
                                        productIds += ";";
                                    productIds += p.ProductID;
                                }
                                m_playbackInfo.Add(new OperationInfo(op.Id, OperationInfo.InfoFlag.RecentPurchases, productIds));
                            }
                        }
                        else if (op.Parameter1 == Operation.Iap_Consume)
                        {
                            m_engine.Economy.CheckPurchases();
                        }
                        break;
                    case Operation.OperationType.PurchasePerk:
                        int id;
                        // A Parameter1 of 1 pays with innovation tokens and any other value pays
                        // with hard currency, which matches PerkModel.PurchaseRandomPerk recording
                        // 1 or 2.
                        if (m_engine.Perk.PurchaseRandomPerk(out id, op.Parameter1 == 1 ? PerkModel.IndustryPerkCostType.InnovationTokens : PerkModel.IndustryPerkCostType.HardCurrency) == false)
                        {
                            Explanation = "Cannot purchase perk";
                            return false;
                        }
                        break;
                    case Operation.OperationType.PurchaseSpinnerRefill:
                        if (m_engine.Spinner.PurchaseSpinRefill() == false)
                        {
                            Explanation = "Cannot purchase spinner refill";
                            return false;
                        }
                        break;
                    case Operation.OperationType.PurchaseSpinnerDoubler:
                        // Only 1 selects hard currency; every other value, including 2 or -1,
                        // replays as a cash purchase.
                        if (op.Parameter1 == 1)
                        {
                            if (m_engine.Spinner.PurchaseDoublerWithHardCurrency() == false)
                            {
                                Explanation = "Cannot purchase doubler with hard currency";
                                return false;
                            }
                        }
                        else
                        {
                            if (m_engine.Spinner.PurchaseDoublerWithCash() == false)
                            {
                                Explanation = "Cannot purchase doubler with cash";
                                return false;
                            }
                        }
                        break;
                    case Operation.OperationType.ClaimFacebookReward:
                        m_engine.Rewards.ClaimFacebookLoginRewards();
                        break;
                    case Operation.OperationType.Tutorial:
                        // Start must succeed, and the step it starts must have the id recorded in
                        // op.Data. Resume must leave TutorialKeyCompleted equal to op.Data. End
                        // needs a running step whose id is op.Data and whose exit triggers pass.
                        // Any other Parameter1 fails the playback.
                        if (op.Parameter1 == TutorialModel.CommandStart)
                        {
                            if (m_engine.Tutorial.StartNextTutorialStep() == false)
                            {
                                var nextStep = m_engine.Tutorial.CurrentTutorialStep;
                                // When start fails, the message names whichever step is current at
                                // that point, or says no steps are left when there is none.
                                Explanation = "Next tutorial step cannot be started " + (nextStep == null ? "no steps left" : "id: " + nextStep.Config.Id);
                                return false;
                            }
                            else
                            {
                                if (m_engine.Tutorial.CurrentTutorialStep.Config.Id != op.Data)
                                {
                                    Explanation = "Next tutorial step mismatch, server vs client: " +
                                        m_engine.Tutorial.CurrentTutorialStep.Config.Id + " vs " + op.Data;
                                    return false;
                                }
                            }
                        }
                        else if (op.Parameter1 == TutorialModel.CommandResume)
                        {
                            m_engine.Tutorial.ResumeTutorial();
                            if (m_engine.Player.TutorialKeyCompleted != op.Data)
                            {
                                Explanation = "Mismatch between tutorial resume, client/server: " + op.Data +
                                    "/" + m_engine.Player.TutorialKeyCompleted;
                                return false;
                            }
                        }
                        else if (op.Parameter1 == TutorialModel.CommandEnd)
                        {
                            var curTutorial = m_engine.Tutorial.CurrentTutorialStep;
                            if (curTutorial == null)
                            {
                                Explanation = "There is no running tutorial step";
                                return false;
                            }
                            if (curTutorial.Config.Id != op.Data)
                            {
                                Explanation = "Mismatch between steps, client/server: " + op.Data + "/" + curTutorial.Config.Id;
                                return false;
                            }
                            if (m_engine.Tutorial.EvaluateDeactivationTriggers(true) == false)
                            {
                                Explanation = "Tutorial exit triggers not passed";
                                return false;
                            }
                        }
                        else
                        {
                            Explanation = "Unknown tutorial mode";
                            return false;
                        }
                        break;
                    case Operation.OperationType.Task:
                        // TaskModel fills Explanation itself through the out parameter, so no
                        // message is set here.
                        if (m_engine.Tasks.Playback(op, out Explanation) == false)
                        {
                            return false;
                        }

                        break;
                    case Operation.OperationType.SetAttribute:
                        if (SetAttribute(op, out Explanation) == false)
                        {
                            return false;
                        }
                        break;
                }
            }
            
            // Reaching this point means every operation replayed; an empty list also returns true.
            return true;
        }

        /// <summary>
        /// Applies one attribute change chosen by Parameter1: a name, a player flag taken from
        /// Parameter2, or avatar data taken from op.Data. Name and avatar changes set
        /// RefreshLeaderboard, and an unknown attribute fails with an explanation. The out string
        /// is empty on success.
        /// </summary>
        bool SetAttribute(Operation op, out string explanation)
        {
            if (op.Parameter1 == Operation.Attribute_Name)
            {
                // A name is rejected only when it is null, empty, or an exact case-sensitive match
                // of one blocked word. A rejected name also records a NameInvalid info.
                if (string.IsNullOrEmpty(op.Data) || op.Data == "Fuck")
                {
                    m_playbackInfo.Add(new OperationInfo(op.Id, OperationInfo.InfoFlag.NameInvalid, null));
                    explanation = "Invalid name";
                    return false;
                }
                // The NameOk info is added before the name is stored, keyed by the id of the
                // operation that requested the change.
                m_playbackInfo.Add(new OperationInfo(op.Id, OperationInfo.InfoFlag.NameOk));
                m_engine.Player.Name = op.Data;
                RefreshLeaderboard = true;
            }
            else if (op.Parameter1 == Operation.Attribute_Flag)
            {
                m_engine.Player.SetFlag(op.Parameter2);
            }
            else if (op.Parameter1 == Operation.Attribute_Avatar)
            {
                m_engine.Player.AvatarData = op.Data;
                RefreshLeaderboard = true;
            }
            else
            {
                explanation = "Unknown attribute: " + op.Parameter1;
                return false;
            }

            explanation = string.Empty;
            return true;
        }
    }
}
