/*
 * Builds outgoing frames in abCommand's shared sendArray and reacts to validated replies through
 * disposeCorrectData. Single-shot commands fill sendArray in disposeSendArray.
 * abCommand.sendMethodAndRecSimple then stamps the header and checksum, makes the object the
 * socket's receive handler and sends the frame. The continuous variants request a structure block
 * by block: each validated reply is copied into StepsRecArray at offset 256 × step, and the next
 * block is requested from inside disposeCorrectData until totalSendStep replies have arrived,
 * after which the assembled array is raised as an event. Constructors wire status and display
 * events to the forms passed in.
 */
using System;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Net;
using System.Runtime.InteropServices;
using System.IO.Ports;

namespace SamePort
{
    //里面的定义
    public struct cmdid
    {
        /// <summary>
        /// Byte offsets into a frame. Byte 0 is the header, 1 the command code, 2–5 a big-endian
        /// address and 6–7 a big-endian payload length. The payload starts at 8 and is followed by
        /// one checksum byte. These are mutable statics, so changing one moves that field for every
        /// command and for the parser in abCommand.
        /// </summary>
        public static int cmd = 1;
        public static int add = 2;
        public static int len = 6;
        public static int data = 8;
    }

    class queryFacility : abCommand
    {
        public override void disposeSendArray()
        {
            // When sent through sendMethodAndRecSimple, disposeSendArrayXor overwrites byte 0 with
            // 0x23 and, because the length in bytes 6–7 is zero, XORs bytes 1–7 into byte 8, so
            // the 0xff written there is replaced and sendLen stays 9.
            sendArray[1] = 0xff; sendArray[0] = 0x1b;
            sendArray[2] = 0x00; sendArray[3] = 0x00; sendArray[4] = 0x00; sendArray[5] = 0x00; sendArray[6] = 0x00; sendArray[7] = 0x00; sendArray[8] = 0xff; sendLen = 9;
        }

        //接口数据有效包显示后仍需要发送的函数；
        public override void disposeCorrectData(byte[] arr)
        {
            // Shows a fixed message for each accepted reply; the payload itself is not read.
            MessageBox.Show("命令类0");
        }
    }

    class queryFacility1 : abCommand
    {
        public override void disposeSendArray()
        {
            sendArray[1] = 0xff; sendArray[0] = 0x1b;
            // Same frame as queryFacility except the last byte, which disposeSendArrayXor replaces
            // with the checksum in the same way.
            sendArray[2] = 0x00; sendArray[3] = 0x00; sendArray[4] = 0x00; sendArray[5] = 0x00; sendArray[6] = 0x00; sendArray[7] = 0x00; sendArray[8] = 0xfe; sendLen = 9;
        }
        public override void disposeCorrectData(byte[] arr)
        {
            MessageBox.Show("命令类1");
        }
    }

    class queryFacility2 : abCommand
    {

        /// <summary>
        /// Stores the socket and destination that sendMethodAndRecSimple uses and attaches Form1's
        /// status display. Form2's data display is attached to comReceiveDataEvent, which
        /// examineArrayOrDispose raises with the payload after disposeCorrectData has run.
        /// </summary>
        public queryFacility2(Form2 fmp,Form1 fmp1, SocketTest testp, IPEndPoint broadcastIpEndPointp)
        {
            this.testp = testp;
            this.broadcastIpEndPointp = broadcastIpEndPointp;

            StatusRetEvent += fmp1.OnStatusRet;  //调用状态回传函数

            //需要显示才需要用到这个类
            comReceiveDataEvent += fmp.ComReceiveDataEvent;
        }
        public override void disposeSendArray()
        {
            sendArray[1] = 0xff; sendArray[0] = 0x1b;
            sendArray[2] = 0x00; sendArray[3] = 0x00; sendArray[4] = 0x00; sendArray[5] = 0x00; sendArray[6] = 0x00; sendArray[7] = 0x00; sendArray[8] = 0xfe; sendLen = 9;
        }
        public override void disposeCorrectData(byte[] arr)
        {
            MessageBox.Show("命令类1");
        }
    }

