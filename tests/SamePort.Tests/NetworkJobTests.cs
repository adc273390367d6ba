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
            Assert.Same(app.Form1, Form1.frm2);
            Assert.Equal(App.LocalPort, app.Form1.socketTest._local.Port);
            Assert.True(app.Get(() => app.Form2.Visible));

            app.Do(() => Form2.value = 0);  // as Form2_Load leaves it
            using (app.StartDevices("device 127.0.0.8 boiler-h 1111 RTU-2800 V3.02"))
            {
                app.WaitFor(() => Form2._model == "RTU-2800", "the announcement");
                Assert.Equal("127.0.0.8", Form2._ipStr);
                Assert.Equal("V3.02", Form2._version);
                Assert.Equal("RTU-2800", SocketTest.deviceName);
                Assert.Equal("V3.02", SocketTest.deviceSerial);
            }
        }
    }
}
