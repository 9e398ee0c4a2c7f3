/*
 * A configuration row for one task: id, category, description, type, two numeric parameters X and
 * Y, and a reward string. The full constructor takes X and Y as int and widens them into the long
 * fields.
 */
using System;

namespace SYRIVO.GameShared
{
    public class TaskConfiguration : BaseRow
    {
        public string           Id;
        public TaskCategory     Category;
        public string           Description;
        public TaskType         Type;
        public long             X;
        public long             Y;

        public string           Reward;

        public TaskConfiguration()
        {

        }


        public TaskConfiguration(string Id, TaskCategory Category, string Description, TaskType Type, int X, int Y, string Reward)
        {
            this.Id             = Id;
            this.Category       = Category;
            this.Description    = Description;
            this.Type           = Type;
            this.X              = X;
            this.Y              = Y;
            this.Reward         = Reward;
        }
    }
}
