// Replacement for protobuf-net-data (DataSerializer.Serialize only), written for this project from its callers.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using ProtoBuf;

namespace ProtoBuf.Data
{
    /// <summary>
    /// Writes the result sets of an IDataReader to a stream as protocol buffers (protobuf-net).
    /// The message is a list of tables (field 1); a table holds its columns (field 1: name, .NET
    /// type name) and rows (field 2); a row holds one value per column (field 1), in column order,
    /// in the value field matching the column type; a null value sets no field.
    /// </summary>
    public static class DataSerializer
    {
        /// <summary>
        /// Reads every result set of reader to its end and writes them to stream.
        /// </summary>
        public static void Serialize(Stream stream, IDataReader reader)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            var data = new DataMessage();
            do
            {
                var table = new TableMessage();
                for (var i = 0; i < reader.FieldCount; i++)
                {
                    table.Columns.Add(new ColumnMessage { Name = reader.GetName(i), Type = reader.GetFieldType(i).FullName });
                }

                while (reader.Read())
                {
                    var row = new RowMessage();
                    for (var i = 0; i < reader.FieldCount; i++)
                    {
                        row.Values.Add(ValueMessage.From(reader.IsDBNull(i) ? null : reader.GetValue(i)));
                    }

                    table.Rows.Add(row);
                }

                data.Tables.Add(table);
            }
            while (reader.NextResult());

            Serializer.Serialize(stream, data);
        }
    }

    [ProtoContract]
    internal class DataMessage
    {
        [ProtoMember(1)]
        public List<TableMessage> Tables { get; } = new List<TableMessage>();
    }

    [ProtoContract]
    internal class TableMessage
    {
        [ProtoMember(1)]
        public List<ColumnMessage> Columns { get; } = new List<ColumnMessage>();

        [ProtoMember(2)]
        public List<RowMessage> Rows { get; } = new List<RowMessage>();
    }

    [ProtoContract]
    internal class ColumnMessage
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public string Type { get; set; }
    }

    [ProtoContract]
    internal class RowMessage
    {
        [ProtoMember(1)]
        public List<ValueMessage> Values { get; } = new List<ValueMessage>();
    }

    /// <summary>
    /// One cell; exactly one field is set, none for null.
    /// </summary>
    [ProtoContract]
    internal class ValueMessage
    {
        [ProtoMember(1)] public string String { get; set; }
        [ProtoMember(2)] public long? Int64 { get; set; }
        [ProtoMember(3)] public double? Double { get; set; }
        [ProtoMember(4)] public bool? Boolean { get; set; }
        [ProtoMember(5)] public byte[] Bytes { get; set; }
        [ProtoMember(6)] public long? DateTimeTicks { get; set; }
        [ProtoMember(7)] public string Decimal { get; set; }
        [ProtoMember(8)] public byte[] Guid { get; set; }
        [ProtoMember(9)] public long? TimeSpanTicks { get; set; }
        [ProtoMember(10)] public float? Single { get; set; }

        public static ValueMessage From(object value)
        {
            switch (value)
            {
                case null:
                    return new ValueMessage();
                case string s:
                    return new ValueMessage { String = s };
                case char c:
                    return new ValueMessage { String = c.ToString() };
                case bool b:
                    return new ValueMessage { Boolean = b };
                case byte _:
                case sbyte _:
                case short _:
                case ushort _:
                case int _:
                case uint _:
                case long _:
                    return new ValueMessage { Int64 = Convert.ToInt64(value) };
                case float f:
                    return new ValueMessage { Single = f };
                case double d:
                    return new ValueMessage { Double = d };
                case decimal m:
                    return new ValueMessage { Decimal = m.ToString(System.Globalization.CultureInfo.InvariantCulture) };
                case DateTime dt:
                    return new ValueMessage { DateTimeTicks = dt.Ticks };
                case TimeSpan ts:
                    return new ValueMessage { TimeSpanTicks = ts.Ticks };
                case Guid g:
                    return new ValueMessage { Guid = g.ToByteArray() };
                case byte[] bytes:
                    return new ValueMessage { Bytes = bytes };
                default:
                    return new ValueMessage { String = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) };
            }
        }
    }
}
