/*
 * Runs a step-by-step tutorial from an ordered list of configured steps. Entries with an empty
 * Sequence form the main track, and other sequence names start side steps. A main step is chosen
 * from the player's last completed step id. StartNextTutorialStep starts it once all its
 * activation triggers pass, and EvaluateDeactivationTriggers or OnStepExit ends it; both store
 * progress on the player and queue Start or End operations on the engine. Side steps run one at a
 * time beside the main step, and later requests wait in order. StepTo and ResumeTutorial rebuild
 * state from the player's completed key and running step id.
 */
using System.Collections.Generic;
using SYRIVO.GameShared.Tutorial;

namespace SYRIVO.GameShared
{
    public class TutorialModel : ModelBase
    {
        /// <summary>
        /// Command codes passed to Engine.AddOperation with the Tutorial operation type. Each call
        /// also carries a step id, or for CommandResume the completed key, which may be null.
        /// </summary>
        public const int CommandStart = 1;
        public const int CommandEnd = 2;
        public const int CommandResume = 3;

        public TutorialTriggers TriggerTypes;
        public TutorialActions ActionTypes;

        /// <summary>
        /// Main-track step that is pending or running. Null means the next step must still be
        /// looked up, or that none remains when m_outOfSteps is set.
        /// </summary>
        private TutorialStep m_currentTutorialStep;
        /// <summary>
        /// Side step whose exit actions run on the next OnStepExit, in place of ending the main
        /// step.
        /// </summary>
        private TutorialStep m_currentSideStep;

        /// <summary>
        /// First-in, first-out queue of side steps requested while another side step was active;
        /// OnStepExit promotes the head.
        /// </summary>
        private List<TutorialStep> m_queuedSideSteps;
        /// <summary>
        /// Whether the current main tutorial step is running
        /// </summary>
        private bool m_stepRunning;

        /// <summary>
        /// Whether the whole tutorial is done (next being null)
        /// </summary>
        private bool m_outOfSteps;

        /// <summary>
        /// Set by the first StepTo call after RestoreRunningStep. Until then IsTutorialComplete
        /// returns false.
        /// </summary>
        private bool m_initializationDone;

        public TutorialModel(Engine engine) : base(engine)
        {
            ViewState = new ServerViewState();
            ViewState.SetEngine(Engine);
            TriggerTypes = new TutorialTriggers(this);
            ActionTypes = new TutorialActions(this);

            m_queuedSideSteps = new List<TutorialStep>();
        }

        public IViewState ViewState { get; set; }

        public TutorialStep CurrentTutorialStep => m_currentTutorialStep;

        public bool IsStepRunning => m_stepRunning;



        public void CompleteTutorial()
        {
            ViewState.Reset();
            // Marks the last configured entry as completed but does not set m_outOfSteps. When
            // that entry belongs to the main sequence, the next FindNextStep lands past the end
            // and sets the flag.
            Player.TutorialKeyCompleted = Config.TutorialConfiguration.Steps[Config.TutorialConfiguration.Steps.Count - 1].Id;
            m_currentTutorialStep = null;
            m_stepRunning = false;
            Player.TutorialStepRunning = null;
        }
        public bool IsTutorialComplete()
        {
            return m_initializationDone && m_outOfSteps && m_currentTutorialStep == null;
        }

