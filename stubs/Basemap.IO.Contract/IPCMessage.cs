// Replacement for the Basemap.IO library, written for this project from its callers.
using System;
using System.Text;
using NetMQ;

namespace Basemap.IO.Contract
{
    /// <summary>Commands of the request/reply protocol between the program and its OLEDB reader process.</summary>
    public enum Commands
    {
        Hello,
        QueryResults,
        ScalarResults,
        TableNames,
        ColumnsNames,
        Error,
        Goodbye,
        Payload
    }

    /// <summary>
    /// One message of that protocol, sent as a multipart NetMQ message of four frames:
    /// command, text (UTF-8), payload size, payload bytes.
    /// </summary>
    public class IPCMessage
    {
        public Commands Command { get; set; }

        public string Text { get; set; }

        public byte[] Payload { get; set; }

        /// <summary>Number of leading payload bytes that are valid.</summary>
        public int PayloadSize { get; set; }

        public NetMQMessage ConvertToNetMQMessage()
        {
            var size = Payload == null ? 0 : Math.Min(PayloadSize, Payload.Length);
            var body = new byte[size];
            if (size > 0)
            {
                Buffer.BlockCopy(Payload, 0, body, 0, size);
            }

            var message = new NetMQMessage();
            message.Append((int)Command);
            message.Append(Encoding.UTF8.GetBytes(Text ?? string.Empty));
            message.Append(size);
            message.Append(body);
            return message;
        }

        public static IPCMessage Parse(NetMQMessage message)
        {
            if (message == null || message.FrameCount == 0)
            {
                throw new ArgumentException("Empty IPC message.", nameof(message));
            }

            var result = new IPCMessage { Command = (Commands)message[0].ConvertToInt32() };
            if (message.FrameCount > 1)
            {
                result.Text = Encoding.UTF8.GetString(message[1].ToByteArray());
            }

            if (message.FrameCount > 3)
            {
                result.Payload = message[3].ToByteArray();
                result.PayloadSize = Math.Min(message[2].ConvertToInt32(), result.Payload.Length);
            }

            return result;
        }
    }
}
