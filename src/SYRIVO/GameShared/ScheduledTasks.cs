/*
 * Holds a task type name and the timestamp of its last update.
 */
namespace SYRIVO.GameShared
{
    public class ScheduledTasks
    {
        public string   Type;
        public long     LastUpdate;
    }
}
