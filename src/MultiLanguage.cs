/*
 * Relocalizes open forms at runtime by reapplying resources from a form type's
 * ComponentResourceManager to the form, its nested controls, menu items and grid columns.
 * SetDefaultLanguage switches the current thread's UI culture and stores the choice in settings.
 * LoadAll then maps a form to its type and calls LoadLanguage, which applies the "$this" resources
 * and walks the control tree. The culture must be set first, because ApplyResources looks values
 * up for the current UI culture.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
namespace SamePort
{
    public class MultiLanguage
    {
        // 语言声明
        public static string DefaultLanguage = "zh-CN";

        //获取或设置当前线程的区域性 
        public static void SetDefaultLanguage(string lang)
        {
            //lang: zh-CN
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);
            // If the culture name is unknown, the CultureInfo constructor throws before this line,
            // so neither the field nor the stored setting changes.
            DefaultLanguage = lang;

            //程序可以记录用户默认的语言
            Properties.Settings.Default.DefaultLanguage = lang;
            // Saving keeps the choice in user settings, so it can be read again on the next start.
            Properties.Settings.Default.Save();

        }

        //加载语言 
        public static void LoadLanguage(Form form, System.Type formType)
        {
            if (form != null)
            {
                // Resources are keyed by each control's Name, so only controls whose Name matches
                // a key in formType's resources are relocalized.
                ComponentResourceManager resources = new ComponentResourceManager(formType);

                resources.ApplyResources(form, "$this");
                Loading(form, resources);
            }
        }

        /// <summary>
        /// Recursive walk: a MenuStrip or DataGridView first gets its own resources and those of
        /// its items or columns, then every child control is applied and visited in turn.
        /// </summary>
        private static void Loading(Control control, ComponentResourceManager resources)
        {
            if (control is MenuStrip)
            {
                resources.ApplyResources(control, control.Name);

                MenuStrip menu = (MenuStrip)control;
                if (menu.Items.Count > 0)
                {
                    // Only menu items are relocalized; a separator or other item type is passed
                    // as null and skipped.
                    foreach (ToolStripItem item in menu.Items)
                    {
                        Loading(item as ToolStripMenuItem, resources);
                    }
                }
            }
            else if (control is DataGridView)
            {
                resources.ApplyResources(control, control.Name);

                DataGridView dataGrid = (DataGridView)control;
                if (dataGrid.Columns.Count > 0)
                {
                    foreach (DataGridViewColumn column in dataGrid.Columns)
                    {
                        resources.ApplyResources(column, column.Name);
                    }
                }
            }

            // Children are applied here before recursing, so a child menu strip or grid has its
            // own resources applied a second time by the recursive call.
            foreach (Control child in control.Controls)
            {
                resources.ApplyResources(child, child.Name);
                
                //递归
                Loading(child, resources);
            }
        }

        private static void Loading(DataGridView control, ComponentResourceManager resources)
        {
            if(control!=null)
            {
                resources.ApplyResources(control, control.Name);

                if (control.Columns.Count > 0)
                {
                    foreach (DataGridViewColumn column in control.Columns)
                    {
                        resources.ApplyResources(column, column.Name);
                    }
                }
            }
        }

        //加载菜单栏里的每一项
        //递归调用
        private static void Loading(ToolStripMenuItem item, ComponentResourceManager resources)
        {
            // Separators and other non-menu entries arrive here as null from the caller's cast and
            // are skipped, along with their subitems.
            if (item != null)
            {
                resources.ApplyResources(item, item.Name);
                if (item.DropDownItems.Count > 0)
                {
                    foreach (ToolStripItem itm in item.DropDownItems)
                    {
                        Loading(itm as ToolStripMenuItem, resources);
                    }
                }
            }
        }

        /// <summary>
        /// Matching is by form.Name, not by runtime type, so a form whose Name is not listed here
        /// is left unchanged.
        /// </summary>
        public static void LoadAll(Form form)
        {
            if (form.Name == "Form2")
            {
                LoadLanguage(form, typeof(Form2));
            }

            if (form.Name == "Fms")
            {
                LoadLanguage(form, typeof(Fms));
            }

            if (form.Name == "Form5")
            {
                LoadLanguage(form, typeof(Form5));
            }

            if (form.Name == "v")
            {
                LoadLanguage(form, typeof(v));
            }




            if (form.Name == "AlarmNumber")
            {
                LoadLanguage(form, typeof(AlarmNumber));
            }



            if (form.Name == "AlarmSetting")
            {
                LoadLanguage(form, typeof(AlarmSetting));
            }

            if (form.Name == "GPRSSetting")
            {
                LoadLanguage(form, typeof(GPRSSetting));
            }

            if (form.Name == "FmAlarmRecord")
            {
                LoadLanguage(form, typeof(FmAlarmRecord));
            }
      
        }

    }
}