        /// <summary>
        /// Returns the config index, as well as with the restart step value.
        /// The restart step value might be -1 if no restart step is found
        /// </summary>
        /// <param name="currentId">Current step ID.</param>
        /// <param name="sequence">The sequence in which to search the next step.</param>
        /// <param name="restartStep">Restart step number of found in the given sequence</param>
        private int FindStepConfig(string currentId, string sequence, out int restartStep)
        {
            restartStep = -1;

            if (string.IsNullOrEmpty(currentId))
            {
                return -1;
            }

            // Tracks the latest Restart entry seen so far in the same sequence, so the reported
            // restart step is the closest one at or before the match. Example: main entries
            // A(restart), B, C(restart), D with currentId D return 3 and restartStep 2; with B
            // they return 1 and 0.
            int searchRestart = -1;

            for (int i = 0; i < Config.TutorialConfiguration.Steps.Count; i++)
            {
                if (Config.TutorialConfiguration.Steps[i].Sequence == sequence)
                {
                    if (Config.TutorialConfiguration.Steps[i].Restart)
                    {
                        searchRestart = i;
                    }
                    if (Config.TutorialConfiguration.Steps[i].Id == currentId)
                    {
                        restartStep = searchRestart;
                        // Indexes are positions in the full Steps list, not within the sequence.
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Rebuilds the main step the player had running and marks it running again, without
        /// re-checking activation triggers or re-running on-enter actions. An id that is no longer
        /// in the main sequence is dropped.
        /// </summary>
        public void RestoreRunningStep()
        {
            if (!string.IsNullOrEmpty(Player.TutorialStepRunning))
            {
                int dummy;
                int ind = FindStepConfig(Player.TutorialStepRunning, string.Empty, out dummy);

                if (ind != -1)
                {
                    m_currentTutorialStep = TutorialStepConverter.Convert(this, Config.TutorialConfiguration.Steps[ind]);
                    m_stepRunning = true;
                }
                else
                {
                    Player.TutorialStepRunning = null;
                }
            }
        }

        /// <summary>
        /// Resumes the main tutorial sequence back to the last restart step if needed.
        /// </summary>
        public void ResumeTutorial()
        {
            // Any running main step is abandoned. Only the completed key is kept, and it may be
            // moved back below.
            Player.TutorialStepRunning = null;
            m_stepRunning = false;
            m_currentTutorialStep = null;

            if (string.IsNullOrEmpty(Player.TutorialKeyCompleted))
            {
                // With no progress, nothing is rewound and no resume operation is queued.
                return;
            }

            int restartIndex;
            int ind = FindStepConfig(Player.TutorialKeyCompleted, string.Empty, out restartIndex);
            if (ind == -1 || restartIndex == -1)
            {
                // Progress that is unknown to the main sequence, or that has no Restart entry at
                // or before it, starts the tutorial over.
                Player.TutorialKeyCompleted = null;
            }
            else
            {
                if (ind >= Config.TutorialConfiguration.Steps.Count - 1)
                {
                    m_outOfSteps = true;
                }
                else
                {
                    // If the next entry is itself a restart point, progress is kept. Otherwise
                    // progress rolls back to just before the last restart point, so that step runs
                    // again. Example: A(restart), B, C(restart), D, E with D completed gives index
                    // 3 and restart 2; E is not a restart, so the key becomes B and the next step
                    // found is C.
                    if (!Config.TutorialConfiguration.Steps[ind + 1].Restart)
                    {
                        if (restartIndex > 0)
                        {
                            Player.TutorialKeyCompleted = Config.TutorialConfiguration.Steps[restartIndex - 1].Id;
                        }
                        else
                        {
                            Player.TutorialKeyCompleted = null;
                        }
                    }
                }
            }

            // Queued even when the key was cleared above, so a null key then reaches the engine.
            Engine.AddOperation(Operation.OperationType.Tutorial, CommandResume, Player.TutorialKeyCompleted);
        }

        /// <summary>
        /// Wipes progress and looks up the first step at once, which applies the level check in
        /// FindFirstTutorialStep.
        /// </summary>
        public void Reset()
        {
            ViewState.Reset();
            Player.TutorialKeyCompleted = null;
            m_currentTutorialStep = null;
            m_stepRunning = false;
            m_outOfSteps = false;
            FindNextStep();
        }

        public string GetCurrentStepId()
        {
            if (m_currentTutorialStep != null)
            {
                return m_currentTutorialStep.Config.Id;
            }
            return "NA";
        }

        /// <summary>
        /// Only the first tick does work; later ticks change nothing in this model.
        /// </summary>
        public override void StepTo(long timestamp)
        {
            if (!m_initializationDone)
            {
                RestoreRunningStep();
                m_initializationDone = true;
            }
        }

        /// <summary>
        /// For the steps that need their deactivation triggers checked
        /// </summary>
        public bool EvaluateDeactivationTriggers(bool exitOnEmptyTriggerList)
        {
            if (m_currentTutorialStep == null)
            {
                return false;
            }

            // Counts triggers that passed. Every trigger must pass, and a null entry counts as
            // failing, which keeps the step running. Each trigger is paired with the config entry
            // at the same position.
            int ind = 0;
            if (m_currentTutorialStep.DeactivationTriggers.Count > 0)
            {
                foreach (Trigger trigger in m_currentTutorialStep.DeactivationTriggers)
                {
                    if (trigger != null)
                    {
                        if (!trigger.Invoke(m_currentTutorialStep.Config.DeactivationTriggers[ind]))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                    ind++;
                }
            }

            // ind is above zero only when a non-empty list fully passed. An empty list exits the
            // step only when the caller asks for it.
            if (ind > 0 || exitOnEmptyTriggerList) //Only do this when all steps should be exited
            {
                // OnStepExit ends an active side step first if there is one, so the main step
                // stays running even though its triggers passed.
                OnStepExit();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Picks the entry after the completed one in list order. Missing or unknown progress falls
        /// back to the first step, and progress at the last entry sets m_outOfSteps.
        /// </summary>
        private void FindNextStep()
        {
            if (string.IsNullOrEmpty(Player.TutorialKeyCompleted))
            {
                FindFirstTutorialStep();
                return;
            }

            int dummy;
            int ind = FindStepConfig(Player.TutorialKeyCompleted, string.Empty, out dummy);

            if (ind == -1)
            {
                FindFirstTutorialStep();
                return;
            }

            if (ind < Config.TutorialConfiguration.Steps.Count - 1)
            {
                // ind + 1 is the next entry of the whole list, whatever its sequence.
                m_currentTutorialStep = TutorialStepConverter.Convert(this, Config.TutorialConfiguration.Steps[ind + 1]);
            }
            else
            {
                m_outOfSteps = true;
                m_currentTutorialStep = null;
            }
        }

        private void FindFirstTutorialStep()
        {
            Player.TutorialKeyCompleted = null;

            if (Config.TutorialConfiguration.Steps.Count > 0)
            {
                // Above level 4 the last entry is marked completed and no current step is set
                // here, so the following FindNextStep starts from that entry.
                if (Player.Level > 4)
                {
                    Player.TutorialKeyCompleted = Config.TutorialConfiguration.Steps[Config.TutorialConfiguration.Steps.Count - 1].Id;
                }
                else
                {
                    TutorialStepConfiguration firstInSequence = FindFirstStepInSequence(string.Empty);
                    m_currentTutorialStep = TutorialStepConverter.Convert(this, firstInSequence);
                }
            }
            else
            {
                m_outOfSteps = true;
                m_currentTutorialStep = null;
            }
        }

        /// <summary>
        /// Returns the first entry in list order whose Sequence matches exactly, or null when none
        /// does.
        /// </summary>
        private TutorialStepConfiguration FindFirstStepInSequence(string sequence)
        {
            foreach (TutorialStepConfiguration tsc in Config.TutorialConfiguration.Steps)
            {
                if (tsc.Sequence == sequence)
                {
                    return tsc;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns true only on the call that actually starts a step. It returns false while a step
        /// is running, when no step remains, or while any activation trigger fails, so it can be
        /// polled repeatedly.
        /// </summary>
        public bool StartNextTutorialStep()
        {
            // After an exit the current step is null, so the next entry is looked up here.
            if (m_currentTutorialStep == null && !m_outOfSteps)
            {
                FindNextStep();
            }

            if (m_currentTutorialStep == null)
            {
                return false;
            }

            if (m_stepRunning)
            {
                return false;
            }

            // Triggers and their config entries are paired by position; a null trigger blocks the
            // step.
            int ind = 0;
            foreach (Trigger trigger in m_currentTutorialStep.ActivationTriggers)
            {
                if (trigger != null)
                {
                    if (!trigger.Invoke(m_currentTutorialStep.Config.ActivationTriggers[ind]))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
                ind++;
            }

            ExecuteOnEnterActions(m_currentTutorialStep);

            m_stepRunning = true;

            // Persisted so that RestoreRunningStep can bring this step back.
            Player.TutorialStepRunning = m_currentTutorialStep.Config.Id;

            Engine.AddOperation(Operation.OperationType.Tutorial, CommandStart, m_currentTutorialStep.Config.Id);
            Analytics.Event(AnalyticsEventType.GAME_TUTORIAL_STEP_START);
            Analytics.AddParameter("tutorial_step_id", Player.TutorialStepRunning);
            Analytics.AddParameter("tutorial_version", Config.TutorialConfiguration.Version);
            Analytics.AddParameter("track", m_currentTutorialStep.Config.Track ? "true" : "false");
            Analytics.Write();

            return true;
        }

        /// <summary>
        /// Null actions are skipped, but the index still advances to keep each action paired with
        /// the config entry at the same position.
        /// </summary>
        private void ExecuteOnEnterActions(TutorialStep step)
        {
            int ind = 0;
            foreach (TutorialAction action in step.OnEnterActions)
            {
                if (action != null)
                {
                    action.Invoke(step.Config.OnEnterActions[ind]);
                }
                ind++;
            }
        }

        /// <summary>
        /// With a side step active, only that side step ends and the next queued one starts. The
        /// main step ends only when no side step is active, and that path expects a current main
        /// step.
        /// </summary>
        public void OnStepExit()
        {
            if (m_currentSideStep != null)
            {
                ExecuteOnExitActions(m_currentSideStep);

                Analytics.Event(AnalyticsEventType.GAME_TUTORIAL_STEP_END);
                Analytics.AddParameter("tutorial_step_id", m_currentSideStep.Config.Id);
                Analytics.AddParameter("tutorial_version", Config.TutorialConfiguration.Version);
                Analytics.AddParameter("track", m_currentSideStep.Config.Track ? "true" : "false");
                Analytics.Write();

                m_currentSideStep = null;
                if (m_queuedSideSteps.Count > 0)
                {
                    m_currentSideStep = m_queuedSideSteps[0];
                    m_queuedSideSteps.RemoveAt(0);
                    ExecuteOnEnterActions(m_currentSideStep);

                    Analytics.Event(AnalyticsEventType.GAME_TUTORIAL_STEP_START);
                    Analytics.AddParameter("tutorial_step_id", m_currentSideStep.Config.Id);
                    Analytics.AddParameter("tutorial_version", Config.TutorialConfiguration.Version);
                    Analytics.AddParameter("track", m_currentSideStep.Config.Track ? "true" : "false");
                    Analytics.Write();
                }
            }
            else
            {
                ExecuteOnExitActions(m_currentTutorialStep);
                ViewState.ClearState();

                // Stores the completed id so FindNextStep continues after it. The current step is
                // cleared last, so the next StartNextTutorialStep looks up the following entry.
                Player.TutorialKeyCompleted = m_currentTutorialStep.Config.Id;
                Player.TutorialStepRunning = null;
                Engine.AddOperation(Operation.OperationType.Tutorial, CommandEnd, m_currentTutorialStep.Config.Id);

                Analytics.Event(AnalyticsEventType.GAME_TUTORIAL_STEP_END);
                Analytics.AddParameter("tutorial_step_id", Player.TutorialKeyCompleted);
                Analytics.AddParameter("tutorial_version", Config.TutorialConfiguration.Version);
                Analytics.AddParameter("track", m_currentTutorialStep.Config.Track ? "true" : "false");
                Analytics.Write();

                m_stepRunning = false;
                m_currentTutorialStep = null;
            }
        }


        /// <summary>
        /// Uses the same positional pairing as ExecuteOnEnterActions, for exit actions.
        /// </summary>
        private void ExecuteOnExitActions(TutorialStep step)
        {
            int ind = 0;
            foreach (TutorialAction action in step.OnExitActions)
            {
                if (action != null)
                {
                    action.Invoke(step.Config.OnExitActions[ind]);
                }
                ind++;
            }
        }

        /// <summary>
        /// Only the first entry of the named sequence is used as a side step, and an unknown name
        /// does nothing. If a side step is already active, the new one is queued and its on-enter
        /// actions run when OnStepExit promotes it.
        /// </summary>
        public void StartSequence(string sequence)
        {
            TutorialStepConfiguration tsc = FindFirstStepInSequence(sequence);

            if (tsc != null)
            {

                if (m_currentSideStep != null)
                {
                    m_queuedSideSteps.Add(TutorialStepConverter.Convert(this, tsc));
                }
                else
                {
                    m_currentSideStep = TutorialStepConverter.Convert(this, tsc);
                    ExecuteOnEnterActions(m_currentSideStep);
                    Analytics.Event(AnalyticsEventType.GAME_TUTORIAL_STEP_START);
                    Analytics.AddParameter("tutorial_step_id", m_currentSideStep.Config.Id);
                    Analytics.AddParameter("tutorial_version", Config.TutorialConfiguration.Version);
                    Analytics.AddParameter("track", m_currentSideStep.Config.Track ? "true" : "false");
                    Analytics.Write();
                }
            }
        }
    }

    public class TutorialConfiguration
    {
        /// <summary>
        /// Reported with every step start and end analytics event.
        /// </summary>
        public int Version;

        /// <summary>
        /// Order matters: the main track advances by list position, and restart points are found by
        /// scanning forward.
        /// </summary>
        public List<TutorialStepConfiguration> Steps;
    }


    /// <summary>
    /// Entries are paired with trigger objects by position and passed whole to Trigger.Invoke.
    /// </summary>
    public class TutorialTriggerConfiguration
    {
        public string Type;
        public string Value;
    }

    /// <summary>
    /// Entries are paired with action objects by position and passed whole to
    /// TutorialAction.Invoke.
    /// </summary>
    public class TutorialActionConfiguration
    {
        public string Type;
        public string Value;
    }
}
