/*
 * Reads the SysInfo area from the device in 256-byte blocks with command 0x83 and rebuilds it in
 * StepsRecArray, which is sized to the marshaled SysInfo structure. Each step requests base
 * address 0x0801F400 plus 256 times the step number and copies the reply to the matching offset.
 * After the last block, the whole buffer is raised to Form5's readSystemInfo handler.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Windows.Forms;



namespace SamePort
{
    class readSystemInfoCONCMDNewFormRAW : abCommandContinueRAW
    {
        public byte[] StepsRecArray ;

        public event SerialPortEventHandler comReceiveDataContinuousEvent = null;

        public readSystemInfoCONCMDNewFormRAW(Form5 fmp, Form1 fmp1, SocketTest testp, System.Net.IPEndPoint broadcastIpEndPointp)
            : base(fmp1, testp, broadcastIpEndPointp)
        {

            this.comReceiveDataContinuousEvent += fmp.ComDataEvent_formDisposeDeviceInfo_readSystemInfo;
            StepsRecArray = new byte[Marshal.SizeOf(typeof(SysInfo))];

            // The step count rounds up, so a trailing partial block still gets its own request.
            this.totalSendStep = Marshal.SizeOf(typeof(SysInfo)) / 256;
            if (Marshal.SizeOf(typeof(SysInfo)) % 256 != 0)

                this.totalSendStep++;


            if (Form1.strLanSelect == "中")
            {
                this.className = Fms.s("ds_ReadCommand");
            }
            else
            {
                this.className = "Read Command";
            }


            this.transmitEvent += fmp.OnClassNameShow;
            this.ShowStepEvent += fmp.OnStepShow;

            fmp.OnStepShow(this.currentSendStep + 1, this.totalSendStep);
        }




        public override void disposeSendArray()
        {
            sendArray[cmdid.cmd] = 0x83;
            // There is no extra offset here: step 0 reads 0x0801F400 and step 1 reads 0x0801F500.
            uint addr = 0x0801F400;
            // The address bytes are written most significant first.
            sendArray[cmdid.add] = (byte)(addr >> 24);
            sendArray[cmdid.add + 1] = (byte)(addr >> 16);
            sendArray[cmdid.add + 2] = (byte)(addr >> 8);
            sendArray[cmdid.add + 3] = (byte)addr;
            // The two length bytes are zero in these read requests.
            sendArray[cmdid.len] = 0;
            sendArray[cmdid.len + 1] = 0;
        }



        public override void disposeSendArray_continue(int stepp)
        {
            sendArray[cmdid.cmd] = 0x83;
            uint addr = 0x0801F400;
            addr += (uint)(stepp * 256);
            sendArray[cmdid.add] = (byte)(addr >> 24);
            sendArray[cmdid.add + 1] = (byte)(addr >> 16);
            sendArray[cmdid.add + 2] = (byte)(addr >> 8);
            sendArray[cmdid.add + 3] = (byte)addr;
            sendArray[cmdid.len] = 0;
            sendArray[cmdid.len + 1] = 0;
        }

        public override void Dispose_AfterSend(byte[] arr)
        {
            SerialPortEventArgs e = new SerialPortEventArgs();
            // Handlers receive the reassembled array by reference once every block has been copied
            // in.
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


                // The final block holds only what is left of the SysInfo size (a full block when
                // the size is a multiple of 256); a full 256-byte copy would overrun StepsRecArray.
                // With 600 bytes, step 2 copies 88 bytes at offset 512.
                Array.Copy(arr, 0, StepsRecArray, 256 * this.currentSendStep, Marshal.SizeOf(typeof(SysInfo)) - 256 * this.currentSendStep);
            }
            else
            {
                Array.Copy(arr, 0, StepsRecArray, 256 * this.currentSendStep, 256);
            }


        }



        public override Boolean EstimateReceiveDataNormal(byte[] arr)
        {
            // Only a full 256-byte reply counts as normal; any other length is rejected.
            if (arr.Length == 256)
            {

                return true;
            }
            return false;
        }
    }
}
