/*
 * Tests the program's network side through its windows. Devices are started as processes on
 * loopback, and the tests check the broadcast announcement, the refresh list in Form2 and the way
 * rows open Form5. They also cover direct connect, and Form1's frame log, status and reconnect.
 * Later tests run with the local port that the reconnect test leaves in Form1.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SamePort.Tests
{
    [Collection("program")]
    public class NetworkJobTests
    {
        readonly App app;

        public NetworkJobTests(App app)
        {
            this.app = app;
        }

        [Fact]
        public void StartBringsUpForm2AndABoundReceivingSocketThatOnlyRemembersAnnouncements()
        {
            Assert.Same(app.Form1, Form1.frm1);
            // Form1.frm1 is the static reference to the running Form1, and its receive socket is
            // bound to the port typed in tbxlocalPort.
            Assert.Equal(app.Text(app.Form1, "tbxlocalPort"), app.Form1.socketTest._local.Port.ToString());
            Assert.True(app.Get(() => app.Form2.Visible));

            // Clears grid rows and the refresh count left by earlier tests, so the announcement is
            // handled as on a fresh start.
            app.AsAtStart();
            using (app.StartDevices("device 127.0.0.8 boiler-h 1111 RTU-2800 V3.02"))
            {
                // On start each device process sends its 0xff information frame to Form1's port,
                // and with no refresh click the values land in Form2's and SocketTest's static
                // fields.
                app.WaitFor(() => Form2._model == "RTU-2800", "the announcement");
                Assert.Equal("127.0.0.8", Form2._ipStr);
                Assert.Equal("V3.02", Form2._version);
                Assert.Equal("RTU-2800", SocketTest.deviceName);
                Assert.Equal("V3.02", SocketTest.deviceSerial);
            }
        }

        [Fact]
        public void RefreshListsEveryDeviceThatAnswers()
        {
            using (app.StartDevices("device 127.0.0.4 pump-c 1234 RTU-2000 V1.00", "device 127.0.0.5 valve-d 4321 RTU-2100 V1.10"))
            {
                app.Click(app.Form2, "button1");
                // Once row 1 holds RTU-2100 both replies have arrived; the rows are then found by
                // IP, not position.
                app.WaitFor(() => "RTU-2100".Equals(app.Grid.Rows[1].Cells[2].Value), "two rows");
                foreach (string[] row in new[] { new[] { "127.0.0.4", "pump-c", "RTU-2000", "V1.00" }, new[] { "127.0.0.5", "valve-d", "RTU-2100", "V1.10" } })
                {
                    int i = app.RowOf(row[0]);
                    Assert.Equal(row, app.Get(() => new[] { 0, 1, 2, 3 }.Select(c => (string)app.Grid.Rows[i].Cells[c].Value).ToArray()));
                }
            }
        }

        [Fact]
        public void EnterAndDoubleClickOpenTheClickedRowInForm5AndClosingItShowsTheList()
        {
            using (app.StartDevices("device 127.0.0.4 pump-c 1234 RTU-2000 V1.00", "device 127.0.0.5 valve-d 4321 RTU-2100 V1.10"))
            {
                foreach (string[] row in new[] { new[] { "127.0.0.5", "valve-d", "RTU-2100", "V1.10" }, new[] { "127.0.0.4", "pump-c", "RTU-2000", "V1.00" } })
                {
                    // The first device is opened through the Enter button in column 4, the second
                    // by double-clicking its name cell in column 1.
                    if (row[0] == "127.0.0.5")
                        app.OpenDevice(row[0]);
                    else
                        app.GridEvent("OnCellMouseDoubleClick", new DataGridViewCellMouseEventArgs(1, app.RowOf(row[0]), 0, 0, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0)));
                    app.WaitFor(() => app.Form5.Visible && !app.Form2.Visible, "Form5");
                    Assert.Equal(row, app.Get(() => new[] { "lblIP", "lblName", "lblModel", "lblVersion" }.Select(n => App.Box(app.Form5, n).Text).ToArray()));
                    app.Do(() => app.Form5.Close());
                    Assert.True(app.Get(() => app.Form2.Visible && !app.Form5.Visible));
                }

                // Emptying the IP cell of row 29 makes its double click carry no id.
                app.Do(() => app.Grid.Rows[29].Cells[0].Value = null);
                app.GridEvent("OnCellMouseDoubleClick", new DataGridViewCellMouseEventArgs(0, 29, 0, 0, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0)));
                Assert.Equal("未有id", app.TakeMessage());
            }
        }

        [Fact]
        public void DirectConnectOpensTheAnnouncedDeviceAndCommandsReachIt()
        {
            app.AsAtStart();
            using (app.StartDevices("device 127.0.0.9 direct-e 5555 RTU-2900 V4.00"))
            {
                app.WaitFor(() => Form2._model == "RTU-2900", "the announcement");
                // The announced device is kept out of the list: its blank row has no id for Enter,
                // and a double click opens an empty Form5.
                app.GridEvent("OnCellContentClick", new DataGridViewCellEventArgs(4, 0));
                Assert.Equal("未有id", app.TakeMessage());
                app.GridEvent("OnCellMouseDoubleClick", new DataGridViewCellMouseEventArgs(0, 0, 0, 0, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0)));
                app.WaitFor(() => app.Form5.Visible, "Form5");
                // btnDirect fills the empty Form5 from the stored announcement fields.
                app.Click(app.Form5, "btnDirect");
                Assert.Equal(new[] { "127.0.0.9", "RTU-2900", "V4.00" }, app.Get(() => new[] { "lblIP", "lblModel", "lblVersion" }.Select(n => App.Box(app.Form5, n).Text).ToArray()));
                Assert.True(app.Get(() => app.Form5.Visible));

                // A query sent after direct connect is answered with the device's name, direct-e.
                app.Click(app.Form5, "btnQuery");
                app.WaitFor(() => App.Box(app.Form5, "lblName").Text == "direct-e", "the device's answer");
                app.Do(() => app.Form5.Close());
            }
        }

        [Fact]
        public void CommunicationWindowShowsFramesAndStatusAndReconnectsToTheTypedPort()
        {
            // button2 toggles Form1: the first click hides it and the second shows it again.
            app.Click(app.Form2, "button2");
            Assert.False(app.Get(() => app.Form1.Visible));
            app.Click(app.Form2, "button2");
            Assert.True(app.Get(() => app.Form1.Visible));

            int oldPort = app.Form1.socketTest._local.Port;
            app.Do(() => app.Form1.tbxlocalPort.Text = "16002");
            app.Click(app.Form1, "btnReconnect");
            Assert.Equal(16002, app.Form1.socketTest._local.Port);
            // /proc/net/udp lists local ports as four uppercase hex digits after a colon, so 16001
            // appears as :3E81.
            Assert.DoesNotContain(File.ReadAllLines("/proc/net/udp"), l => l.Contains(":" + oldPort.ToString("X4") + " "));  // the old socket is closed
            // StartDevices reads tbxlocalPort, so the device now replies to 16002, and later tests
            // in the shared fixture keep that port.
            using (app.StartDevices("device 127.0.0.6 meter-f 2222 RTU-2600 V2.00"))
            {
                app.Do(() => { App.Box(app.Form1, "txtSendMssg").Text = ""; App.Box(app.Form1, "lblStatus").Text = ""; });
                app.Click(app.Form2, "button1");
                app.WaitFor(() => "127.0.0.6".Equals(app.Grid.Rows[0].Cells[0].Value), "the reply on the new port");
                // The refresh request in decimal is header 0x23 as 35, command 0xff as 255, zero
                // address and length, and checksum 255 from XORing bytes 1 to 7.
                Assert.Equal("发送：35 255 0 0 0 0 0 0 255\r\n", app.Text(app.Form1, "txtSendMssg"));
                Assert.Equal("有正确的返回数据", app.Text(app.Form1, "lblStatus"));
                Assert.Equal("有正确的返回数据", app.Text(app.Form2, "label1"));
            }
        }
    }
}
