namespace SYRIVO.GameShared
{
    /// <summary>
    /// A tutorial step's activation or deactivation check.
    /// </summary>
    public delegate bool Trigger(TutorialTriggerConfiguration config);
}
