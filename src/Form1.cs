/*
 * Holds the communication window and the UDP layer. Form1 starts a SocketTest bound to the local
 * IP and port typed into its text boxes, creates Form2 and Form5, and answers Form2's refresh by
 * sending a new broadcast query command. SocketTest runs a receive loop that raises the endpoint
 * event and then passes the trimmed datagram to the single registered data handler, which is
 * examineArrayOrDispose of the most recent command. That method checks header, length and XOR,
 * then dispatches to the command's disposeCorrectData and events. Handlers that touch controls
 * switch to the UI thread, because the receive thread calls them.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Net;

namespace SamePort
{
    /// <summary>
    /// 通讯窗口：本机IP/端口、广播地址、设备端口，收发的数据和回传状态；启动时建立SocketTest和各界面。
    /// </summary>
    public partial class Form1 : Form
    {
        public static Form1 frm1;  //唯一的通讯窗口，SocketTest和各命令类通过它取得本机IP、端口
        public static string strLanSelect = "中";  //"中"或"英"

        public SocketTest socketTest;
        Form2 f2;
        Form5 f5;

        public Form1()
        {
            InitializeComponent();
            // Assigned before Form1_Load, so SocketTest's field initializers and constructor,
            // which read this form's text boxes, find it.
            frm1 = this;
            txtBroadcastIP.Text = Properties.Settings.Default.BroadcastAddress;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // The socket must exist before Form2_refreshEvent uses it, and f5.f2 must be set
            // before a command that reads Form5.f2 is created.
            socketTest = new SocketTest();
            socketTest.showSendDataEvent += ShowSendData;
            socketTest.StartReceive();

            f2 = new Form2();
            f5 = new Form5();
            f5.f2 = f2;
            f2.refreshEvent += Form2_refreshEvent;
            f2.selectGridIPEvent += Form2_selectGridIPEvent;
            f2.Show();
            Form2_refreshEvent(null, null);
        }

        //刷新：向广播地址查询设备
        private void Form2_refreshEvent(object sender, EventArgs e)
        {
            // IPAddress.Parse and int.Parse throw on invalid text. Each refresh creates a new
            // command object, which then becomes the socket's data handler in place of the
            // previous one.
            IPEndPoint broadcastIpEndPoint = new IPEndPoint(IPAddress.Parse(txtBroadcastIP.Text), int.Parse(tbxDevicePort.Text));
            new CMDsQueryFacilityBroadcast(f2, this, socketTest, broadcastIpEndPoint).sendMethodAndRecSimple();
        }

        //选中设备：IP、名称、型号、版本
        private void Form2_selectGridIPEvent(object ip, object name, object model, object version)
        {
            // Forwards the selected row to Form5 together with the device port parsed from its
            // text box.
            f5.ShowDevice(Convert.ToString(ip), Convert.ToString(name), Convert.ToString(model), Convert.ToString(version), int.Parse(tbxDevicePort.Text));
        }

        /// <summary>
        /// 在接收线程调用时转到界面线程执行method，返回true；已在界面线程时返回false。
        /// </summary>
        public static bool InvokeOnUi(Control control, Delegate method, params object[] args)
        {
            if (!control.InvokeRequired)
                return false;
            // Exceptions from Invoke or from the invoked method are swallowed and true is still
            // returned, so the caller does not run its body on the receive thread.
            try
            {
                control.Invoke(method, args);
            }
            catch (Exception)
            {
            }
            return true;
        }

        public void OnStatusRet(string str)
        {
            // Re-enters itself on the UI thread first. Form2.OnStatusRet does no marshalling of
            // its own, so it must be reached from here after the switch.
            if (InvokeOnUi(this, new Action<string>(OnStatusRet), str))
                return;
            lblStatus.Text = str;
            f2.OnStatusRet(str);
        }

        private void ShowSendData(byte[] data)
        {
            if (InvokeOnUi(this, new Action<byte[]>(ShowSendData), data))
                return;
            // Bytes are shown as decimal numbers separated by spaces, e.g. bytes 35 and 255 appear
            // as "35 255".
            txtSendMssg.AppendText("发送：" + string.Join(" ", data) + "\r\n");
        }

        //按输入的本机IP、端口重新连接
        private void btnReconnect_Click(object sender, EventArgs e)
        {
            // Close aborts the receive thread and closes the socket. Reconnect then binds a new
            // socket to the current text-box values, and only afterwards is a new receive thread
            // started, so that thread reads from the new socket.
            socketTest.Close();
            socketTest.Reconnect();
            socketTest.StartReceive();
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Frees the port and stops the receive thread when the window closes.
            socketTest.Close();
        }
    }

    /// <summary>
    /// Wraps one UDP socket bound to the local IP and port typed into Form1, runs a background
    /// receive loop, and hands each datagram to whichever command object registered last.
    /// </summary>
    public class SocketTest
    {
        /// <summary>
        /// Rebuilt from the text boxes on every Reconnect.
        /// </summary>
        public IPEndPoint _local;
        private Socket _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        /// <summary>
        /// Evaluated when a SocketTest is constructed, so Form1.frm1 and its text box must already
        /// exist.
        /// </summary>
        private IPAddress localIp = IPAddress.Parse(Form1.frm1.txtLocalIP.Text);
        private Thread _receiveThread = null;

        delegate void ShowMessageDelegate(RichTextBox txtbox, string message);
        delegate void ShowMessageRefreshDelegate(ListBox txtbox, string[] message,int num);
        /// <summary>
        /// Filled from the first-discovery reply in Receive and read by Form2.ActiveDirectConnect.
        /// </summary>
        public static string deviceName = "";
        public static string deviceSerial = "";

        public SocketTest()
        {
            // ReuseAddress is set before Bind so the same local port can be bound again, which
            // Reconnect relies on when it rebinds.
            _socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _socket.EnableBroadcast = true;  //设备查找发送到广播地址
            _local = new IPEndPoint(IPAddress.Parse(Form1.frm1.txtLocalIP.Text), int.Parse(Form1.frm1.tbxlocalPort.Text));  //主机ip
            _socket.Bind(_local);
        }
        /// <summary>
        /// Replaces the socket with a fresh one on the same local endpoint, for reconnecting; the
        /// old socket is closed first.
        /// </summary>
        public void Reconnect()  //在SocketTest(){}外
        {
            _socket.Close();  //释放旧套接字及其端口
            //重新定义套接字用于重连接
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            _socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _socket.EnableBroadcast = true;  //设备查找发送到广播地址
            _local = new IPEndPoint(IPAddress.Parse(Form1.frm1.txtLocalIP.Text), int.Parse(Form1.frm1.tbxlocalPort.Text));  //主机ip
            _socket.Bind(_local);
        }

        //接收回传端口
        public delegate void receiveEndpointHandler(string str1,string str2);   //声明receiveEndpoint事件，参数是string类型       receiveEndpointEvent
        /// <summary>
        /// Static, with a single subscriber: Register_receiveEndpointEvent assigns rather than
        /// adds, so the latest handler replaces earlier ones across every SocketTest instance.
        /// </summary>
        public static event receiveEndpointHandler receiveEndpointEvent;

        //显示发送二进制数据
        public event showSendDataHandler showSendDataEvent;

        //接收消息数据
        //声明receiveDisposeData事件，参数是二进制类型
        public delegate void receiveDisposeDataHandler(byte[] arr);
        private static event receiveDisposeDataHandler receiveDisposeDataEvent;
        //各命令类，可增加多个，在各命令类的diepose函数处理接收的字节数据
        //为了适应命令类的多配置，只能external登录事件处理函数
        public void Register(receiveDisposeDataHandler method)
        {
            // Assignment drops any previous handler, so older command objects stop seeing replies
            // once a new one registers. The field is static, so this holds across instances too.
            receiveDisposeDataEvent = method;
        }
        public void UnRegister(receiveDisposeDataHandler method)
        {
            // Clears the handler only when method is the one currently assigned.
            receiveDisposeDataEvent -= method;
        }
        //外部才能注册的函数
        public void Register_receiveEndpointEvent(receiveEndpointHandler method)
        {
            receiveEndpointEvent = method;
        }

        /// <summary>
        /// Remote IPs seen by Receive, up to 10; only the first validNum entries are filled.
        /// </summary>
        string[] existIPnames = new string[10];
        int validNum;
        //比较str是否在IPAddress中
        public bool CompareAddStr(string[] existIPnamesp, string str)
        {
            // Checks only the first validNum entries of the passed array.
            for (int a = 0; a < validNum; a++)
            {
                if (existIPnamesp[a].CompareTo(str) == 0)
                {
                    return true;
                }
            }
            return false;
        }
        //不存在就添加到IPAddress
        public bool AddtoStrArr(string[] existIPnamesp, string str)
        {
            // Stores into the existIPnames field. Once 10 entries are held it returns false and
            // stores nothing.
            if (validNum < 10)
            {
                existIPnames[validNum] = str;
                validNum++;
                return true;
            }
            else
                return false;
        }

        public void StartReceive()
        {
            // Starts a new thread on each call. A reconnect therefore closes the old thread and
            // socket first, as btnReconnect_Click does.
            _receiveThread = new Thread(Receive);
            _receiveThread.Start();
        }

        //发送到指定的地址
        public void SendData(byte[] data, IPAddress remoteIP, int remotePort)
        {
            // This overload does not raise showSendDataEvent.
            _socket.SendTo(data, new IPEndPoint(remoteIP, remotePort));
        }

        public void SendData(byte[] data, IPEndPoint IPEndPointp)
        {
            // showSendDataEvent runs on the sender's thread; Form1.ShowSendData marshals itself to
            // the UI thread.
            _socket.SendTo(data, IPEndPointp);
            if (showSendDataEvent != null)
            {
                showSendDataEvent.Invoke(data);
            }
        }

        /// <summary>
        /// Stops the receive thread and closes the socket, so its port is free again.
        /// </summary>
        public void Close()
        {
            // Abort ends the blocking loop; the socket is closed afterwards so its port can be
            // bound again.
            if (_receiveThread != null)
                _receiveThread.Abort();
            _socket.Close();
        }


        private void Receive()
        {
            while (true)
            {
                //接受数据
                byte[] data = new byte[1024];
                EndPoint remoteEndPoint = new IPEndPoint(IPAddress.Any, 0);
                int len;
                try
                {
                    len = _socket.ReceiveFrom(data, ref remoteEndPoint);
                }
                catch (SocketException)  //如发往无监听端口后的连接重置：丢弃，继续接收
                {
                    continue;
                }
                IPEndPoint remotep = remoteEndPoint as IPEndPoint;
                // Decodes the whole 1024-byte buffer, so bytes past len are still part of this
                // string, left over from no earlier packet since the buffer is new each time.
                string recvStr = Encoding.ASCII.GetString(data);
                //将接收的数据复制到另一个字节数组
                byte[] msg = new byte[len];
                Array.Copy(data, msg, len);
                // Decimal text of the received bytes, used only for the log line below.
                string whatReceive = string.Join(" ", msg);
                //完成设备连接
                if (len > 30 && Form2.refreshCount == 0) //Form2.refreshCount == 0进入设备查找时
                {
                    // Device name is the 8 characters starting at the first 'R', the serial the 5
                    // after that; the check below keeps both substrings within the received bytes.
                    int indexnum = recvStr.IndexOf('R');
                    if (indexnum >= 0 && indexnum + 13 <= len)
                    {
                        SocketTest.deviceName = recvStr.Substring(indexnum, 8);
                        SocketTest.deviceSerial = recvStr.Substring(indexnum + 8, 5);
                    }
                }
                else if (len > 30 && Form2.refreshCount > 2) // 非设备查找和设备联机状态时
                {
                    // Shown only when Form2.refreshCount is above 2; counts 1 and 2 show nothing here.
                    ShowMessage(Form1.frm1.txtRecvMssg, string.Format("收到消息：客户机IP--{0}，，端口--{1}", remotep.Address.ToString(), remotep.Port.ToString()));
                    // Logs through ShowMessage, which switches to the UI thread.
                    ShowMessage(Form1.frm1.txtRecvMssg, string.Format("消息内容：{0}", whatReceive));
                }
                //回传的端口保存到下拉组合框
                if (!CompareAddStr(existIPnames, remotep.Address.ToString())) //存在false，不存在true
                {
                    AddtoStrArr(existIPnames, remotep.Address.ToString());
                    if (!CompareAddStr(existIPnames, "192.168.0.107"))
                        AddtoStrArr(existIPnames, "192.168.0.107");
                }
                // Raised before the data event for the same datagram, so an endpoint handler can
                // prepare state that the data handler then reads, as CMDsQueryFacilityBroadcast
                // does.
                if (receiveEndpointEvent != null)
                {
                    receiveEndpointEvent.Invoke(remotep.Address.ToString(),remotep.Port.ToString());
                }

                //驱动外部函数
                if (receiveDisposeDataEvent != null)
                {
                    // Gets only the received bytes, trimmed to len.
                    receiveDisposeDataEvent.Invoke(msg);
                }
            }
        }

        //窗体委托函数
        private void ShowMessage(RichTextBox txtbox, string message)
        {
            // Re-invokes itself through a delegate when called off the UI thread.
            if (txtbox.InvokeRequired)  //如果这是真的，那么主要的工作就是调用控制。换句话说，这种方法会在子线程运行，而不是在主窗体线程。   
            {
                ShowMessageDelegate ShowMessage = new ShowMessageDelegate(this.ShowMessage);  //调用代表所需的参数    
                txtbox.Invoke(ShowMessage, txtbox, message);
            }
            else  //这个时候，我们是在主窗体中，可以进行工作。    
            {
                txtbox.Text += message + "\r\n";
            }
        }
        /// <summary>
        /// Replaces the list contents with the first num entries of message, switching threads the
        /// same way as ShowMessage; num must not exceed message.Length.
        /// </summary>
        private void ShowMessageRefresh(ListBox listBox, string[] message,int num) 
        {
            if (listBox.InvokeRequired)  //如果这是真的，那么主要的工作就是调用控制。换句话说，这种方法会在子线程运行，而不是在主窗体线程。   
            {
                ShowMessageRefreshDelegate ShowMessageRefresh = new ShowMessageRefreshDelegate(this.ShowMessageRefresh);  //调用代表所需的参数    
                listBox.Invoke(ShowMessageRefresh, listBox, message,num);
            }
            else  //这个时候，我们是在主窗体中，可以进行工作。    
            {
                listBox.Items.Clear();
                for (int a = 0; a < num; a++)
                {
                    listBox.Items.Add(message[a]);
                }
            }
        }
    }
    /// <summary>
    /// Base of every command object. Subclasses fill sendArray; the send methods copy out sendLen
    /// bytes and register examineArrayOrDispose with the socket, which validates each reply frame
    /// and calls disposeCorrectData. sendValidFlag gates replies, so normally only the first
    /// datagram after a send is handled.
    /// </summary>
    abstract class abCommand
    {
        /// <summary>
        /// 300 bytes leaves room for the largest frame disposeSendArrayXor writes: 8 leading bytes,
        /// 256 payload bytes and the checksum, 265 in all.
        /// </summary>
        protected byte[] sendArray = new byte[300];
        protected int sendLen;
        protected bool sendValidFlag; //表示发送一个数据包后是否取消接收；0默认发送单包取消；1发送后可接收多包
        /// <summary>
        /// When true, examineArrayOrDispose handles every datagram, not only the first after a
        /// send.
        /// </summary>
        public bool sendValidFlag_noRequire;

        //接收方法
        public bool recValidFlag;
        public string recStatus;  //接收的状态string

        /// <summary>
        /// Set after a reply passes every check; recData then keeps its payload as space-separated
        /// decimal numbers.
        /// </summary>
        public bool recDataValidFlag; //包含有接收有效的数据
        public string recData; //存储有效的数据包

        public SocketTest testp;
        public IPEndPoint broadcastIpEndPointp;

        public string className;  //传递类名，用于在form2中显示命令的名称

        public event StatusRetHandler StatusRetEvent; //接收到状态，将面板打印到textbox
        public event StatusRetHandler transmitEvent; //发送数据时触发类名

        /// <summary>
        /// Raised with the validated payload after disposeCorrectData has run.
        /// </summary>
        public event SerialPortEventHandler comReceiveDataEvent = null;

        public abCommand()
        {
        }
        public abstract void disposeSendArray();

        //接口数据有效包显示后仍需要发送的函数；
        public abstract void disposeCorrectData(byte[] arr);

        //发送计算机名查询
        public void sendMethod3(SocketTest testp, IPEndPoint broadcastIpEndPointp, Form1 fmp)
        {
            //允许发送一次
            disposeSendArray();
            // Sends the frame as UTF-8 text of space-separated decimals, e.g. bytes 27 and 255
            // become "27 255". No header or checksum from disposeSendArrayXor is added, and
            // sendValidFlag is not set here.
            byte[] frame = new byte[sendLen];
            Array.Copy(sendArray, frame, sendLen);
            string tempstr = string.Join(" ", frame);
            testp.Register(examineArrayOrDispose);  //根据状态允许接收非空数据包
            // Removed first, so repeated sends still show each status once.
            StatusRetEvent -= fmp.OnStatusRet;
            StatusRetEvent += fmp.OnStatusRet;  //调用状态回传函数
            testp.SendData(Encoding.UTF8.GetBytes(tempstr), broadcastIpEndPointp);
        }

        //发送数据，并且接收数据
        public void sendMethodAndRec(SocketTest testp, IPEndPoint broadcastIpEndPointp, Form1 fmp)
        {
            //允许发送一次
            disposeSendArray();
            // Sends the same text form as sendMethod3 and rewires StatusRetEvent to fmp in the
            // same way.
            byte[] frame = new byte[sendLen];
            Array.Copy(sendArray, frame, sendLen);
            string tempstr = string.Join(" ", frame);

            testp.Register(examineArrayOrDispose);  //根据状态允许接收非空数据包
            StatusRetEvent -= fmp.OnStatusRet;
            StatusRetEvent += fmp.OnStatusRet;  //调用状态回传函数
            testp.SendData(Encoding.UTF8.GetBytes(tempstr), broadcastIpEndPointp);
        }
        /// <summary>
        /// Same text form, but leaves StatusRetEvent as the constructor wired it.
        /// </summary>
        public void sendMethodAndRec5(SocketTest testp, IPEndPoint broadcastIpEndPointp, Form2 fmp)
        {
            //允许发送一次
            disposeSendArray();
            byte[] frame = new byte[sendLen];
            Array.Copy(sendArray, frame, sendLen);
            string tempstr = string.Join(" ", frame);

            testp.Register(examineArrayOrDispose);  //根据状态允许接收非空数据包
            testp.SendData(Encoding.UTF8.GetBytes(tempstr), broadcastIpEndPointp);
        }

        /// <summary>
        /// Writes header 0x23 at byte 0 and the XOR of bytes 1 through 7+length at byte 8+length,
        /// then sets sendLen to length+9. For example, length 4 XORs bytes 1–11 into byte 12 and
        /// sends 13 bytes. The length is read from bytes 6–7, so disposeSendArray must fill them
        /// first.
        /// </summary>
        protected void disposeSendArrayXor()
        {
            sendArray[0] = 0x23;
            int len_cmd = sendArray[cmdid.len] * 256 + sendArray[cmdid.len + 1];
            // Above 256 nothing is written, and sendLen keeps the value disposeSendArray left.
            if (len_cmd > 256)  //协议限制的长度为256
            {
            }
            else
            {
                byte xor = 0;
                for (int i = cmdid.cmd; i < cmdid.data + len_cmd; i++)
                {
                    xor ^= sendArray[i];
                }
                sendArray[cmdid.data + len_cmd] = xor;
                sendLen = len_cmd + 9;
            }
        }

        //发送数据，并且接收数据 conplex
        public void sendMethodAndRecSimple()
        {
            // transmitEvent fires first so that the command name is shown before the frame goes
            // out.
            if (transmitEvent != null)
            {
                transmitEvent(className);  //根据取得的中文名修改form2的显示
            }

            disposeSendArray();
            disposeSendArrayXor();
            byte[] frame = new byte[sendLen];
            Array.Copy(sendArray, frame, sendLen);

            // The handler is registered and the gate opened before SendData, so a reply arriving
            // at once on the receive thread is still examined.
            testp.Register(examineArrayOrDispose);  //根据状态允许接收非空数据包
            sendValidFlag = true;

            // No frame is sent while Form2.refreshCount is 0, though the handler is still registered and
            // the flag set.
            if (Form2.refreshCount == 0)
            {
            }
            else
            {
                testp.SendData(frame, broadcastIpEndPointp);
            }
        }

        //封包的有效性问题
        public void examineArrayOrDispose(byte[] arr)  //变长数组的遍历
        {
            //这个时候需要确定是与需要判断的数据包相同，区分有效条件；
            if (sendValidFlag || sendValidFlag_noRequire) //该变量为了发送者和非发送者分类
            {
                // Cleared before validation, so any later datagram after one send is ignored
                // unless sendValidFlag_noRequire is set; recValidFlag records that a check has
                // started.
                sendValidFlag = false;  //只接收第一次的一帧数据，对于实时书记，一次性接受一帧数据就好2
                string tempStatus = "初始的";
                recValidFlag = true;  //作用是开始进入接收数据有效性判断的环节．
                //数据包基本有效性判断(长度不小于9，头，除去头尾的异或)
                if (arr.Length >= 9)
                {
                    if (arr[0] == 0x23)
                    {
                        // Checks run in the order header, length, checksum, and the first failure
                        // picks the status text. For example, a 13-byte frame must carry 4 in
                        // bytes 6–7.
                        int len_cmd = arr[cmdid.len] * 256 + arr[cmdid.len + 1];
                        if (len_cmd + 9 == arr.Length)
                        {
                            byte xor = 0;
                            // The XOR covers the command byte up to, but not including, the last
                            // byte, which is the checksum at index 8+length.
                            for (int i = cmdid.cmd; i < arr.Length - 1; i++)
                            {
                                xor ^= arr[i];
                            }
                            if (xor == arr[cmdid.data + len_cmd])
                            {
                                tempStatus = "有正确的返回数据";
                                byte[] payload = new byte[len_cmd];
                                // arr.Length − 9 equals len_cmd here, so exactly the payload is
                                // copied; a zero length gives an empty payload.
                                Array.Copy(arr, cmdid.data, payload, 0, arr.Length - 9);
                                // Runs before recDataValidFlag, recData and comReceiveDataEvent
                                // are set, so a continuous command may send its next request
                                // before the display event fires.
                                disposeCorrectData(payload);
                                recDataValidFlag = true;
                                recData = string.Join(" ", payload);

                                //这个地方发送串口接收的内容出去，就是说把调用改成新的事件的方法
                                SerialPortEventArgs composeportp = new SerialPortEventArgs();
                                composeportp.receivedBytes = payload;
                                if (comReceiveDataEvent != null)
                                {
                                    comReceiveDataEvent(this, composeportp);
                                }
                            }
                            else
                            {
                                tempStatus = "校验不对";
                            }

                        }
                        else
                        {
                            tempStatus = "长度不对";
                        }
                    }
                    else
                    {
                        tempStatus = "头不对";
                    }
                }
                else
                {
                    tempStatus = "数据长度不对";
                }
                // Raised for every examined datagram, whether it passed or failed.
                if (StatusRetEvent != null)
                {
                    StatusRetEvent(tempStatus);
                }
                
            }

        }
    }
    class centreData
    {
        //事件处理函数
        private bool recValidFlag;
        private string recStatus;  //接收的状态string
        public string teststr;

        /// <summary>
        /// Shows teststr in Form2's label2.
        /// </summary>
        public void showForm(Form2 frmp)
        {
            frmp.showAString(teststr);
        }
    }

    public class SerialPortEventArgs : EventArgs
    {
        public bool isOpend = false;
        /// <summary>
        /// Stays null until the code raising the event sets it.
        /// </summary>
        public byte[] receivedBytes = null;
    }

    public delegate void showSendDataHandler(byte[] data);  //显示发送的数据帧
    public delegate void StatusRetHandler(string str);  //回传状态、命令名称
    public delegate void SerialPortEventHandler(object sender, SerialPortEventArgs e);
    public delegate void ShowStepHandler(int step, int total);  //当前序列和总序列
}
