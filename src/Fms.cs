/*
 * Looks up localized strings by key from the Fms resources, always using the culture named by
 * MultiLanguage.DefaultLanguage rather than the calling thread's culture.
 */
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace SamePort
{
    /// <summary>
    /// 字符串表：Fms.s("ds_…")取当前语言的文字（Fms.resx中文，Fms.en-US.resx英文）。
    /// </summary>
    public class Fms : Form
    {
        static ComponentResourceManager resources = new ComponentResourceManager(typeof(Fms));

        //按MultiLanguage当前的语言取，接收线程调用时也一样
        public static string s(string key)
        {
            // An unknown key yields null.
            return resources.GetString(key, CultureInfo.GetCultureInfo(MultiLanguage.DefaultLanguage));
        }
    }
}
