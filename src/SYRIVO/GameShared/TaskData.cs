/*
 * A task progress record: an id plus any number of long values, converted to and from a
 * semicolon-separated string. GetString writes the id followed by ";value" for each entry, and the
 * string constructor reverses this; for example, "abc;5;2" gives Id "abc" and Values {5,2}.
 */
using System;

namespace SYRIVO.GameShared
{
    public class TaskData
    {
        public string   Id;
        public long[]   Values;

        public TaskData()
        {
            // An empty array rather than null, so GetString writes just the Id.
            Values  = new long[0];
        }


        public TaskData(string id, long value)
        {
            Id      = id;
            Values  = new long[1];
            Values[0] = value;
        }


        public TaskData(string id, long value, long parameter)
        {
            Values      = new long[2];
            Id          = id;
            Values[0]   = value;
            Values[1]   = parameter;
        }


        public TaskData(string id, long value, long parameter1, long parameter2)
        {
            Values      = new long[3];
            Id          = id;
            Values[0]   = value;
            Values[1]   = parameter1;
            Values[2]   = parameter2;
        }


        public TaskData(string data)
        {
            // A string without ';' gives an empty Values array. A value that is not a number makes
            // Int64.Parse throw, and an id containing ';' would not come back the same.
            string[]        splitData   = data.Split(';');
            Id                  = splitData[0];
            Values              = new long[splitData.Length - 1];

            for (int index = 0; index < splitData.Length - 1; index++)
            {
                Values[index]   = Int64.Parse(splitData[index+1]);
            }
        }


        public string       GetString()
        {
            string      result = Id;

            for (int index = 0; index < Values.Length; index++)
            {
                result += ";" + Values[index];
            }

            return result;
        }
    }
}
