/*
 * Reads the alarm record area from the device in 256-byte blocks with command 0x83 and reassembles
 * them into StepsRecArray, which is sized to the marshaled AlarmRECORDArray. currentSendStep picks
 * both the device address of each request and the offset in StepsRecArray where its reply is
 * copied. When all blocks are in, the whole buffer goes to Form5's handler through
 * comReceiveDataContinuousEvent.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SamePort
{
    class readAlarmRecord_CONCMDNewFormRAW : abCommandContinueRAW
    {
        public byte[] StepsRecArray ;

        public event SerialPortEventHandler comReceiveDataContinuousEvent = null;

        public readAlarmRecord_CONCMDNewFormRAW(Form5 fmp, Form1 fmp1, SocketTest testp, System.Net.IPEndPoint broadcastIpEndPointp)
            : base(fmp1, testp, broadcastIpEndPointp)
        {

            this.comReceiveDataContinuousEvent += fmp.ComDataEvent_formDisposeDeviceInfo_readAlarmRecord;
            StepsRecArray = new byte[Marshal.SizeOf(typeof(AlarmRECORDArray))];

            // Ceiling division: a 600-byte structure gives 600/256 = 2, and the remainder bumps it
            // to 3 steps.
            this.totalSendStep = Marshal.SizeOf(typeof(AlarmRECORDArray)) / 256;
            if (Marshal.SizeOf(typeof(AlarmRECORDArray)) % 256 != 0)

                this.totalSendStep++;

            if (Form1.strLanSelect == "中")
            {
                this.className = Fms.s("ds_ReadAlarmRecord");
            }
            else
            {
                this.className = "Read Alarm Record";
            }

            this.transmitEvent += fmp.OnClassNameShow;
            this.ShowStepEvent += fmp.OnStepShow;
            // Shows "step 1 of total" on Form5 before anything is sent.
            fmp.OnStepShow(this.currentSendStep + 1, this.totalSendStep);
        }




        public override void disposeSendArray()
        {
            sendArray[cmdid.cmd] = 0x83;
            // The read starts 1024 bytes past the base, so step 0 asks for 0x0801E800 and step 2
            // for 0x0801EA00.
            uint addr = 0x0801E400;
            addr += 1024;
            // The address goes out big-endian, with the high byte first.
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
            uint addr = 0x0801E400;
            addr += 1024;
            addr += (uint)(stepp*256);
            sendArray[cmdid.add] = (byte)(addr >> 24);
            sendArray[cmdid.add + 1] = (byte)(addr >> 16);
            sendArray[cmdid.add + 2] = (byte)(addr >> 8);
            sendArray[cmdid.add + 3] = (byte)addr;
            sendArray[cmdid.len] = 0;
            sendArray[cmdid.len + 1] = 0;
        }

        public override void Dispose_AfterSend(byte[] arr)
        {
            //更改显示窗口数据

            //读取完毕

            SerialPortEventArgs e = new SerialPortEventArgs();
            // The event receives a reference to the assembled buffer itself, not a copy.
            e.receivedBytes = StepsRecArray;



            if (this.comReceiveDataContinuousEvent != null)
            {
                this.comReceiveDataContinuousEvent(this, e);
            }
        }


        public override void IntervalDispose_receive(byte[] arr)
        {

            if (this.currentSendStep == this.totalSendStep - 1)
            {


                // The last block copies only what is left, so StepsRecArray ends exactly at the
                // AlarmRECORDArray size.
                Array.Copy(arr, 0, StepsRecArray,256*this.currentSendStep,  Marshal.SizeOf(typeof(AlarmRECORDArray)) - 256 * this.currentSendStep);
            }
            else
            {
                Array.Copy(arr, 0, StepsRecArray, 256 * this.currentSendStep, 256);
            }

        }

        public override Boolean EstimateReceiveDataNormal(byte[] arr)
        {
            // Only a reply of exactly 256 bytes is accepted, including on the last step, where
            // fewer bytes are kept.
            if (arr.Length == 256)
            {
                return true;
            }
            return false;
        }
    }
}
