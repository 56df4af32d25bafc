/*
 * Runs as a one-shot worker that connects a NetMQ response socket to a given endpoint and reads a
 * tabular file through OLE DB readers. It answers a client's request with table names, column
 * names, a scalar, or a serialized query result. Main parses the command-line options, then
 * RunOptionsAndReturnExitCode waits for requests: Hello is answered and waiting goes on, while any
 * other command is answered once and ends the session. Query results are serialized with
 * protobuf-net into memory and sent in chunks of up to 1 MB, each chunk only after the client asks
 * again. Failures and timeouts go back to the client as Error messages, and progress is written to
 * the console and optionally to a log file.
 */
using System;
using Basemap.IO.Contract;
using System.IO;
using CommandLine;
using NetMQ;
using NetMQ.Sockets;
using System.Data;
using ProtoBuf.Data;
using Basemap.IO.Core.Importers.Tabular;
using System.Collections.Generic;

namespace TestOLEDB
{
    class Program
    {
        /// <summary>
        /// Set from the parsed options before any work; when null or empty, Log writes only to the
        /// console.
        /// </summary>
        private static string _logFile;
        /// <summary>
        /// When true, Exit waits for a key press before ending the process, so the console window
        /// stays open.
        /// </summary>
        private static bool _isDebugging = false;
        /// <summary>
        /// 2000 ms, used for every send and receive.
        /// </summary>
        private static TimeSpan _socket_timeout = TimeSpan.FromMilliseconds(2000);

        /// <summary>
        /// Command-line options bound by CommandLineParser; endpoint and query must be given, the
        /// rest may be left out.
        /// </summary>
        public class Options
        {
            [Option('e', "endpoint", Required = true, HelpText = "Set endpoint.")]
            public string Endpoint { get; set; }

            [Option('q', "query", Required = true, HelpText = "Set query.")]
            public string Query { get; set; }

            /// <summary>
            /// Path of the data file; its extension picks the reader type in
            /// GetReaderByFileExtension.
            /// </summary>
            [Option('f', "file", Required = false, HelpText = "Set file.")]
            public string File { get; set; }

            /// <summary>
            /// When non-empty, replaces the connection string the chosen reader built for the file.
            /// </summary>
            [Option('c', "cs", Required = false, HelpText = "Set ConnectionString.")]
            public string ConnectionString { get; set; }

            [Option('l', "logfile", Required = false, HelpText = "Set log file path.")]
            public string LogFile { get; set; }

            [Option('d', "debugging", Required = false, HelpText = "Set debug = 1.")]
            public Boolean Debug { get; set; }

            /// <summary>
            /// Used only for the startup log line; the Debug flag is not included.
            /// </summary>
            public override string ToString()
            {
                return "e=" + this.Endpoint + " q=" + this.Query + ", f=" + this.File + ", c=" + this.ConnectionString + ", l=" + this.LogFile;
            }
        }

        /// <summary>
        /// A parse failure or an exception during the run ends the process with -1 through Exit, so
        /// reaching the final log line means the session finished without an unhandled failure.
        /// </summary>
        static int Main(string[] args)
        {
            Parser.Default.ParseArguments<Options>(args)
                .WithNotParsed<Options>(errs => HandleParseError(errs))
                .WithParsed<Options>(opts => {
                        try
                        {
                            // Stored before running so Log and Exit, which read the static fields,
                            // already follow the options for messages logged during the run.
                            _logFile = opts.LogFile;
                            _isDebugging = opts.Debug;
                            RunOptionsAndReturnExitCode(opts);
                        }
                        catch (Exception ex)
                        {
                            Log(string.Format("Exception occured: {0}\n{1}", ex.Message, ex.StackTrace));
                            Exit(-1);
                        }
                    });

            Log("Exiting normally");
            return 0;
        }