    class queryFacility3 : abCommand
    {
        /// <summary>
        /// Wired the same way as queryFacility2; its frame and reply handling are identical as
        /// well.
        /// </summary>
        public queryFacility3(Form2 fmp, Form1 fmp1, SocketTest testp, IPEndPoint broadcastIpEndPointp)
        {
            this.testp = testp;
            this.broadcastIpEndPointp = broadcastIpEndPointp;


            StatusRetEvent += fmp1.OnStatusRet;  //调用状态回传函数

            //需要显示才需要用到这个类
            comReceiveDataEvent += fmp.ComReceiveDataEvent;
        }



        public override void disposeSendArray()
        {
            sendArray[1] = 0xff; sendArray[0] = 0x1b;
            sendArray[2] = 0x00; sendArray[3] = 0x00; sendArray[4] = 0x00; sendArray[5] = 0x00; sendArray[6] = 0x00; sendArray[7] = 0x00; sendArray[8] = 0xfe; sendLen = 9;
        }
        public override void disposeCorrectData(byte[] arr)
        {
            MessageBox.Show("命令类1");
        }
    }

    class CMDsAuthentification : abCommand
    {
        Form5 fmpthis;
        /// <summary>
        /// Keeps the Form5 reference because the password is read when the frame is built, not at
        /// construction. className is chosen by the current language, and transmitEvent hands it to
        /// Form5.OnClassNameShow when sendMethodAndRecSimple starts.
        /// </summary>
        public CMDsAuthentification(Form5 fmp, Form1 fmp1, SocketTest testp, IPEndPoint broadcastIpEndPointp)
        {
            this.testp = testp;
            this.broadcastIpEndPointp = broadcastIpEndPointp;

            StatusRetEvent += fmp1.OnStatusRet;  //调用状态回传函数
            fmpthis = fmp;

            if (Form1.strLanSelect == "中")  //中进行的指令
            {
                className = Fms.s("ds_inquirycommand");   //查询指令
            }
            else
            {
                className = "Query Command";
            }

            transmitEvent += fmp.OnClassNameShow;  //软件界面子布局
        }


        public override void disposeSendArray()
        {
            // Command 0x01 with a zero address and a length of 4. disposeSendArrayXor therefore
            // XORs bytes 1–11, writes the result at byte 12 and sets sendLen to 13.
            sendArray[cmdid.cmd] = 0x01;
            sendArray[cmdid.add] = 0;
            sendArray[cmdid.add + 1] = 0;
            sendArray[cmdid.add + 2] = 0;
            sendArray[cmdid.add + 3] = 0;
            sendArray[cmdid.len] = 0;
            sendArray[cmdid.len + 1] = 0x04;
            // retPassword4Byte must return at least four bytes; only the first four are copied
            // into the payload.
            byte[] password = fmpthis.retPassword4Byte();
            sendArray[cmdid.data] = password[0];
            sendArray[cmdid.data + 1] = password[1];
            sendArray[cmdid.data + 2] = password[2];
            sendArray[cmdid.data + 3] = password[3];
        }

        //接口数据有效包显示后仍需要发送的函数；
        public override void disposeCorrectData(byte[] arr)
        {
            // Only the first payload byte decides the outcome: 0x01 shows the correct-password
            // message and any other value the error message. Each message is in the language held
            // in Form1.strLanSelect.
            if (arr[0] == 0x01)
            {
                if (Form1.strLanSelect == "中")
                {
                    MessageBox.Show(Fms.s("ds_PasswordCorrect"));
                }
                else
                {
                    MessageBox.Show("Password Correct !", "", MessageBoxButtons.OK);
                } //密码正确
            }
            else
            {
                if (Form1.strLanSelect == "中")
                {
                    MessageBox.Show(Fms.s("ds_PasswordError"));
                }
                else
                {
                    MessageBox.Show("Password Error !", "", MessageBoxButtons.OK);
                }
            }  //密码错误
        }
    }

