using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SamePort.Tests
{
    [CollectionDefinition("program")]
    public class ProgramCollection : ICollectionFixture<App>
    {
    }

    /// <summary>
    /// The program as Program.Main joins it: Form1 run on its own UI thread, which makes the
    /// SocketTest, Form2 and Form5. Tests act on the UI thread through Do and start device
    /// stand-ins (stubs/DeviceStandIn) as processes on loopback.
    /// </summary>
    public class App : IDisposable
    {
        public const int LocalPort = 16001;
        public static readonly string Root = FindRoot();
        public Form1 Form1;
        int nextDevicePort = 16100;

        public App()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "sameport-tests-" + Guid.NewGuid()));
            ManualResetEvent loaded = new ManualResetEvent(false);
            Thread ui = new Thread(() =>
            {
                Form1 = new Form1();
                Form1.tbxlocalPort.Text = LocalPort.ToString();
                Box(Form1, "txtBroadcastIP").Text = "127.255.255.255";
                Form1.Load += (s, e) => loaded.Set();
                Application.Run(Form1);
            });
            ui.IsBackground = true;
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(loaded.WaitOne(20000), "Form1 did not load");
        }

        static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }

        public static Control Box(Form form, string name)
        {
            return form.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// The state the start leaves: an empty list, Form2_Load's refreshCount 0 and Form1's refresh
        /// handler run once, so announcing devices are remembered.
        /// </summary>
        public void AsAtStart()
        {
            Do(() =>
            {
                Form2.refreshCount = 0;
                foreach (DataGridViewRow row in Grid.Rows)
                    for (int c = 0; c < 4; c++)
                        row.Cells[c].Value = null;
                typeof(Form1).GetMethod("Form2_refreshEvent", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form1, new object[] { null, null });
            });
        }

        public T Get<T>(Func<T> f)
        {
            return (T)Form1.Invoke(f);
        }

        public void Do(Action a)
        {
            Form1.Invoke(a);
        }

        /// <summary>
        /// For actions that show a message box on the UI thread: does not wait for them.
        /// </summary>
        public void Post(Action a)
        {
            Form1.BeginInvoke(a);
        }

        public DataGridView Grid
        {
            get { return (DataGridView)Box(Form2, "dataGridView1"); }
        }

        public int RowOf(string ip)
        {
            return Get(() => Grid.Rows.Cast<DataGridViewRow>().First(r => ip.Equals(r.Cells[0].Value)).Index);
        }

        /// <summary>
        /// Raises a grid mouse event as a click does (OnCellContentClick, OnCellMouseDoubleClick).
        /// </summary>
        public void GridEvent(string method, EventArgs args)
        {
            Post(() => typeof(DataGridView).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Grid, new object[] { args }));
        }

        public string Text(Form form, string name)
        {
            return Get(() => Box(form, name).Text);
        }

        public void Click(Form form, string name)
        {
            Do(() => ((Button)Box(form, name)).PerformClick());
        }

        public Form Open<T>() where T : Form
        {
            return Get(() => Application.OpenForms.OfType<T>().LastOrDefault());
        }

        public Form2 Form2 { get { return (Form2)Open<Form2>(); } }
        public Form5 Form5
        {
            get { return (Form5)typeof(Form1).GetField("f5", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form1); }
        }

        public void WaitFor(Func<bool> condition, string what)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!Get(condition))
            {
                Assert.True(watch.ElapsedMilliseconds < 10000, "timed out waiting for " + what);
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Waits for the message box that a command shows from the receive thread, returns its
        /// text and presses its button.
        /// </summary>
        public string TakeMessage()
        {
            Type boxType = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic);
            Form box = null;
            Stopwatch watch = Stopwatch.StartNew();
            while (box == null || !box.IsHandleCreated)
            {
                Assert.True(watch.ElapsedMilliseconds < 10000, "no message box");
                Thread.Sleep(20);
                box = Application.OpenForms.Cast<Form>().ToArray().FirstOrDefault(f => f.GetType() == boxType);
            }
            string text = (string)boxType.GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
            box.Invoke(new Action(box.Close));
            return text;
        }

        /// <summary>
        /// Starts the device stand-in with these device and alarm lines on a port of its own,
        /// and points Form1's device port at it; disposing it stops the stand-in.
        /// </summary>
        public Devices StartDevices(params string[] lines)
        {
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, lines);
            int port = nextDevicePort++;
            Process p = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" {2} {3}",
                Path.Combine(Root, "stubs/DeviceStandIn/bin/Debug/DeviceStandIn.exe"), file, port, Get(() => Form1.tbxlocalPort.Text)))
            { UseShellExecute = false, RedirectStandardOutput = true });
            Assert.Contains("device(s) on port", p.StandardOutput.ReadLine());
            Thread.Sleep(300);  // lets the program take the announcements before the test acts, as a user would
            Do(() => { });
            Do(() => Box(Form1, "tbxDevicePort").Text = port.ToString());
            return new Devices { Process = p };
        }

        /// <summary>
        /// A reply frame as a device builds it.
        /// </summary>
        public static byte[] Frame(byte cmd, params byte[] data)
        {
            byte[] frame = new byte[data.Length + 9];
            frame[0] = 0x23;
            frame[1] = cmd;
            frame[7] = (byte)data.Length;
            frame[6] = (byte)(data.Length >> 8);
            data.CopyTo(frame, 8);
            for (int i = 1; i < frame.Length - 1; i++)
                frame[frame.Length - 1] ^= frame[i];
            return frame;
        }

        /// <summary>
        /// Refreshes the list and opens the device with this IP through its Enter button.
        /// </summary>
        public void OpenDevice(string ip)
        {
            Click(Form2, "button1");
            WaitFor(() => Grid.Rows.Cast<DataGridViewRow>().Any(r => ip.Equals(r.Cells[0].Value) && !string.IsNullOrEmpty((string)r.Cells[2].Value)), "the device's row");
            GridEvent("OnCellContentClick", new DataGridViewCellEventArgs(4, RowOf(ip)));
            WaitFor(() => Form5.Visible, "Form5");
        }

        public void Dispose()
        {
            Form1.socketTest.Close();
        }
    }

    public class Devices : IDisposable
    {
        public Process Process;

        public void Dispose()
        {
            Process.Kill();
            Process.WaitForExit();
        }
    }
}
