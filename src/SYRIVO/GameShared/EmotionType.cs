namespace SYRIVO.GameShared
{
    /// <summary>
    /// Emotion reported to analytics; src/ names no value.
    /// </summary>
    public enum EmotionType
    {
    }
}
