// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GTFS
{
    /// <summary>
    /// Reads the records of a GTFS text file: comma separated, fields may be quoted with "" as an
    /// escaped quote, quoted fields may hold commas and line breaks.
    /// </summary>
    internal static class GTFSCsv
    {
        public static IEnumerable<List<string>> ReadRecords(TextReader reader)
        {
            var record = new List<string>();
            var field = new StringBuilder();
            bool quoted = false, fieldStarted = false;
            int c;
            while ((c = reader.Read()) != -1)
            {
                char ch = (char)c;
                if (quoted)
                {
                    if (ch != '"')
                    {
                        field.Append(ch);
                    }
                    else if (reader.Peek() == '"')
                    {
                        field.Append('"');
                        reader.Read();
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else if (ch == '"' && field.Length == 0)
                {
                    quoted = fieldStarted = true;
                }
                else if (ch == ',')
                {
                    record.Add(field.ToString());
                    field.Clear();
                    fieldStarted = true;
                }
                else if (ch == '\r' || ch == '\n')
                {
                    if (ch == '\r' && reader.Peek() == '\n')
                    {
                        reader.Read();
                    }

                    // Blank lines carry no record.
                    if (fieldStarted || field.Length > 0)
                    {
                        record.Add(field.ToString());
                        yield return record;
                    }

                    record = new List<string>();
                    field.Clear();
                    fieldStarted = false;
                }
                else
                {
                    field.Append(ch);
                    fieldStarted = true;
                }
            }

            if (fieldStarted || field.Length > 0)
            {
                record.Add(field.ToString());
                yield return record;
            }
        }
    }
}
