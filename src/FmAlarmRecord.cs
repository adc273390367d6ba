/*
 * Lists a device's alarm records in a list box, one formatted line per non-empty record, and
 * applies the current language when the form loads.
 */
using System.Windows.Forms;

namespace SamePort
{
    /// <summary>
    /// 报警记录：每条记录一行（时间、类型、通道、数值），月为0的空记录不显示。
    /// </summary>
    public partial class FmAlarmRecord : Form
    {
        public FmAlarmRecord()
        {
            InitializeComponent();
        }

        public void ShowRecords(AlarmRECORD[] records)
        {
            listBox1.Items.Clear();
            foreach (AlarmRECORD record in records)
            {
                // Records with month 0 are empty slots and are skipped, so an all-empty array
                // leaves the list blank.
                if (record.month != 0)
                {
                    // The year byte is an offset from 2000: year 24, month 3, day 5, 09:07:01,
                    // type 2, channel 4, value 150 gives "2024-03-05 09:07:01    2    4    150".
                    listBox1.Items.Add(string.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}    {6}    {7}    {8}",
                        2000 + record.year, record.month, record.day, record.hour, record.minute, record.second,
                        record.alarmType, record.channel, record.value));
                }
            }
        }

        private void FmAlarmRecord_Load(object sender, System.EventArgs e)
        {
            MultiLanguage.LoadLanguage(this, typeof(FmAlarmRecord));
        }
    }
}
