namespace SYRIVO.GameShared
{
    /// <summary>
    /// Analytics sink. An event is started with Event, filled with the chained AddParameter and
    /// AddPlayerState calls and sent with Write. Session collects the counters of the current
    /// session.
    /// </summary>
    public interface IAnalyticsEventHandler
    {
        bool Enabled { get; }

        IAnalyticsEventHandler Event(AnalyticsEventType eventType);
        IAnalyticsEventHandler AddParameter(string key, string value);
        IAnalyticsEventHandler AddParameter(string key, long value);
        IAnalyticsEventHandler AddPlayerState();
        void Write();

        void Steal(bool stealer, string player, string target, long amount, bool shield, long originalAmount, long stealTimestamp, long lastActiveTimestamp, bool isValid);

        SessionData Session { get; }
    }
}
