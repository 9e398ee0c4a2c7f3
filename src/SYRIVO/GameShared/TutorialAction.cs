namespace SYRIVO.GameShared
{
    /// <summary>
    /// Something a tutorial step does when it starts or ends.
    /// </summary>
    public delegate void TutorialAction(TutorialActionConfiguration config);
}
