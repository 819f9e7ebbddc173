// Test harness: the replacement server in this process, the app on the stand-in device in a process of its own,
// driven by the device's typed commands as a person would drive it.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Fenlenex.Tests
{
    public sealed class AppOnDevice : IDisposable
    {
        const string Prompt = "\n> ";
        readonly Process _device;
        readonly Thread _reader;
        readonly StringBuilder _output = new StringBuilder();
        readonly bool _ownServer;
        int _read;

        public Server.Host Server { get; }
        public string DataDir { get; }
        public string Screen { get; private set; }

        /// <summary>Starts a fresh server (unless one is given) and the app from its launcher on a device with the given data folder.</summary>
        public AppOnDevice(Server.Host server = null, string dataDir = null)
        {
            _ownServer = server == null;
            Server = server ?? NewServer();
            DataDir = dataDir ?? Directory.CreateTempSubdirectory("fenlenex-device-").FullName;
            var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Device.dll") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                WorkingDirectory = DataDir
            };
            start.Environment["FENLENEX_SERVER_URL"] = Server.BaseUrl;
            start.Environment["FENLENEX_OUTSIDE_URL"] = Server.BaseUrl;
            start.Environment["FENLENEX_DEVICE_DATA"] = DataDir;
            _device = Process.Start(start);
            _device.ErrorDataReceived += (sender, e) => { };
            _device.BeginErrorReadLine();
            _reader = new Thread(ReadOutput) { IsBackground = true };
            _reader.Start();
            Screen = NextReply("the app's start");
        }

        /// <summary>The first launch as a person makes it: English, the first city, up to the main screen.</summary>
        public static AppOnDevice FirstLaunch(Server.Host server = null)
        {
            var app = new AppOnDevice(server);
            app.ChooseLanguageAndCity();
            return app;
        }

        /// <summary>Answers the first launch's language and city questions with the first of each, up to the main screen.</summary>
        public void ChooseLanguageAndCity()
        {
            WaitFor("Choose your language");
            Do("pick choice_list 0");
            Do("tap dialog_positive_button");
            WaitFor("Choose your city");
            Do("pick choice_list 0");
            Do("tap dialog_positive_button");
            WaitFor("activity MainScreenActivity");
        }

        /// <summary>Runs one device command and returns the screen it leaves; a refused command or a crash fails the test.</summary>
        public string Do(string command)
        {
            _device.StandardInput.WriteLine(command);
            _device.StandardInput.Flush();
            Screen = NextReply(command);
            if (Screen.StartsWith("? ") || Screen.Contains("\n? "))
            {
                throw new InvalidOperationException("'" + command + "' failed:\n" + Screen);
            }
            return Screen;
        }

        public string WaitFor(string text) => Do("waitfor " + text);

        /// <summary>Runs a device command that crashes the app: the app ends, as on a phone; returns what the device printed last.</summary>
        public string Crash(string command)
        {
            _device.StandardInput.WriteLine(command);
            _device.StandardInput.Flush();
            if (!_device.WaitForExit(30000))
            {
                throw new InvalidOperationException("'" + command + "' did not end the app:\n" + NextReply(command));
            }
            _reader.Join();
            lock (_output)
            {
                return Screen = _output.ToString().Substring(_read);
            }
        }

        /// <summary>Taps the item of a card list (the main screen's by default) that shows this title.</summary>
        public string TapCard(string title, string list = "carousel")
        {
            var lines = Do("screen").Split('\n');
            var listLine = Array.FindIndex(lines, line => line.Contains("#" + list + " ") || line.EndsWith("#" + list));
            if (listLine < 0)
            {
                throw new InvalidOperationException("no list '" + list + "' on screen:\n" + Screen);
            }
            var itemIndent = new string(' ', lines[listLine].Length - lines[listLine].TrimStart().Length + 2);
            var item = -1;
            for (var i = listLine + 1; i < lines.Length && lines[i].StartsWith(itemIndent); i++)
            {
                if (lines[i][itemIndent.Length] != ' ' && !lines[i].Contains("#sectionHeaderShowMoreButton"))
                {
                    item++;
                }
                if (lines[i].Contains("\"" + title + "\""))
                {
                    return Do("pick " + list + " " + item);
                }
            }
            throw new InvalidOperationException("no card '" + title + "' in " + list + ":\n" + Screen);
        }

        /// <summary>Ends the app as a person closing it would, and starts it again on the same data folder and server.</summary>
        public AppOnDevice Restart()
        {
            Quit();
            return new AppOnDevice(Server, DataDir);
        }

        string NextReply(string what)
        {
            var deadline = DateTime.UtcNow.AddSeconds(90);
            while (DateTime.UtcNow < deadline)
            {
                lock (_output)
                {
                    var all = _output.ToString();
                    var end = all.IndexOf(Prompt, _read, StringComparison.Ordinal);
                    if (end >= 0)
                    {
                        var reply = all.Substring(_read, end - _read);
                        _read = end + Prompt.Length;
                        return reply;
                    }
                    if (_device.HasExited)
                    {
                        throw new InvalidOperationException("the device ended during " + what + ":\n" + all.Substring(_read));
                    }
                }
                Thread.Sleep(20);
            }
            throw new TimeoutException("no answer to " + what);
        }

        void ReadOutput()
        {
            // One char a read: a longer read that fills the reader's byte buffer waits for more output, which the device only sends after the next command.
            var buffer = new char[1];
            int n;
            while ((n = _device.StandardOutput.Read(buffer, 0, buffer.Length)) > 0)
            {
                lock (_output)
                {
                    _output.Append(buffer, 0, n);
                }
            }
        }

        /// <summary>Closes the app as a person closing it would.</summary>
        public void Quit()
        {
            if (!_device.HasExited)
            {
                _device.StandardInput.WriteLine("quit");
                if (!_device.WaitForExit(10000))
                {
                    _device.Kill(true);
                }
            }
        }

        /// <summary>A fresh server on a free port, which a test may set up before the app first reaches it.</summary>
        public static Server.Host NewServer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var server = global::Server.Host.Start(port);
            server.Verbose = false;
            return server;
        }

        public void Dispose()
        {
            // The test is over: the device is switched off at once.
            if (!_device.HasExited)
            {
                _device.Kill(true);
            }
            if (_ownServer)
            {
                Server.Stop();
            }
        }
    }
}
