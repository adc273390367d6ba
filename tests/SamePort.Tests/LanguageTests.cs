/*
 * Checks that Form2's language combo box switches the open forms and the command texts between
 * Chinese and English. It also checks that the choice is saved in the user settings and that a new
 * Form2 starts in it. Each test switches back to Chinese in a finally block, so the shared program
 * is left as it was.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SamePort.Tests
{
    [Collection("program")]
    public class LanguageTests
    {
        readonly App app;

        public LanguageTests(App app)
        {
            this.app = app;
        }

        /// <summary>
        /// Index 0 is Chinese and index 1 English, as the assertions below show.
        /// </summary>
        void Choose(int index)
        {
            app.Do(() => ((ComboBox)App.Box(app.Form2, "comboBox1")).SelectedIndex = index);
        }

        //Form2's title, a button and a column header, Form5's title and a button
        string[] Texts()
        {
            return app.Get(() => new[] { app.Form2.Text, App.Box(app.Form2, "button1").Text, app.Grid.Columns[0].HeaderText,
                app.Form5.Text, App.Box(app.Form5, "btnPassword").Text });
        }

        /// <summary>
        /// Reload rereads the stored settings, so the value is what the switch saved rather than
        /// what is held in memory.
        /// </summary>
        static string Saved()
        {
            Properties.Settings.Default.Reload();
            return Properties.Settings.Default.DefaultLanguage;
        }

        [Fact]
        public void TheComboBoxSwitchesOpenFormsAndTheCommandsTextsBothWaysAndSavesTheChoice()
        {
            // Form5 is shown first so that its texts are switched along with Form2's.
            app.Do(() => app.Form5.ShowDevice("127.0.0.2", "", "", "", 6000));
            try
            {
                Choose(1);
                Assert.Equal(new[] { "Device List", "Refresh", "IP Address", "Device", "Verify Password" }, Texts());
                Assert.Equal("英", Form1.strLanSelect);
                Assert.Equal("Password Error !", Fms.s("ds_PasswordError"));
                Assert.Equal("en-US", Saved());
            }
            finally
            {
                // Switching back in finally restores Chinese for later tests even when an
                // assertion fails.
                Choose(0);
            }
            Assert.Equal(new[] { "设备列表", "刷新", "IP地址", "设备", "验证密码" }, Texts());
            Assert.Equal("中", Form1.strLanSelect);
            Assert.Equal("密码错误 !", Fms.s("ds_PasswordError"));
            Assert.Equal("zh-CN", Saved());
            app.Do(() => app.Form5.Close());
        }

        [Fact]
        public void ANewForm2OpensInTheSavedLanguage()
        {
            Choose(1);
            Form2 next = null;
            try
            {
                // The next start: a fresh thread culture, the settings read from disk.
                app.Do(() =>
                {
                    // With the thread culture and MultiLanguage.DefaultLanguage reset to Chinese,
                    // the English index and texts asserted below can only come from the reloaded
                    // settings.
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-CN");
                    MultiLanguage.DefaultLanguage = "zh-CN";
                    Properties.Settings.Default.Reload();
                    next = new Form2();
                    MultiLanguage.LoadLanguage(next, typeof(Form2));  // what Form2_Load does
                });
                Assert.Equal(1, app.Get(() => ((ComboBox)App.Box(next, "comboBox1")).SelectedIndex));
                Assert.Equal("Device List", app.Get(() => next.Text));
                Assert.Equal("Enter", app.Get(() => ((DataGridView)App.Box(next, "dataGridView1")).Rows[0].Cells[4].Value));
            }
            finally
            {
                // The extra Form2 leaves the static direct-connect event and is never shown, so its closing never exits.
                FieldInfo directConnectEvent = typeof(Form5).GetField("directConnectEvent", BindingFlags.NonPublic | BindingFlags.Static);
                app.Do(() =>
                {
                    // A delegate bound to the same instance and method compares equal, so
                    // Delegate.Remove takes out the handler that the new Form2 added.
                    directConnectEvent.SetValue(null, Delegate.Remove((Delegate)directConnectEvent.GetValue(null), Delegate.CreateDelegate(typeof(Action<bool>), next, "ActiveDirectConnect")));
                    next.Dispose();
                });
                Choose(0);
            }
        }
    }
}