        private static void RunOptionsAndReturnExitCode(Options opts)
        {
            Log(string.Format("Execution params:{0}", opts.ToString()));
            // The ">" prefix makes NetMQ connect to the endpoint rather than bind it, so the
            // client side owns the address.
            using (var socket = new ResponseSocket(">" + opts.Endpoint))
            {
                // The last reply is still queued when the socket closes, so it lingers to be sent.
                socket.Options.Linger = _socket_timeout;
                while (true)
                {
                    Log("Waiting for request");
                    NetMQMessage msgtake = null;

                    // If no request arrives within 2000 ms, an Error message is sent and the
                    // session ends.
                    if (!socket.TryReceiveMultipartMessage(_socket_timeout, ref msgtake))
                    {
                        Exception ex = new Exception("The client didn't respond in a timely manner (" + _socket_timeout + ")");
                        SendException(socket, ex);
                        return;
                    }

                    var message = IPCMessage.Parse(msgtake);
                    Log(string.Format("received request {0}", message.Command));

                    try
                    {
                        switch (message.Command)
                        {
                            // Hello uses continue so the loop keeps waiting for the real request;
                            // every other case reaches the break below and ends the session after
                            // one reply.
                            case Commands.Hello:
                                SendHello(socket);
                                continue;
                            case Commands.QueryResults:
                                SendQueryResults(opts, socket);
                                break;
                            case Commands.ScalarResults:
                                SendScalarResults(opts, socket);
                                break;
                            case Commands.TableNames:
                                SendTableNames(opts, socket);
                                break;
                            case Commands.ColumnsNames:
                                SendColumnNames(opts, socket);
                                break;
                            // An Error or Goodbye from the client is answered with Goodbye.
                            case Commands.Error:
                            case Commands.Goodbye:
                                SendGoodBye(socket);
                                break;
                        }

                        // Commands with no case also reach this break, ending the session without
                        // any reply.
                        break;
                    }
                    catch (Exception ex)
                    {
                        // A failure while serving a request goes back to the client as an Error
                        // message instead of reaching Main.
                        SendException(socket, ex);
                        break;
                    }
                }

                Log("Nothing to do.");
            }

            // Waits for the lingering replies before the process ends.
            NetMQConfig.Cleanup();
        }

        private static void SendException(NetMQSocket socket, Exception ex)
        {
            if (ex == null) return;
            Log(string.Format("Sending Exception: {0}", ex.Message));

            // Message and stack trace both go into the Text field so the client sees the whole
            // failure.
            string err = string.Format("Message: {0}\nStack Trace: {1}", ex.Message, ex.StackTrace);
            var errorMessage = new IPCMessage { Command = Commands.Error, Text = err }.ConvertToNetMQMessage();
            socket.TrySendMultipartMessage(_socket_timeout, errorMessage);
        }

        private static void SendHello(ResponseSocket socket)
        {
            Log("Sending Hello");
            var helloMessage = new IPCMessage { Command = Commands.Hello }.ConvertToNetMQMessage();
            socket.TrySendMultipartMessage(_socket_timeout, helloMessage);
        }

        private static void SendGoodBye(NetMQSocket socket)
        {
            Log("Sending Goodbye");
            var goodByeMessage = new IPCMessage { Command = Commands.Goodbye }.ConvertToNetMQMessage();
            socket.TrySendMultipartMessage(_socket_timeout, goodByeMessage);
        }

        /// <summary>
        /// Works in lock-step with the client: after each Payload it waits for another QueryResults
        /// request, and any other command stops the transfer early. Goodbye follows either way.
        /// </summary>
        private static void SendQueryResults(Options opts, NetMQSocket socket)
        {
            byte[] buffer = new byte[1024 * 1024];
            using (var stream = OpenDataReaderStream(opts))
            {
                int n;
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    Log("Sending query result");
                    // The same buffer is reused for each chunk, and PayloadSize tells how many of
                    // its bytes this read filled; a 2.5 MB stream goes out as 1048576, 1048576 and
                    // 524288 bytes.
                    var queryMessage = new IPCMessage { Command = Commands.Payload, Payload = buffer, PayloadSize = n }.ConvertToNetMQMessage();
                    socket.TrySendMultipartMessage(_socket_timeout, queryMessage);
                    Log("Waiting for next query request");
                    var msg = TryReceiveMessage(socket);
                    if (msg.Command != Commands.QueryResults) break;
                }
            }
            SendGoodBye(socket);
        }

        /// <summary>
        /// Uses the plain OLE DB reader with the 12.0 engine whatever the file extension, and sends
        /// the integer result as text.
        /// </summary>
        private static void SendScalarResults(Options opts, NetMQSocket socket)
        {
            var reader = new OLEDDataReader(opts.File, AccessReaderEngine.OLEDBv12, "", "");
            int result = reader.ExecuteScalar(opts.Query);
            var queryMessage = new IPCMessage { Command = Commands.ScalarResults, Text = result.ToString() }.ConvertToNetMQMessage();
            socket.TrySendMultipartMessage(_socket_timeout, queryMessage);
        }

        /// <summary>
        /// The table names come back as one comma-joined Text string.
        /// </summary>
        private static void SendTableNames(Options opts, ResponseSocket socket)
        {
            var reader = GetReaderByFileExtension(opts);
            var tables = reader.GetDataHoldersNames();
            var tablesMessage = new IPCMessage { Command = Commands.TableNames, Text = String.Join(",", tables) }.ConvertToNetMQMessage();
            socket.TrySendMultipartMessage(_socket_timeout, tablesMessage);
        }

