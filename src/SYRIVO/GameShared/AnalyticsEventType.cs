namespace SYRIVO.GameShared
{
    /// <summary>
    /// Analytics event names; the client sends ToString() as the event id.
    /// </summary>
    public enum AnalyticsEventType
    {
        SESSION_START,
        SESSION_END,
        ECONOMY_CURRENCY_GAINED,
        ECONOMY_CURRENCY_USED,
        EXPERIENCE_GAME_SPLASH_SEQUENCE,
        EXPERIENCE_MARKET_UNLOCK,
        EXPERIENCE_SPIN_JACKPOT,
        EXPERIENCE_STEAL_SENT,
        EXPERIENCE_STEAL_RECEIVED,
        GAME_TUTORIAL_STEP_START,
        GAME_TUTORIAL_STEP_END,
        SOCIAL_FACEBOOK_ACTION,
    }
}
