/*
 * Parses CSV text into a list of row objects in a single pass over its lines. The first non-blank
 * line maps each header name by reflection to a public instance field of the row type; each later
 * line is split with quote handling, and every non-empty cell is converted according to its
 * field's type, recursively for array and list items, then assigned to a new row. Rows are kept in
 * Data in file order, and enumerating the table walks Data. Errors surface as FormatException
 * carrying the 1-based line number of the file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// Rows of a CSV table. The first line names the columns, each one a public field of the row
    /// type, and every other non-empty line is a row. A cell is converted to its field's type:
    /// numbers, bool, enums by name, strings, BigInt through BigInt.Parse, and arrays or lists as
    /// ';'-separated items. An empty cell leaves the field at its default. A cell holding a comma
    /// or a quote is written in double quotes, with a quote inside doubled.
    /// </summary>
    public class DataTable<T> : IEnumerable<T> where T : BaseRow, new()
    {
        /// <summary>
        /// Rows in file order; blank lines and the header add nothing, so a header-only table
        /// leaves this empty.
        /// </summary>
        public List<T> Data;

        /// <summary>
        /// Throws FormatException naming the line and column of an unknown column, a row with
        /// too many cells or a value that does not convert.
        /// </summary>
        public DataTable(string csvText)
        {
            Data = new List<T>();

            // Dropping '\r' first lets files with "\r\n" or "\n" endings parse alike. Because the
            // text is split on '\n' before quotes are read, a quoted cell cannot span lines.
            string[] lines = csvText.Replace("\r", string.Empty).Split('\n');
            FieldInfo[] fields = null;

            for (int i = 0; i < lines.Length; i++)
            {
                // Blank lines are skipped but still counted by i, so reported line numbers match
                // the file.
                if (lines[i].Trim().Length == 0)
                {
                    continue;
                }

                List<string> cells = SplitLine(lines[i]);
                if (fields == null)
                {
                    fields = new FieldInfo[cells.Count];
                    for (int c = 0; c < cells.Count; c++)
                    {
                        // Names are trimmed and matched case-sensitively against public instance
                        // fields only.
                        fields[c] = typeof(T).GetField(cells[c].Trim(), BindingFlags.Public | BindingFlags.Instance);
                        if (fields[c] == null)
                        {
                            throw new FormatException("Line " + (i + 1) + ": unknown column '" + cells[c] + "'");
                        }
                    }
                    continue;
                }

                // Fewer cells than columns is allowed: a line "1,2" under four columns sets the
                // first two fields and leaves the rest at their defaults.
                if (cells.Count > fields.Length)
                {
                    throw new FormatException("Line " + (i + 1) + ": " + cells.Count + " cells for " + fields.Length + " columns");
                }

                T row = new T();
                for (int c = 0; c < cells.Count; c++)
                {
                    // A cell of spaces is not empty: a string field receives the spaces, while a
                    // number field fails to convert.
                    if (cells[c].Length == 0)
                    {
                        continue;
                    }
                    try
                    {
                        fields[c].SetValue(row, Convert(cells[c], fields[c].FieldType));
                    }
                    catch (Exception e)
                    {
                        throw new FormatException("Line " + (i + 1) + ", column " + fields[c].Name + ": cannot read '" + cells[c] + "' (" + e.Message + ")", e);
                    }
                }
                Data.Add(row);
            }
        }

        private static object Convert(string text, Type type)
        {
            // Array items are converted one by one with the element type, so "1; 2;;3" for an
            // int[] gives {1, 2, 3}.
            if (type.IsArray)
            {
                List<string> items = SplitList(text);
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(Convert(items[i], type.GetElementType()), i);
                }
                return array;
            }
            // Only List<> itself is handled this way; other collection types fall through to
            // ChangeType and fail.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type itemType = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                foreach (string item in SplitList(text))
                {
                    list.Add(Convert(item, itemType));
                }
                return list;
            }
            if (type == typeof(string))
            {
                // Strings are returned untrimmed, unlike every other type.
                return text;
            }
            if (type == typeof(BigInt))
            {
                return BigInt.Parse(text.Trim());
            }
            if (type.IsEnum)
            {
                // Enum.Parse here is case-sensitive and also accepts a numeric value.
                return Enum.Parse(type, text.Trim());
            }
            if (type == typeof(bool))
            {
                return bool.Parse(text.Trim());
            }
            // InvariantCulture makes "1.5" parse with a decimal point regardless of the device's
            // culture; a type ChangeType cannot produce throws, which the caller reports as a
            // FormatException.
            return System.Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
        }

        private static List<string> SplitList(string text)
        {
            List<string> items = new List<string>();
            foreach (string item in text.Split(';'))
            {
                if (item.Trim().Length > 0)
                {
                    items.Add(item.Trim());
                }
            }
            return items;
        }

        private static List<string> SplitLine(string line)
        {
            List<string> cells = new List<string>();
            StringBuilder cell = new StringBuilder();
            bool quoted = false;

            // A quote switches quoted mode on anywhere in a cell; inside it "" adds one quote and
            // a lone quote switches it off, and commas split cells only outside it. The line
            // a,"b,""c""",d gives a, then b,"c", then d; an unclosed quote puts the rest of the
            // line into the last cell.
            for (int i = 0; i < line.Length; i++)
            {
                char ch = line[i];
                if (quoted)
                {
                    if (ch == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else if (ch == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        cell.Append(ch);
                    }
                }
                else if (ch == '"')
                {
                    quoted = true;
                }
                else if (ch == ',')
                {
                    cells.Add(cell.ToString());
                    cell.Length = 0;
                }
                else
                {
                    cell.Append(ch);
                }
            }
            // The last cell is always added, so a trailing comma yields an extra empty cell that
            // counts against the column count.
            cells.Add(cell.ToString());
            return cells;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Data.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Data.GetEnumerator();
        }
    }
}