        private static void SendColumnNames(Options opts, ResponseSocket socket)
        {
            var reader = GetReaderByFileExtension(opts);
            // The query option is the argument GetColumnsNames receives here; the names return
            // comma-joined in Text.
            var columns = reader.GetColumnsNames(opts.Query);
            var columnsMessage = new IPCMessage { Command = Commands.ColumnsNames, Text = String.Join(",", columns) }.ConvertToNetMQMessage();
            socket.TrySendMultipartMessage(_socket_timeout, columnsMessage);
        }

        /// <summary>
        /// On timeout the whole process exits with -1, so callers never receive the null return.
        /// </summary>
        private static IPCMessage TryReceiveMessage(NetMQSocket socket)
        {
            NetMQMessage receiveMessage = null;
            if (socket.TryReceiveMultipartMessage(_socket_timeout, ref receiveMessage))
            {
                return IPCMessage.Parse(receiveMessage);
            }

            Environment.Exit(-1);
            return null;
        }

        /// <summary>
        /// Runs the query, serializes the whole DataTable with protobuf-net into memory, and hands
        /// back a stream positioned at its start.
        /// </summary>
        private static Stream OpenDataReaderStream(Options opts)
        {
            DataTable dt = GetReaderByFileExtension(opts).ExecuteQuery(opts.Query);

            var stream = new MemoryStream();

            using (var reader = dt.CreateDataReader())
            {
                DataSerializer.Serialize(stream, reader);
            }

            // Without this rewind the first Read would return 0 and no payload would be sent.
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        private static OLEDDataReader GetReaderByFileExtension(Options opts)
        {
            OLEDDataReader reader = null;
            var fileExtension = Path.GetExtension(opts.File);
            // Matching is case-insensitive through ToLower; for example "Data.XLSX" takes the
            // .xlsx branch.
            switch (fileExtension?.ToLower())
            {
                // Path.GetExtension gives null only for a null path, which leaves reader null
                // here.
                case null:
                    break;
                case ".xls":
                    // HDR=NO is the Excel OLE DB property that reads the first row as data rather
                    // than as column headers.
                    string jet4Exta = "Excel 8.0;HDR=NO;";
                    reader = new ExcelOLEDBDataReader(opts.File, AccessReaderEngine.OLEDBv4, jet4Exta, "");
                    break;
                case ".xlsx":
                    string aceExta = "Excel 12.0;HDR=NO;";
                    reader = new ExcelOLEDBDataReader(opts.File, AccessReaderEngine.OLEDBv12, aceExta, "");
                    break;
                case ".mdb":
                case ".accdb":
                    reader = new AccessOLEDBDataREader(opts.File, AccessReaderEngine.OLEDBv12, "", "");
                    break;
                case ".dbf":
                    // Returns at once, so a .dbf file skips the connection string override below.
                    return new OLEDDataReader(opts.File, AccessReaderEngine.OLEDBv12, "", "");
                case ".csv":
                    reader = new CsvOLEDBDataReader(opts.File, AccessReaderEngine.OLEDBv12, "", "");
                    break;
                default:
                    // Any other extension throws, including a file without one, for which
                    // GetExtension returns an empty string.
                    throw new Exception("The " + fileExtension + " file type is no supported!");
            }

            if (!string.IsNullOrEmpty(opts.ConnectionString))
            {
                reader.OledbConnection.ConnectionString = opts.ConnectionString;
            }

            return reader;
        }

        /// <summary>
        /// Logs every parse error on its own line, then ends the process with -1.
        /// </summary>
        private static void HandleParseError(IEnumerable<Error> errs)
        {
            Log("Invalid Arguments:");
            foreach (var err in errs)
            {
                Log(err.ToString());
            }
            Exit(-1);
        }

        /// <summary>
        /// Ends the whole process rather than returning to the caller.
        /// </summary>
        private static void Exit(int code)
        {
            if (_isDebugging)
                Console.ReadKey();
            
            Environment.Exit(code);
        }

        private static void Log(string log)
        {
            Console.WriteLine(log);
            LogToFile(log);
        }

        private static void LogToFile(string log)
        {
            if (string.IsNullOrEmpty(_logFile)) return;
            // Appends one line per call and creates the file if it is missing.
            File.AppendAllText(_logFile, log + Environment.NewLine);
        }
    }
}
