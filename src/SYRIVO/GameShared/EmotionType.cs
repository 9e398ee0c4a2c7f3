namespace SYRIVO.GameShared
{
    /// <summary>
    /// Emotion reported to analytics; no value has a name.
    /// </summary>
    public enum EmotionType
    {
    }
}
