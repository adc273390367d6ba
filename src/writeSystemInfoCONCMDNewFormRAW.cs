/*
 * Writes the SysInfo bytes supplied by Form5 back to the device in 256-byte blocks with command
 * 0x82, at 0x0801F400 plus 256 times the step number, the same range the SysInfo read uses. Each
 * request's data area is filled from StepsSendArray at the step's offset. A reply is accepted only
 * when its first byte is 1. After the final step, Dispose_AfterSend shows a completed or abnormal
 * message from that first byte.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SamePort
{
    class writeSystemInfoCONCMDNewFormRAW : abCommandContinueRAW
    {
        public byte[] StepsSendArray ;



        public event SerialPortEventHandler comReceiveDataContinuousEvent = null;



        public writeSystemInfoCONCMDNewFormRAW(Form5 fmp, Form1 fmp1, SocketTest testp, System.Net.IPEndPoint broadcastIpEndPointp)
            : base(fmp1, testp, broadcastIpEndPointp)
        {


            // The block copies need the array from Form5 to be at least the SysInfo size; a
            // shorter array makes Array.Copy throw.
            StepsSendArray = fmp.returnSystemInfoArray();


            // As with the reads, the block count rounds up: a 600-byte SysInfo takes 3 write
            // steps.
            this.totalSendStep = Marshal.SizeOf(typeof(SysInfo)) / 256;
            if (Marshal.SizeOf(typeof(SysInfo)) % 256 != 0)

                this.totalSendStep++;



            if (Form1.strLanSelect == "中")
            {
                this.className = Fms.s("ds_WriteCommand");
            }
            else
            {
                this.className = "Write Command";
            }

            this.transmitEvent += fmp.OnClassNameShow;
            this.ShowStepEvent += fmp.OnStepShow;
            fmp.OnStepShow(this.currentSendStep + 1, this.totalSendStep);
        }




        public override void disposeSendArray()
        {
            // The first request always carries the first 256 bytes and targets the base address.
            Array.Copy(StepsSendArray,0,sendArray,cmdid.data,256);     

            sendArray[cmdid.cmd] = 0x82;

            uint addr = 0x0801F400;

            sendArray[cmdid.add] = (byte)(addr >> 24);
            sendArray[cmdid.add + 1] = (byte)(addr >> 16);
            sendArray[cmdid.add + 2] = (byte)(addr >> 8);
            sendArray[cmdid.add + 3] = (byte)addr;
            // Write requests set the length bytes to 1 and 0, whereas the read commands send 0 and
            // 0.
            sendArray[cmdid.len] = 1;
            sendArray[cmdid.len + 1] = 0;
        }



        public override void disposeSendArray_continue(int stepp)
        {


            // The final block carries only what is left of the SysInfo size.
            if (this.currentSendStep == this.totalSendStep - 1)
            {
                // The check uses currentSendStep while the offset uses stepp, so the two must name
                // the same step. With 600 bytes, step 2 copies 88 bytes from offset 512.
                Array.Copy(this.StepsSendArray,256*stepp, sendArray, cmdid.data, Marshal.SizeOf(typeof(SysInfo)) - 256 * stepp);
            }
            else
            {
                Array.Copy(this.StepsSendArray, 256 * stepp, sendArray, cmdid.data, 256);
            }
           

            sendArray[cmdid.cmd] = 0x82;
            uint addr = 0x0801F400;
            // Block n goes to 0x0801F400 + n*256, mirroring the offset it was taken from in
            // StepsSendArray.
            addr += (uint)(stepp * 256);
            sendArray[cmdid.add] = (byte)(addr >> 24);
            sendArray[cmdid.add + 1] = (byte)(addr >> 16);
            sendArray[cmdid.add + 2] = (byte)(addr >> 8);
            sendArray[cmdid.add + 3] = (byte)addr;
            sendArray[cmdid.len] = 1;
            sendArray[cmdid.len + 1] = 0;
        }

        public override void Dispose_AfterSend(byte[] arr)
        {


            // The first reply byte decides the message: 1 means the write completed, and anything
            // else is reported as abnormal data.
            if (arr[0] == 1)
            {
                if (Form1.strLanSelect == "中")
                {
                    MessageBox.Show(Fms.s("ds_WriteCompleted"));
                }
                else
                {
                    MessageBox.Show("Write Completed !");
                }
            }
            else
            {
                if (Form1.strLanSelect == "中")
                {
                    MessageBox.Show(Fms.s("ds_DataAbnormal"));
                }
                else
                {
                    MessageBox.Show("Data Abnormal !", "", MessageBoxButtons.OK);
                }
            }

        }

        /// <summary>
        /// Write replies carry no payload, so nothing is stored per step.
        /// </summary>
        public override void IntervalDispose_receive(byte[] arr)
        {
        }

        public override Boolean EstimateReceiveDataNormal(byte[] arr)
        {
            // A reply is accepted only when its first byte is 1.
            if (arr[0] == 1)
            {
                return true;
            }
            return false;
        }
    }
}