    class CMDsQueryFacility : abCommand
    {
        Form5 fmpthis;
        /// <summary>
        /// Only status reporting is wired here; the reply goes straight to Form5's device-info
        /// handler.
        /// </summary>
        public CMDsQueryFacility(Form5 fmp, Form1 fmp1, SocketTest testp, IPEndPoint broadcastIpEndPointp)
        {
            this.testp = testp;
            this.broadcastIpEndPointp = broadcastIpEndPointp;
            StatusRetEvent += fmp1.OnStatusRet;  //调用状态回传函数
            fmpthis = fmp;
        }
        public override void disposeSendArray()
        {
            // Command 0xff with zero address and length, so once the header and checksum are added
            // the frame is nine bytes.
            sendArray[cmdid.cmd] = 0xff;
            sendArray[cmdid.add] = 0;
            sendArray[cmdid.add + 1] = 0;
            sendArray[cmdid.add + 2] = 0;
            sendArray[cmdid.add + 3] = 0;
            sendArray[cmdid.len] = 0;
            sendArray[cmdid.len + 1] = 0;
        }

        //接口数据有效包显示后仍需要发送的函数；
        public override void disposeCorrectData(byte[] arr)
        {
            // Wraps the payload in SerialPortEventArgs so Form5's handler can be called directly
            // with this command as sender.
            SerialPortEventArgs recComposeDataP = new SerialPortEventArgs();
            recComposeDataP.receivedBytes = arr;
            fmpthis.ComDataEvent_formDisposeDeviceInfo(this, recComposeDataP);
        }
    }

    /// <summary>
    /// Device discovery sent to the broadcast endpoint. It handles every reply datagram rather than
    /// just the first, and adds a grid entry in Form2 for each sender IP not already listed.
    /// </summary>
    class CMDsQueryFacilityBroadcast : abCommand
    {
        Form2 fmpthis;
        bool IPexistFlag;
        int selectRow;

