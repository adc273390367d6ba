/*
 * Device list window. Discovery replies fill a 30-row grid: the sender IP goes into column 0
 * through ShowIPstring, and the decoded deviceInfo name, model and version go into columns 1–3
 * through ComDataEvent_formDisposeDeviceInfo, each on the first row whose cell in that column is
 * empty. Clicking a row's Enter cell or double-clicking the row hides the form and raises
 * selectGridIPEvent, which Form1 forwards to Form5. The static refreshCount switches between a
 * first-discovery mode at 0, where cells stay blank and the IP, model and version are only kept in
 * statics, and a listing mode after the refresh button is pressed.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Net.Sockets;
using System.Runtime.InteropServices;



namespace SamePort
{
    public partial class Form2 : Form
    {
        /// <summary>
        /// Model and version found while refreshCount is 0; they are kept here because the grid
        /// cells stay blank in that mode.
        /// </summary>
        public static string _model = "";

        public static string _version = "";

        /// <summary>
        /// 刷新界面：返回第一项地址
        /// </summary>
        public static string _ipStr = "";

        /// <summary>
        /// 0 while in first-discovery mode. The refresh button and the first direct connect raise
        /// it; Form2_Load and opening a row in first-discovery mode reset it to 0.
        /// SocketTest.Receive and abCommand.sendMethodAndRecSimple also read it.
        /// </summary>
        public static int refreshCount = 0;

        public static string ipStr = "";

        public static string deviceName = "";

        public static string deviceSerial = "";


        /// <summary>
        /// Row cells are passed as objects, so each value may be null or a string.
        /// </summary>
        public delegate void SelectGridIPEventHandler(object ip, object name, object model, object version);

        public event SelectGridIPEventHandler selectGridIPEvent;



        //---------------------------

        public Form2()
        {
            InitializeComponent();

            //初始化dataGridView1
            this.dataGridView1.RowCount = 30;
            // Column 4 holds the Enter cell, so it is centred, not sortable and skipped by the
            // refresh clearing.
            this.dataGridView1.Columns[4].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.dataGridView1.Columns[4].SortMode = DataGridViewColumnSortMode.NotSortable;

            
            string tempLanSelect = Properties.Settings.Default.DefaultLanguage;

            // Only "zh-CN" selects the first entry; any other stored value selects the second.
            if (tempLanSelect == "zh-CN")
            {
                comboBox1.SelectedIndex = 0;
            }
            else
            {
                comboBox1.SelectedIndex = 1;
            }

            for (int i = 0; i < 30; i++)
            {
                // Every row gets the localized Enter text, including rows that are still empty.
                dataGridView1.Rows[i].Cells[4].Value = Fms.s("ds_Enter");
            }

            // Form5.directConnectEvent is static, so this handler stays attached for the life of the
            // process.
            Form5.directConnectEvent += ActiveDirectConnect;

        }

      
      

        public void ShowIPstring(String ps)
        {
            // Called from the receive thread through CMDsQueryFacilityBroadcast, so it re-invokes
            // itself on the UI thread; exceptions from Invoke are swallowed.
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new Action<string>(ShowIPstring), ps);
                }
                catch (Exception)
                {
                }
            }
            else
            { 
                // In first-discovery mode the IP is only remembered and the cell is set to "".
                // retSpaceRow still treats that cell as free, so later devices reuse the same row.
                if (refreshCount < 1)
                {
                    _ipStr = ps;
                    this.dataGridView1.Rows[retSpaceRow(0)].Cells[0].Value = "";
                }
                else if (retSpaceRow(0) < 30)  //30行都已占用时不再添加
                {
                    this.dataGridView1.Rows[retSpaceRow(0)].Cells[0].Value = ps;

                }

            }
        }

        /// <summary>
        /// 读取设备信息显示事件
        /// </summary>
        /// <param name="ps"></param>
        public void ComDataEvent_formDisposeDeviceInfo(Object sender, SerialPortEventArgs e)
        {
            // Marshals to the UI thread in the same way as ShowIPstring.
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new Action<object, SerialPortEventArgs>(ComDataEvent_formDisposeDeviceInfo), sender, e);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                //显示出来
                {

                    // The target row is the first with an empty name cell, found independently of
                    // the IP column.
                    int rowNeed = retSpaceRow(1);

                    if (rowNeed < 30)
                    {


                        // Only a payload whose length exactly matches the marshalled deviceInfo is
                        // decoded; any other length leaves the grid unchanged.
                        if (e.receivedBytes.Length == Marshal.SizeOf(typeof(deviceInfo)))
                        {
                            deviceInfo myStruct = MessageSwitch.BytesToStruct<deviceInfo>(e.receivedBytes);

                            //简化数组，去除尾部00
                            byte realNameLength = 0; 
                            // Counts bytes up to the first zero, e.g. 'A','B',0 gives 2; a name
                            // with no zero keeps its full length.
                            for(int i=0; i<myStruct.DeviceName.Length; i++)
                            {
                                if(myStruct.DeviceName[i]==0)
                                {
                                    break;
                                }
                                realNameLength++;
                            }

                            // A name starting with zero leaves column 1 empty, so the same row is
                            // chosen again for the next reply.
                            if (realNameLength != 0)
                            {

                                byte[] realName = new byte[realNameLength];
                                Array.Copy(myStruct.DeviceName, realName, realNameLength);

                                if (refreshCount >= 1)
                                {
                                    // The name is decoded with the system default code page; model
                                    // and version are decoded with ASCII.
                                    this.dataGridView1.Rows[rowNeed].Cells[1].Value = Encoding.Default.GetString(realName);
                                }
                                else
                                {
                                    this.dataGridView1.Rows[rowNeed].Cells[1].Value = "";
                                }
                            }

                            if (refreshCount >= 1)
                            {
                                this.dataGridView1.Rows[rowNeed].Cells[2].Value = Encoding.ASCII.GetString(myStruct.model);
                                this.dataGridView1.Rows[rowNeed].Cells[3].Value = Encoding.ASCII.GetString(myStruct.version);
                            }
                            else
                            {
                                this.dataGridView1.Rows[rowNeed].Cells[2].Value = "";
                                this.dataGridView1.Rows[rowNeed].Cells[3].Value = "";
                                _model = Encoding.ASCII.GetString(myStruct.model);
                                _version = Encoding.ASCII.GetString(myStruct.version);
                            }
                        }
                    }


                }
            }

        }


        /// <summary>
        /// 所有IP地址存入字符串数组中
        /// </summary>
        public String[] retStringArr()
        {
            // Stops at the first null IP cell, so the 30-slot result holds the leading IPs
            // followed by nulls. Cells holding "" are copied and do not stop the scan.
            String[] temp = new String[30];


            for (int i = 0; i < 30; i++)
            {
                if (this.dataGridView1.Rows[i].Cells[0].Value != null)
                {
                    temp[i] = this.dataGridView1.Rows[i].Cells[0].Value.ToString();
                }
                else
                {
                    break;
                }
            }

            return temp;
        }


        public int retSpaceRow(int col)
        {

            // Returns the first row whose cell in column col is null or "", or 30 when all are
            // filled; callers compare the result with 30 before indexing.
            for(int i=0;i<30;i++)
            {
                if(this.dataGridView1.Rows[i].Cells[col].Value==null)
                    return i;

                if (this.dataGridView1.Rows[i].Cells[col].Value.ToString() == "")
                {
                    return i;
                }
            }

            //30行data grid  
            return 30;
        }






        ////---------------------------------------------------

        public void ComReceiveDataEvent(Object sender, SerialPortEventArgs e)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new Action<object, SerialPortEventArgs>(ComReceiveDataEvent), sender, e);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // Shows the raw payload in decimal. ASCII decoding below keeps any trailing zero
                // bytes in the label text.
                label2.Text = string.Join(" ", e.receivedBytes);


                if (e.receivedBytes.Length == Marshal.SizeOf(typeof(deviceInfo)))
                {
                    deviceInfo myStruct = MessageSwitch.BytesToStruct<deviceInfo>(e.receivedBytes);
                    label3.Text = Encoding.ASCII.GetString(myStruct.DeviceName);
                    label4.Text = Encoding.ASCII.GetString(myStruct.model);
                    label5.Text = Encoding.ASCII.GetString(myStruct.version);
                }
            }
        }


        public event EventHandler refreshEvent;
        /// <summary>
        /// Does no marshalling; Form1.OnStatusRet calls it after switching to the UI thread.
        /// </summary>
        public void OnStatusRet(String str)
        {
            this.label1.Text = str;
        }



        public void showAString(String str)
        {
            this.label2.Text = str;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            //刷新界面
            refreshCount++;
            // Clears every column except the last (the Enter button), then raises refreshEvent.
            for (int i = 0; i < this.dataGridView1.RowCount; i++)
            {
                // Stops one short of ColumnCount, so the Enter column keeps its text.
                for (int j = 0; j < this.dataGridView1.ColumnCount - 1; j++)
                {
                    this.dataGridView1.Rows[i].Cells[j].Value = "";
                }
            }

            if (this.refreshEvent != null)
            {
                this.refreshEvent(null, null);
            }
        }


        //进入直连界面，激活信号
        void ActiveDirectConnect(bool Active)
        {
            //刷新界面
            if (this.refreshEvent != null)
            {
                // A refresh is raised first. selectGridIPEvent is then called without a null
                // check, so a handler must be attached before Form5.directConnectEvent fires.
                this.refreshEvent(null, null);
            }

            // After a refresh, row 0's model and version are passed. On first entry, SocketTest's
            // name and serial are passed and refreshCount is raised.
            if (refreshCount >= 1)
            {
                selectGridIPEvent(_ipStr, "", dataGridView1.Rows[0].Cells[2].Value, dataGridView1.Rows[0].Cells[3].Value);
            }
            else if (refreshCount < 1)
            {
                // Blocks the calling thread for 500 ms before reading SocketTest.deviceName and
                // deviceSerial, which the receive thread fills from the discovery reply.
                Thread.Sleep(500);
                selectGridIPEvent(_ipStr, "", SocketTest.deviceName, SocketTest.deviceSerial);

                refreshCount++;
            }
        }








////-------------------------双击datagridview进入界面--------------------------------


        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void dataGridView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {

        }

        private void dataGridView1_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
           
            // A negative RowIndex means the header row was clicked.
            if (e.RowIndex >= 0)
            {
          
                if (this.dataGridView1.Rows[e.RowIndex].Cells[0].Value == null)
                {
                    MessageBox.Show("未有id");
                }
                else
                {
                    // The form hides and passes the row only when a handler is attached.
                    if (this.selectGridIPEvent!= null)
                    {
                        this.Hide();
                        rememberIP(dataGridView1.Rows[e.RowIndex].Cells[0].Value);
                        selectGridIPEvent(this.dataGridView1.Rows[e.RowIndex].Cells[0].Value, this.dataGridView1.Rows[e.RowIndex].Cells[1].Value, this.dataGridView1.Rows[e.RowIndex].Cells[2].Value, this.dataGridView1.Rows[e.RowIndex].Cells[3].Value);
                    }
                }
            }

        }

        /// <summary>
        /// The opened row's IP becomes _ipStr for direct connect; a blank first-discovery row
        /// keeps the remembered device's IP.
        /// </summary>
        void rememberIP(object ip)
        {
            // Callers pass a non-null cell value, since ToString is called on it.
            if (ip.ToString() != "")
                _ipStr = ip.ToString();
        }

        public Socket sockClient { get; private set; }

 //--------------------------------------------------------
        private void Form2_Load(object sender, EventArgs e)
        {
            MultiLanguage.LoadLanguage(this, typeof(Form2));

            // Returns to first-discovery mode each time the form loads.
            refreshCount = 0;
        }

        /// <summary>
        /// Closing this window ends the whole process, including the socket's receive thread.
        /// </summary>
        private void Form2_FormClosed(object sender, FormClosedEventArgs e)
        {
            //kill absolutely

            System.Environment.Exit(0);//彻底关闭
        }

        /// <summary>
        /// Toggles the communication window between shown and hidden.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            if (Form1.frm1.Visible)
            {
                Form1.frm1.Hide();
            }
            else
            {
                Form1.frm1.Show();
            }

        }

        private void dataGridView1_CellContentClick_1(object sender, DataGridViewCellEventArgs e)
        {
            String ps = "";
            // Clicks on the header row are ignored.
            if (e.RowIndex < 0)
            {
                return;
            }
            // An empty (null or "") row-0 model cell means the grid is in the first-discovery mode,
            // so only the IP is passed on.
            if (e.ColumnIndex == 4 && this.dataGridView1.Rows[e.RowIndex].Cells[0].Value != null && Convert.ToString(this.dataGridView1.Rows[0].Cells[2].Value) == "")
            {
                ps = this.dataGridView1.Rows[e.RowIndex].Cells[0].Value.ToString();

                rememberIP(ps);


                // A "" IP, left by a refresh or by first-discovery ShowIPstring, shows the no-id
                // message instead of opening the row.
                if (this.dataGridView1.Rows[e.RowIndex].Cells[0].Value.ToString() == "")
                {
                    MessageBox.Show(Fms.s("ds_noid"));
                }
                else
                {


                    if (this.selectGridIPEvent != null)
                    {
                        this.Hide();

                        // Returns to first-discovery mode before opening, and passes empty name,
                        // model and version.
                        refreshCount =0;

                        //直接打开实时监控界面
                        selectGridIPEvent(this.dataGridView1.Rows[e.RowIndex].Cells[0].Value, "", "","");



                    }
                }

            }
            else if(e.ColumnIndex == 4 && this.dataGridView1.Rows[e.RowIndex].Cells[0].Value != null && Convert.ToString(this.dataGridView1.Rows[0].Cells[2].Value) != "")
            {
                

                rememberIP(this.dataGridView1.Rows[e.RowIndex].Cells[0].Value);

                // With device info shown, the row's IP, name, model and version are passed.
                selectGridIPEvent(this.dataGridView1.Rows[e.RowIndex].Cells[0].Value, this.dataGridView1.Rows[e.RowIndex].Cells[1].Value,   this.dataGridView1.Rows[e.RowIndex].Cells[2].Value, this.dataGridView1.Rows[e.RowIndex].Cells[3].Value);
                // In this branch the form hides only after the event has been raised.
                this.Hide();
            

            }
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Updates both the stored default language and Form1.strLanSelect, which the command
            // classes read when choosing message text, then reapplies resources to every open
            // form.
            if (this.comboBox1.SelectedIndex == 0)
            {
                MultiLanguage.SetDefaultLanguage("zh-CN");
                Form1.strLanSelect = "中";
            }
            else
            {
                MultiLanguage.SetDefaultLanguage("en-US");
                Form1.strLanSelect = "英";
            }

            foreach (Form form in Application.OpenForms)
            {
                MultiLanguage.LoadAll(form);
            }

        }
//----------------------------

        
    }
}
