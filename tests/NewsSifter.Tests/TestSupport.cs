/*
 * Shared helpers for the tests. They give each run a fresh temporary working folder holding
 * words.jan and poll a condition with a 20-second limit. They capture the process's native
 * standard error through libc dup and dup2. A small HttpListener server on loopback serves fixed
 * bodies by path and records every path it is asked for.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;

// The parts share one working folder, one words.jan and one message loop per window.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NewsSifter.Tests
{
    internal static class TestSupport
    {
        /// <summary>
        /// The test output folder, which holds the words.jan master copy and the feeds samples.
        /// </summary>
        private static readonly string Output = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Makes a fresh folder holding a copy of words.jan the working folder, as the program's is.
        /// </summary>
        public static string NewWorkingFolder()
        {
            // Posting an empty action makes sure the UI thread has started before a test makes any
            // control, since that thread must be the first to use X11.
            UiThread.Post(delegate { });
            // The "N" format gives 32 hex digits, so each call gets its own folder.
            string folder = Path.Combine(Path.GetTempPath(), "newssifter-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.Copy(Path.Combine(Output, "words.jan"), Path.Combine(folder, "words.jan"));
            // Relative paths the program opens now resolve in this folder; the current directory
            // is process-wide state.
            Environment.CurrentDirectory = folder;
            return folder;
        }

        public static string SampleFeed(string name)
        {
            return File.ReadAllText(Path.Combine(Output, "feeds", name));
        }

        // A database read while a pool thread writes it may fail; that counts as not yet.
        private static bool Holds(Func<bool> condition)
        {
            try
            {
                return condition();
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void WaitUntil(Func<bool> condition, [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            // Each failed check sleeps 50 ms, so a condition is tried about 400 times before the
            // assert fails.
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!Holds(condition))
            {
                // The caller attributes fill in the file and line of the call, so a timeout names
                // the wait that failed.
                Assert.True(DateTime.Now < end, "timed out waiting at " + Path.GetFileName(file) + ":" + line);
                Thread.Sleep(50);
            }
        }
    }

    /// <summary>
    /// Sends the process's standard error, where the native stand-ins write, to a file for a while.
    /// </summary>
    internal static class NativeStandardError
    {
        [DllImport("libc")] private static extern int dup(int fd);
        [DllImport("libc")] private static extern int dup2(int fd, int to);
        [DllImport("libc")] private static extern int close(int fd);

        /// <summary>
        /// Runs the action and returns what was written to standard error meanwhile.
        /// </summary>
        public static string During(Action action)
        {
            // GetTempFileName creates an empty file, so FileMode.Open below succeeds.
            string path = Path.GetTempFileName();
            // A duplicate of descriptor 2 keeps the real standard error, so it can be put back
            // afterwards.
            int saved = dup(2);
            using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
            {
                // Descriptor 2 now points at the temporary file, and native writes to standard
                // error land there.
                dup2((int)file.SafeFileHandle.DangerousGetHandle(), 2);
                try
                {
                    action();
                }
                finally
                {
                    // Restored in finally, so a failing assert inside the action still gives the
                    // process its standard error back; the duplicate is then closed.
                    dup2(saved, 2);
                    close(saved);
                }
            }
            // The file is read only after its stream is disposed, and the file is then removed.
            string written = File.ReadAllText(path);
            File.Delete(path);
            return written;
        }
    }

    /// <summary>
    /// Serves fixed bodies on 127.0.0.1, each with the Content-Encoding it is given.
    /// </summary>
    internal sealed class FeedServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, KeyValuePair<string, byte[]>> _bodies = new Dictionary<string, KeyValuePair<string, byte[]>>();
        public readonly string Root;
        public readonly List<string> Requested = new List<string>();

        public FeedServer()
        {
            // Port 0 lets the system choose a free port, and the probe is stopped so HttpListener
            // can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Root = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Root);
            _listener.Start();
            // A background thread, so its blocking GetContext does not keep the process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Add(string path, byte[] body, string encoding)
        {
            // Locked because Serve reads the map on its own thread; adding the same path again
            // replaces that path's body.
            lock (_bodies)
                _bodies[path] = new KeyValuePair<string, byte[]>(encoding, body);
            return Root + path;
        }

        public string Add(string path, string body)
        {
            return Add(path, System.Text.Encoding.UTF8.GetBytes(body), null);
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = _listener.GetContext();
                    KeyValuePair<string, byte[]> body;
                    string path = context.Request.Url.AbsolutePath.TrimStart('/');
                    lock (_bodies)
                    {
                        // Every path is recorded, including those that get 404, so tests can check
                        // what was asked for.
                        Requested.Add(path);
                        _bodies.TryGetValue(path, out body);
                    }
                    // For an unknown path, TryGetValue leaves the default pair, whose body is
                    // null.
                    if (body.Value == null)
                        context.Response.StatusCode = 404;
                    else
                    {
                        // The string overload passes null, so plain bodies get no Content-Encoding
                        // header.
                        if (body.Key != null)
                            context.Response.AddHeader("Content-Encoding", body.Key);
                        context.Response.ContentType = "text/xml";
                        context.Response.OutputStream.Write(body.Value, 0, body.Value.Length);
                    }
                    // Closing the response ends the body, so the client's read finishes.
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        public void Dispose()
        {
            // Closing the listener makes GetContext throw, and the catch in Serve ends the thread.
            _listener.Close();
        }
    }
}