        //比较str是否在IPAddress中
        public bool CompareAddStr(string[] existIPnamesp, string str)
        {
            // Returns true when any non-null entry equals str by string.CompareTo. Null entries,
            // such as the tail of the 30-slot array from retStringArr, are skipped.
            for (int a = 0; a < existIPnamesp.Length; a++)
            {
                if (existIPnamesp[a]!= null)
                {
                    if (existIPnamesp[a].CompareTo(str) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public CMDsQueryFacilityBroadcast(Form2 fmp, Form1 fmp1, SocketTest testp, IPEndPoint broadcastIpEndPointp)
        {
            this.testp = testp;
            this.broadcastIpEndPointp = broadcastIpEndPointp;
            StatusRetEvent += fmp1.OnStatusRet;  //调用状态回传函数
            fmpthis = fmp;
            // Makes examineArrayOrDispose process every incoming datagram, since sendValidFlag is
            // cleared after the first one and several devices may answer one broadcast.
            sendValidFlag_noRequire = true;
            // Replaces any earlier endpoint handler. Receive raises the endpoint event before the
            // data event for the same datagram, so IPexistFlag already describes that sender when
            // disposeCorrectData runs.
            testp.Register_receiveEndpointEvent(compareIPAddress);
        }
        public void compareIPAddress(string endpstr, string portstr)
        {
            // Assumes the sender is already listed, then clears the flag and adds the IP to the
            // grid if it is not among Form2's column-0 values.
            IPexistFlag = true;
            string[] strarr = fmpthis.retStringArr();
            if (!CompareAddStr(strarr, endpstr)) //存在false，不存在true
            {
                IPexistFlag = false;
                fmpthis.ShowIPstring(endpstr);
            }
        }
        public override void disposeSendArray()
        {
            sendArray[cmdid.cmd] = 0xff;
            sendArray[cmdid.add] = 0;
            sendArray[cmdid.add + 1] = 0;
            sendArray[cmdid.add + 2] = 0;
            sendArray[cmdid.add + 3] = 0;
            sendArray[cmdid.len] = 0;
            sendArray[cmdid.len + 1] = 0;
        }

        //接口数据有效包显示后仍需要发送的函数；
        public override void disposeCorrectData(byte[] arr)
        {
            // Only a reply whose sender was just added fills in device info, so replies from an IP
            // already in the grid are not shown again.
            if (!IPexistFlag)
            {
                SerialPortEventArgs recComposeDataP = new SerialPortEventArgs();
                recComposeDataP.receivedBytes = arr;
                fmpthis.ComDataEvent_formDisposeDeviceInfo(this, recComposeDataP);
            }
        }
    }

    /// <summary>
    /// Block reader for a SysInfo structure. Its per-step frames are sent as the fixed nine bytes
    /// from disposeSendArray_continue without disposeSendArrayXor, and stepp is not used, so every
    /// step sends the same frame.
    /// </summary>
    internal class readDeviceInfoCONCMD : abCommand  //内部控制流
    {
        protected int totalSendStep;
        protected int currentSendStep;

        /// <summary>
        /// Sized to the marshalled SysInfo, so the last block may be shorter than 256 bytes.
        /// </summary>
        public byte[] StepsRecArray = new byte[Marshal.SizeOf(typeof(SysInfo))];

        public event SerialPortEventHandler comReceiveDataContinuousEvent = null;

        public readDeviceInfoCONCMD(Form2 fmp, Form1 fmp1, SocketTest testp, IPEndPoint broadcastIpEndPointp)
        {
            this.testp = testp;
            this.broadcastIpEndPointp = broadcastIpEndPointp;


            currentSendStep = 0;
            // totalSendStep is the block count rounded up, so a partial last block is requested
            // too.
            totalSendStep = Marshal.SizeOf(typeof(SysInfo)) / 256;
            if (Marshal.SizeOf(typeof(SysInfo)) % 256 != 0)
                totalSendStep++;

            StatusRetEvent += fmp1.OnStatusRet;  //调用状态回传函数

            //需要显示才需要用到这个类
            comReceiveDataContinuousEvent += fmp.ComReceiveDataEvent;
        }



        public override void disposeSendArray()
        {
            sendArray[1] = 0xff; sendArray[0] = 0x1b;
            sendArray[2] = 0x00; sendArray[3] = 0x00; sendArray[4] = 0x00; sendArray[5] = 0x00; sendArray[6] = 0x00; sendArray[7] = 0x00; sendArray[8] = 0xfe; sendLen = 9;
        }

        public void disposeSendArray_continue(int stepp)
        {
            sendArray[1] = 0xff; sendArray[0] = 0x1b;
            sendArray[2] = 0x00; sendArray[3] = 0x00; sendArray[4] = 0x00; sendArray[5] = 0x00; sendArray[6] = 0x00; sendArray[7] = 0x00; sendArray[8] = 0xfe; sendLen = 9;
        }

        public void sendMethodInternalContl(int stepp)
        {
            disposeSendArray_continue(stepp);
            byte[] frame = new byte[sendLen];
            Array.Copy(sendArray, frame, sendLen);

            // Set before sending so the reply to this step passes the gate in
            // examineArrayOrDispose.
            sendValidFlag = true;
            testp.SendData(frame, broadcastIpEndPointp);
        }


        public override void disposeCorrectData(byte[] arr)
        {
            if (currentSendStep < totalSendStep)
            {
                // Copies at most 256 bytes of the reply into this step's slot, clipped to the
                // array end. For example, with a 600-byte SysInfo, step 2 starts at offset 512 and
                // copies at most 88 bytes. Replies after the last step are ignored because
                // currentSendStep is not reset.
                int copyLen = Math.Min(Math.Min(arr.Length, 256), StepsRecArray.Length - 256 * currentSendStep);
                if (copyLen > 0)
                {
                    Array.Copy(arr, 0, StepsRecArray, 256 * currentSendStep, copyLen);
                }
                currentSendStep++;
                // After the last block the whole array is raised; otherwise the next block is
                // requested here, so steps advance one reply at a time.
                if (currentSendStep == totalSendStep)
                {

                    SerialPortEventArgs comReceiveDataContinuousP = new SerialPortEventArgs();
                    comReceiveDataContinuousP.receivedBytes = StepsRecArray;
                    if (comReceiveDataContinuousEvent != null)
                    {
                        comReceiveDataContinuousEvent(this, comReceiveDataContinuousP);
                    }
                }
                else
                {
                    sendMethodInternalContl(currentSendStep);
                }
            }
        }
    }

    /// <summary>
    /// Base for block-by-block reads. Subclasses must set StepsRecArray and totalSendStep in their
    /// constructors and build each step's frame in disposeSendArray_continue. currentSendStep is
    /// zeroed only in the constructor, so one instance completes one read.
    /// </summary>
    abstract class abCommandContinue:abCommand
    {
        protected int totalSendStep;
        protected int currentSendStep;

        public byte[] StepsRecArray;

        /// <summary>
        /// 共享文件的函数
        /// </summary>
        public abstract void disposeSendArray_continue(int stepp);

        /// <summary>
        /// The checksum is added after disposeSendArray_continue fills the frame for this step.
        /// </summary>
        public void sendMethodInternalContl(int stepp)
        {
            disposeSendArray_continue(stepp);
            disposeSendArrayXor();
            byte[] frame = new byte[sendLen];
            Array.Copy(sendArray, frame, sendLen);

            // Marks the command as expecting a reply, so examineArrayOrDispose accepts the answer
            // to this step.
            sendValidFlag = true;
            testp.SendData(frame, broadcastIpEndPointp);
        }

        public event SerialPortEventHandler comReceiveDataContinuousEvent = null;

        public abCommandContinue(Form1 fmp1, SocketTest testp, IPEndPoint broadcastIpEndPointp)
        {
            this.testp = testp;
            this.broadcastIpEndPointp = broadcastIpEndPointp;

            currentSendStep = 0;

            StatusRetEvent += fmp1.OnStatusRet;  //调用状态回传函数
        }

        public override void disposeCorrectData(byte[] arr)
        {
            // Step 0 is requested by disposeSendArray through sendMethodAndRecSimple; its reply
            // lands at offset 0 and triggers the request for step 1. In general, reply n lands at
            // offset 256·n, clipped to StepsRecArray, and reply totalSendStep−1 raises the
            // assembled array.
            if (currentSendStep < totalSendStep)
            {
                int copyLen = Math.Min(Math.Min(arr.Length, 256), StepsRecArray.Length - 256 * currentSendStep);
                if (copyLen > 0)
                {
                    Array.Copy(arr, 0, StepsRecArray, 256 * currentSendStep, copyLen);
                }
                currentSendStep++;
                if (currentSendStep == totalSendStep)
                {
                    SerialPortEventArgs comReceiveDataContinuousP = new SerialPortEventArgs();
                    comReceiveDataContinuousP.receivedBytes = StepsRecArray;
                    if (comReceiveDataContinuousEvent != null)
                    {
                        comReceiveDataContinuousEvent(this, comReceiveDataContinuousP);
                    }
                }
                else
                {
                    sendMethodInternalContl(currentSendStep);
                }
            }
        }
    }

    /// <summary>
    /// Step-driven sender for multi-frame transfers in which each reply is judged by
    /// EstimateReceiveDataNormal. Subclasses handle every good reply in IntervalDispose_receive and
    /// finish in Dispose_AfterSend.
    /// </summary>
    abstract class abCommandContinueRAW : abCommand
    {
        protected int totalSendStep;
        protected int currentSendStep;

        /// <summary>
        /// 共享文件的函数
        /// </summary>
        public abstract void disposeSendArray_continue(int stepp);

        //发送完成后需要的状态
        public abstract void Dispose_AfterSend(byte[] arr);
        //中间需要的状态
        public abstract void IntervalDispose_receive(byte[] arr);

        public abstract bool EstimateReceiveDataNormal(byte[] arr);

        public event ShowStepHandler ShowStepEvent;


        public void sendMethodInternalContl(int stepp)
        {
            disposeSendArray_continue(stepp);
            disposeSendArrayXor();
            byte[] frame = new byte[sendLen];
            Array.Copy(sendArray, frame, sendLen);
            sendValidFlag = true;
            testp.SendData(frame, broadcastIpEndPointp);

            //显示当前序列，和总的序列，让外部界面显示
            if (ShowStepEvent != null)
            {
                // Reports a 1-based step number against the total. It runs after the caller has
                // already incremented currentSendStep, so sending step 1 shows 2 of totalSendStep.
                ShowStepEvent(currentSendStep + 1, totalSendStep);
            }
        }

        public abCommandContinueRAW(Form1 fmp1, SocketTest testp, IPEndPoint broadcastIpEndPointp)
        {
            this.testp = testp;
            this.broadcastIpEndPointp = broadcastIpEndPointp;

            currentSendStep = 0;

            StatusRetEvent += fmp1.OnStatusRet;  //调用状态回传函数
        }

        public override void disposeCorrectData(byte[] arr)
        {
            if (EstimateReceiveDataNormal(arr))
            {
                if (currentSendStep < totalSendStep)
                {
                    // IntervalDispose_receive runs for every good reply, including the last, so
                    // Dispose_AfterSend receives the final reply after it has already been
                    // handled.
                    IntervalDispose_receive(arr);
                    currentSendStep++;

                    if (currentSendStep == totalSendStep)
                    {
                        //发送过来的时候需要完成升级，或者其他连续发送之后的功能
                        Dispose_AfterSend(arr);
                    }
                    else
                    {
                        sendMethodInternalContl(currentSendStep);
                    }
                }
            }
            else
            {
                // An abnormal reply resets the step counter to 0 and shows a message. No further
                // step is requested, so the transfer stops here.
                currentSendStep = 0;
                if (Form1.strLanSelect =="中")
                {
                    MessageBox.Show(Fms.s("ds_DataAbnormal"));
                }
                else
                {
                    MessageBox.Show("Data Abnormal !", "", MessageBoxButtons.OK);
                }
            }
        }
    }

    /// <summary>
    /// Reads a SysInfo structure in ceil(size/256) blocks, e.g. 600 bytes gives 3 steps.
    /// </summary>
    class readDeviceInfoCONCMDNew : abCommandContinue  //内部控制流
    {
        /// <summary>
        /// Subscribes Form2's display handler before any step is sent. StepsRecArray and
        /// totalSendStep must be set here because abCommandContinue reads them from the first reply
        /// onward.
        /// </summary>
        public readDeviceInfoCONCMDNew(Form2 fmp, Form1 fmp1, SocketTest testp, IPEndPoint broadcastIpEndPointp)
            :base(fmp1, testp, broadcastIpEndPointp)
        {
            comReceiveDataContinuousEvent += fmp.ComReceiveDataEvent;
            StepsRecArray = new byte[Marshal.SizeOf(typeof(SysInfo))];
            totalSendStep = Marshal.SizeOf(typeof(SysInfo)) / 256;
            if (Marshal.SizeOf(typeof(SysInfo)) % 256 != 0)
                totalSendStep++;
        }



        public override void disposeSendArray()
        {
            sendArray[1] = 0xff; sendArray[0] = 0x1b;
            sendArray[2] = 0x00; sendArray[3] = 0x00; sendArray[4] = 0x00; sendArray[5] = 0x00; sendArray[6] = 0x00; sendArray[7] = 0x00; sendArray[8] = 0xfe; sendLen = 9;
        
        }

        public override void disposeSendArray_continue(int stepp)
        {
            sendArray[1] = 0xff; sendArray[0] = 0x1b;
            // Every step sends the same frame, since stepp is not used.
            sendArray[2] = 0x00; sendArray[3] = 0x00; sendArray[4] = 0x00; sendArray[5] = 0x00; sendArray[6] = 0x00; sendArray[7] = 0x00; sendArray[8] = 0xfe; sendLen = 9;
        }


    }

    class readDeviceInfoCONCMDNewForm : abCommandContinue  //内部控制流
    {
        public readDeviceInfoCONCMDNewForm(Form5 fmp, Form1 fmp1, SocketTest testp, IPEndPoint broadcastIpEndPointp)
            :base(fmp1, testp, broadcastIpEndPointp)
        {
            // Routes the assembled bytes to the Form2 held in Form5.f2, which must be assigned
            // before this constructor runs; Form1_Load does that.
            comReceiveDataContinuousEvent += fmp.f2.ComReceiveDataEvent;
            StepsRecArray = new byte[Marshal.SizeOf(typeof(SysInfo))];
            totalSendStep = Marshal.SizeOf(typeof(SysInfo)) / 256;
            if (Marshal.SizeOf(typeof(SysInfo)) % 256 != 0)
                totalSendStep++;
        }



        public override void disposeSendArray()
        {
            sendArray[1] = 0xff; sendArray[0] = 0x1b;
            sendArray[2] = 0x00; sendArray[3] = 0x00; sendArray[4] = 0x00; sendArray[5] = 0x00; sendArray[6] = 0x00; sendArray[7] = 0x00; sendArray[8] = 0xfe; sendLen = 9;
        }

        public override void disposeSendArray_continue(int stepp)
        {
            sendArray[1] = 0xff; sendArray[0] = 0x1b;
            sendArray[2] = 0x00; sendArray[3] = 0x00; sendArray[4] = 0x00; sendArray[5] = 0x00; sendArray[6] = 0x00; sendArray[7] = 0x00; sendArray[8] = 0xfe; sendLen = 9;
        }
    }

    class readSystemInfoCONCMDNewForm : abCommandContinue  //内部控制流
    {
        public readSystemInfoCONCMDNewForm(Form5 fmp, Form1 fmp1, SocketTest testp, IPEndPoint broadcastIpEndPointp)
            : base(fmp1, testp, broadcastIpEndPointp)
        {
            // The assembled bytes go to Form5's system-info handler instead of a Form2 display.
            comReceiveDataContinuousEvent += fmp.ComDataEvent_formDisposeDeviceInfo_readSystemInfo;
            StepsRecArray = new byte[Marshal.SizeOf(typeof(SysInfo))];
            totalSendStep = Marshal.SizeOf(typeof(SysInfo)) / 256;
            if (Marshal.SizeOf(typeof(SysInfo)) % 256 != 0)
                totalSendStep++;
        }

        public override void disposeSendArray()
        {
            // Command 0x83 with a big-endian address. The length field stays 0, so the checksum
            // goes at byte 8 and each request is nine bytes.
            sendArray[cmdid.cmd] = 0x83;
            uint addr = 0x0801F400;
            sendArray[cmdid.add] = (byte)(addr >> 24);
            sendArray[cmdid.add + 1] = (byte)(addr >> 16);
            sendArray[cmdid.add + 2] = (byte)(addr >> 8);
            sendArray[cmdid.add + 3] = (byte)addr;
            sendArray[cmdid.len] = 0;
            sendArray[cmdid.len + 1] = 0;
        }

        public override void disposeSendArray_continue(int stepp)
        {
            sendArray[cmdid.cmd] = 0x83;
            // The address advances 256 bytes per step; for example, step 2 requests 0x0801F400 +
            // 512 = 0x0801F600.
            uint addr = (uint)(0x0801F400 + stepp * 256);
            sendArray[cmdid.add] = (byte)(addr >> 24);
            sendArray[cmdid.add + 1] = (byte)(addr >> 16);
            sendArray[cmdid.add + 2] = (byte)(addr >> 8);
            sendArray[cmdid.add + 3] = (byte)addr;
            sendArray[cmdid.len] = 0;
            sendArray[cmdid.len + 1] = 0;
        }
    }
}
