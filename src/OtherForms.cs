/*
 * Declares four empty Form subclasses that add no members or behaviour of their own.
 */
using System.Windows.Forms;

namespace SamePort
{
    //更大程序中的界面，这里只有MultiLanguage.LoadAll用到它们的名称
    public class v : Form
    {
    }

    public class AlarmNumber : Form
    {
    }

    public class AlarmSetting : Form
    {
    }

    public class GPRSSetting : Form
    {
    }
}
