/*
 * Runs TestOLEDB.exe under mono as a child process and talks to it over a NetMQ request socket
 * bound here on a random loopback port, whose endpoint is passed with -e. Ask sends one IPCMessage
 * and waits up to Wait for the reply, failing the test if either step times out. One test expects
 * a Hello reply, then an Error for a table-names request, then exit code 0; the other leaves out
 * the required arguments and expects 255.
 */
using System;
using System.Diagnostics;
using System.IO;
using Basemap.IO.Contract;
using NetMQ;
using NetMQ.Sockets;
using Xunit;

namespace Tests.Programs
{
    /// <summary>
    /// Runs the real TestOLEDB program as a process against a request socket bound here on the
    /// loopback address, as the main program does.
    /// </summary>
    public class TestOLEDBTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

        private static Process Start(string arguments)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestOLEDB.exe");
            // The program runs through mono, with the exe path quoted so spaces in the base
            // directory survive.
            var info = new ProcessStartInfo("mono", $"\"{exe}\" {arguments}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };
            return Process.Start(info);
        }

        private static IPCMessage Ask(RequestSocket socket, Commands command)
        {
            // A request socket must alternate send and receive, so each Ask sends once and then
            // waits for exactly one reply.
            Assert.True(socket.TrySendMultipartMessage(Wait, new IPCMessage { Command = command }.ConvertToNetMQMessage()));
            NetMQMessage reply = null;
            Assert.True(socket.TryReceiveMultipartMessage(Wait, ref reply));
            return IPCMessage.Parse(reply);
        }

        [Fact]
        public void Answers_hello_then_reports_a_query_it_cannot_run_as_an_error()
        {
            var file = Path.Combine(Path.GetTempPath(), $"testoledb-{Guid.NewGuid():N}.csv");
            File.WriteAllText(file, "Id,Name\n1,a\n");
            using (var socket = new RequestSocket())
            {
                var port = socket.BindRandomPort("tcp://127.0.0.1");
                using (var process = Start($"-e tcp://127.0.0.1:{port} -q \"SELECT * FROM data\" -f \"{file}\""))
                {
                    Assert.Equal(Commands.Hello, Ask(socket, Commands.Hello).Command);

                    var reply = Ask(socket, Commands.TableNames);

                    Assert.Equal(Commands.Error, reply.Command);
                    Assert.StartsWith("Message: ", reply.Text);
                    Assert.True(process.WaitForExit(20000));
                    Assert.Equal(0, process.ExitCode);
                }
            }
        }

        [Fact]
        public void Exits_with_minus_one_when_a_required_argument_is_missing()
        {
            using (var process = Start("-q \"SELECT 1\""))
            {
                // Standard output is redirected, so it is drained to keep the child from blocking
                // on a full pipe before it exits.
                process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(20000));
                // An exit code of -1 reaches the parent as 255, the low byte of the process
                // status.
                Assert.Equal(255, process.ExitCode);
            }
        }
    }
}
