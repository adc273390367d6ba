/*
 * Shows one selected device and sends it commands, with each reply shown on this form. ShowDevice
 * must run first: it sets the endpoint that every command button checks through DeviceChosen
 * before building a command object on the main form's socket. Replies come in through the
 * ComDataEvent handlers and are moved to the UI thread first. A device-info reply fills the
 * labels. A system-settings reply is kept in sysInfoArray and shown, and returnSystemInfoArray
 * later merges the edited name and password into it for writing. An alarm reply opens an
 * FmAlarmRecord window. Closing by the user only hides this form and returns to f2.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace SamePort
{
    /// <summary>
    /// 设备面板：密码验证、设备信息、读写系统设置、读取报警记录、直连。
    /// </summary>
    public partial class Form5 : Form
    {
        /// <summary>
        /// The form shown again when the user closes this one, so it must be set before then.
        /// </summary>
        public Form2 f2;

        //直连：Form2收到后刷新并传入记住的设备
        public static event Action<bool> directConnectEvent;

        /// <summary>
        /// The target of every command, which stays null until ShowDevice gets a parseable IP.
        /// </summary>
        IPEndPoint deviceEndPoint;

        //最后读取的系统设置
        byte[] sysInfoArray = new byte[Marshal.SizeOf(typeof(SysInfo))];

        public Form5()
        {
            InitializeComponent();
        }

        //显示选中的设备，命令发往该设备
        public void ShowDevice(string ip, string name, string model, string version, int port)
        {
            IPAddress address;
            // An unparseable ip leaves the endpoint null, yet the labels are still filled and the
            // form is still shown.
            deviceEndPoint = IPAddress.TryParse(ip, out address) ? new IPEndPoint(address, port) : null;
            lblIP.Text = ip;
            lblName.Text = name;
            lblModel.Text = model;
            lblVersion.Text = version;
            Show();
        }

        /// <summary>
        /// 密码框的前4个字符(ASCII)，不足补0
        /// </summary>
        public byte[] retPassword4Byte()
        {
            // For example, "12" becomes '1','2',0,0, and "123456" keeps only "1234".
            return FixedBytes(Encoding.ASCII, txtPassword.Text, 4);
        }

        /// <summary>
        /// 最后读取的系统设置，放回界面上的名称和密码
        /// </summary>
        public byte[] returnSystemInfoArray()
        {
            // Starts from the last block that was read, so the Reserved bytes go back unchanged.
            // Only the name and password are replaced, each cut or zero-padded to its field
            // length.
            SysInfo info = MessageSwitch.BytesToStruct<SysInfo>(sysInfoArray);
            info.DeviceName = FixedBytes(Encoding.Default, txtSysName.Text, 16);
            info.Password = FixedBytes(Encoding.ASCII, txtSysPassword.Text, 4);
            return MessageSwitch.StructToBytes(info);
        }

        /// <summary>
        /// Encodes the text and copies at most length bytes into a zero-filled array. The result is
        /// always exactly length bytes long, which StructToBytes needs for the fixed array fields.
        /// </summary>
        static byte[] FixedBytes(Encoding encoding, string text, int length)
        {
            byte[] fixedBytes = new byte[length];
            byte[] textBytes = encoding.GetBytes(text);
            Array.Copy(textBytes, fixedBytes, Math.Min(textBytes.Length, length));
            return fixedBytes;
        }

        //去掉尾部的0
        static string ZeroEnded(Encoding encoding, byte[] bytes)
        {
            // Keeps the text before the first zero byte, so "AB\0\0" gives "AB". If there is no
            // zero byte, the whole decoded string is returned.
            return encoding.GetString(bytes).Split('\0')[0];
        }

        public void ComDataEvent_formDisposeDeviceInfo(Object sender, SerialPortEventArgs e)
        {
            // Passes this same method and its arguments to Form1.InvokeOnUi. A true result ends
            // this call, so the body below runs only when that call returns false.
            if (Form1.InvokeOnUi(this, new Action<object, SerialPortEventArgs>(ComDataEvent_formDisposeDeviceInfo), sender, e))
                return;
            // Only a reply of exactly 29 bytes (16 + 8 + 5) is decoded. Any other length leaves
            // the labels unchanged.
            if (e.receivedBytes.Length == Marshal.SizeOf(typeof(deviceInfo)))
            {
                deviceInfo myStruct = MessageSwitch.BytesToStruct<deviceInfo>(e.receivedBytes);
                lblName.Text = ZeroEnded(Encoding.Default, myStruct.DeviceName);
                lblModel.Text = Encoding.ASCII.GetString(myStruct.model);
                lblVersion.Text = Encoding.ASCII.GetString(myStruct.version);
            }
        }

        public void ComDataEvent_formDisposeDeviceInfo_readSystemInfo(Object sender, SerialPortEventArgs e)
        {
            if (Form1.InvokeOnUi(this, new Action<object, SerialPortEventArgs>(ComDataEvent_formDisposeDeviceInfo_readSystemInfo), sender, e))
                return;
            // Keeps a copy, so later writes start from this reply rather than from the event's
            // buffer. The reply must hold at least the 600 bytes of SysInfo for BytesToStruct.
            sysInfoArray = (byte[])e.receivedBytes.Clone();
            SysInfo info = MessageSwitch.BytesToStruct<SysInfo>(sysInfoArray);
            txtSysName.Text = ZeroEnded(Encoding.Default, info.DeviceName);
            txtSysPassword.Text = ZeroEnded(Encoding.ASCII, info.Password);
        }

        public void ComDataEvent_formDisposeDeviceInfo_readAlarmRecord(Object sender, SerialPortEventArgs e)
        {
            if (Form1.InvokeOnUi(this, new Action<object, SerialPortEventArgs>(ComDataEvent_formDisposeDeviceInfo_readAlarmRecord), sender, e))
                return;
            // Each reply opens its own window. The 1000 bytes decode into 100 records, and
            // ShowRecords drops the empty ones.
            FmAlarmRecord fmAlarmRecord = new FmAlarmRecord();
            fmAlarmRecord.ShowRecords(MessageSwitch.BytesToStruct<AlarmRECORDArray>(e.receivedBytes).records);
            fmAlarmRecord.Show();
        }

        public void OnClassNameShow(string str)
        {
            if (Form1.InvokeOnUi(this, new Action<string>(OnClassNameShow), str))
                return;
            lblClassName.Text = str;
        }

        public void OnStepShow(int step, int total)
        {
            if (Form1.InvokeOnUi(this, new Action<int, int>(OnStepShow), step, total))
                return;
            // For example, step 3 of 10 shows "3/10".
            lblStep.Text = step + "/" + total;
        }

        //未选设备时提示，不发送命令
        bool DeviceChosen()
        {
            // Shows the localized no-device message and sends nothing.
            if (deviceEndPoint == null)
                MessageBox.Show(Fms.s("ds_noid"));
            return deviceEndPoint != null;
        }

        private void btnPassword_Click(object sender, EventArgs e)
        {
            // Every command button follows this pattern: build a command from this form, the main
            // form, its socket and the endpoint, then call sendMethodAndRecSimple.
            if (DeviceChosen())
                new CMDsAuthentification(this, Form1.frm1, Form1.frm1.socketTest, deviceEndPoint).sendMethodAndRecSimple();
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            if (DeviceChosen())
                new CMDsQueryFacility(this, Form1.frm1, Form1.frm1.socketTest, deviceEndPoint).sendMethodAndRecSimple();
        }

        private void btnReadSys_Click(object sender, EventArgs e)
        {
            if (DeviceChosen())
                new readSystemInfoCONCMDNewFormRAW(this, Form1.frm1, Form1.frm1.socketTest, deviceEndPoint).sendMethodAndRecSimple();
        }

        private void btnWriteSys_Click(object sender, EventArgs e)
        {
            if (DeviceChosen())
                new writeSystemInfoCONCMDNewFormRAW(this, Form1.frm1, Form1.frm1.socketTest, deviceEndPoint).sendMethodAndRecSimple();
        }

        private void btnReadAlarm_Click(object sender, EventArgs e)
        {
            if (DeviceChosen())
                new readAlarmRecord_CONCMDNewFormRAW(this, Form1.frm1, Form1.frm1.socketTest, deviceEndPoint).sendMethodAndRecSimple();
        }

        private void btnDirect_Click(object sender, EventArgs e)
        {
            // With no subscriber nothing happens; otherwise every handler receives true.
            if (directConnectEvent != null)
            {
                directConnectEvent(true);
            }
        }

        private void Form5_Load(object sender, EventArgs e)
        {
            MultiLanguage.LoadLanguage(this, typeof(Form5));
        }

        private void Form5_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // A user close only hides this form and brings back f2, so the form keeps its
                // state and can be shown again. Other close reasons, such as application exit, go
                // ahead.
                e.Cancel = true;
                Hide();
                f2.Show();
            }
        }
    }
}
