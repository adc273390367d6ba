/*
 * Drives Form5's device commands against device processes that App.StartDevices runs on loopback.
 * Each test opens a device through Form2's list, clicks a command button, then waits for labels or
 * text boxes to change or for a message box. The last test answers on its own UdpClient so it can
 * send malformed frames. The shared App fixture keeps one running program, so Form5 and Form1's
 * boxes carry state from test to test.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

namespace SamePort.Tests
{
    [Collection("program")]
    public class DevicePanelTests
    {
        const string Pump = "device 127.0.0.2 pump-a 1234 RTU-2000 V1.00";
        readonly App app;

        public DevicePanelTests(App app)
        {
            this.app = app;
        }

        string LastSent()
        {
            return app.Text(app.Form1, "txtSendMssg").Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Last();
        }

        void Type(string box, string text)
        {
            app.Do(() => App.Box(app.Form5, box).Text = text);
        }

        [Fact]
        public void PasswordCheckSendsFourBytesAndShowsWhetherItIsRight()
        {
            using (app.StartDevices(Pump))
            {
                app.OpenDevice("127.0.0.2");
                Type("txtPassword", "1234");
                app.Click(app.Form5, "btnPassword");
                Assert.Equal("密码正确 !", app.TakeMessage());
                // Frame bytes are logged in decimal: 35 is header 0x23, then command 1, four zero
                // address bytes, length 0 4 and the password as ASCII, so "1234" gives 49 50 51 52
                // and "12" below is padded to 49 50 0 0; StartsWith leaves out the checksum.
                Assert.StartsWith("发送：35 1 0 0 0 0 0 4 49 50 51 52 ", LastSent());
                Assert.Equal("查询指令", app.Text(app.Form5, "lblClassName"));

                Type("txtPassword", "12");
                app.Click(app.Form5, "btnPassword");
                Assert.Equal("密码错误 !", app.TakeMessage());
                Assert.StartsWith("发送：35 1 0 0 0 0 0 4 49 50 0 0 ", LastSent());
            }
        }

        [Fact]
        public void QueryShowsTheDevicesInformation()
        {
            using (app.StartDevices(Pump))
            {
                app.OpenDevice("127.0.0.2");
                // The labels are cleared so the wait passes only on a fresh reply, not on values
                // OpenDevice already filled in.
                app.Do(() => { App.Box(app.Form5, "lblName").Text = ""; App.Box(app.Form5, "lblModel").Text = ""; });
                app.Click(app.Form5, "btnQuery");
                app.WaitFor(() => App.Box(app.Form5, "lblModel").Text == "RTU-2000", "the answer");
                Assert.Equal("pump-a", app.Text(app.Form5, "lblName"));
                Assert.Equal("V1.00", app.Text(app.Form5, "lblVersion"));
            }
        }

        [Fact]
        public void ACommandWithNoDeviceShowsNoIdSendsNothingAndTheProgramGoesOn()
        {
            using (app.StartDevices(Pump))
            {
                app.Click(app.Form2, "button1");
                app.WaitFor(() => app.Grid.Rows.Cast<DataGridViewRow>().Any(r => "127.0.0.2".Equals(r.Cells[0].Value)), "the device's row");
                // RowOf("") finds a row whose IP cell holds an empty string, so Form5 opens with
                // no device id.
                app.GridEvent("OnCellContentClick", new DataGridViewCellEventArgs(4, app.RowOf("")));
                app.WaitFor(() => app.Form5.Visible, "Form5");
                app.Do(() => App.Box(app.Form1, "txtSendMssg").Text = "");
                // Posted rather than invoked, because the click shows a modal message box that
                // would block Do until it closes.
                app.Post(() => ((Button)App.Box(app.Form5, "btnQuery")).PerformClick());
                Assert.Equal("未有id", app.TakeMessage());
                Assert.Equal("", app.Text(app.Form1, "txtSendMssg"));

                app.Do(() => app.Form5.Close());
                // A real device opened afterwards still answers, showing the failed command left
                // the program working.
                app.OpenDevice("127.0.0.2");
                app.Do(() => App.Box(app.Form5, "lblName").Text = "");
                app.Click(app.Form5, "btnQuery");
                app.WaitFor(() => App.Box(app.Form5, "lblName").Text == "pump-a", "the device's answer");
            }
        }

        void ReadSettings()
        {
            // Clearing the name box makes the wait end only once the read reply has filled it
            // again.
            Type("txtSysName", "");
            app.Click(app.Form5, "btnReadSys");
            app.WaitFor(() => App.Box(app.Form5, "txtSysName").Text != "", "the settings");
        }

        [Fact]
        public void ReadSettingsTakesThreeBlocksAndFillsTheBoxes()
        {
            using (app.StartDevices(Pump))
            {
                app.OpenDevice("127.0.0.2");
                ReadSettings();
                Assert.Equal("pump-a", app.Text(app.Form5, "txtSysName"));
                Assert.Equal("1234", app.Text(app.Form5, "txtSysPassword"));
                Assert.Equal("3/3", app.Text(app.Form5, "lblStep"));
                Assert.Equal("读取指令", app.Text(app.Form5, "lblClassName"));
            }
        }

        [Fact]
        public void WrittenSettingsAreStoredByTheDevice()
        {
            using (app.StartDevices(Pump))
            {
                app.OpenDevice("127.0.0.2");
                ReadSettings();
                Type("txtSysName", "pump-z");
                Type("txtSysPassword", "7777");
                app.Click(app.Form5, "btnWriteSys");
                Assert.Equal("写入完成 !", app.TakeMessage());
                Assert.Equal("3/3", app.Text(app.Form5, "lblStep"));

                // The password box is cleared too, so the second read must restore both values
                // from the device's memory.
                Type("txtSysPassword", "");
                ReadSettings();
                Assert.Equal("pump-z", app.Text(app.Form5, "txtSysName"));
                Assert.Equal("7777", app.Text(app.Form5, "txtSysPassword"));
                // The query reads the name and the password check reads the password from the same
                // stored settings bytes that the write changed.
                app.Click(app.Form5, "btnQuery");
                app.WaitFor(() => App.Box(app.Form5, "lblName").Text == "pump-z", "the new name");
                Type("txtPassword", "7777");
                app.Click(app.Form5, "btnPassword");
                Assert.Equal("密码正确 !", app.TakeMessage());
            }
        }

        [Fact]
        public void AlarmRecordsAreListedOneLineEach()
        {
            // Alarm fields are year since 2000, month, day, hour, minute, second, type, channel
            // and a 16-bit value, so 24 3 15 10 30 5 lists as 2024-03-15 10:30:05, and 65535 is
            // the largest value.
            using (app.StartDevices(Pump, "alarm 24 3 15 10 30 5 1 2 350", "alarm 25 12 31 23 59 58 3 4 65535"))
            {
                app.OpenDevice("127.0.0.2");
                app.Click(app.Form5, "btnReadAlarm");
                app.WaitFor(() => app.Open<FmAlarmRecord>() != null, "the alarm window");
                Form records = app.Open<FmAlarmRecord>();
                Assert.Equal(new[] { "2024-03-15 10:30:05    1    2    350", "2025-12-31 23:59:58    3    4    65535" },
                    app.Get(() => ((ListBox)App.Box(records, "listBox1")).Items.Cast<string>().ToArray()));
                Assert.Equal("4/4", app.Text(app.Form5, "lblStep"));
                app.Do(() => records.Close());
            }
        }

        [Fact]
        public void BadRepliesAreReportedOnForm1AndGoNoFurther()
        {
            using (UdpClient device = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.7"), 16099)))
            {
                device.Client.ReceiveTimeout = 10000;
                app.Do(() => app.Form5.ShowDevice("127.0.0.7", "", "", "", 16099));
                // Clicks a button, waits for the request frame, then sends the reply to the
                // request's sender.
                Action<string, byte[]> answer = (button, reply) =>
                {
                    app.Click(app.Form5, button);
                    IPEndPoint from = null;
                    device.Receive(ref from);
                    device.Send(reply, reply.Length, from);
                };

                // A 38-byte 0xff reply, 9 framing bytes plus 29 data bytes, with 'x' as the first
                // name byte so an accepted reply would fill lblName.
                byte[] info = App.Frame(0xff, new byte[29]);
                info[8] = (byte)'x';
                byte[] badXor = (byte[])info.Clone();
                // Index 37 is the last byte, the checksum; flipping its low bit breaks the XOR
                // check.
                badXor[37] ^= 1;
                byte[] badHeader = (byte[])info.Clone();
                badHeader[0] = 0x24;
                // Each fault pairs with Form1's status text: checksum, header byte, 37 bytes where
                // the length field promises 29 + 9 = 38, and 8 bytes, under the 9-byte minimum.
                foreach (var bad in new[] { Tuple.Create(badXor, "校验不对"), Tuple.Create(badHeader, "头不对"),
                    Tuple.Create(info.Take(37).ToArray(), "长度不对"), Tuple.Create(info.Take(8).ToArray(), "数据长度不对") })
                {
                    app.Do(() => App.Box(app.Form1, "lblStatus").Text = "");
                    answer("btnQuery", bad.Item1);
                    app.WaitFor(() => App.Box(app.Form1, "lblStatus").Text == bad.Item2, bad.Item2);
                    Assert.Equal("", app.Text(app.Form5, "lblName"));
                }

                // A read reply with 100 data bytes and a write reply whose data byte is 0 both end
                // in the same message box.
                answer("btnReadSys", App.Frame(0x83, new byte[100]));
                Assert.Equal("数据异常 !", app.TakeMessage());
                answer("btnWriteSys", App.Frame(0x82, 0));
                Assert.Equal("数据异常 !", app.TakeMessage());
            }
        }
    }
}
