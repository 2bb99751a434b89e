/*
 * Runs the browser program end to end: each test builds a Form2, which is expected to open the
 * first Form1, and finds windows through Application.OpenForms. Dispose disposes every open form
 * after each test so the next starts with none. Menus are clicked by position, so the tests rely
 * on close-all, auto-pilot and settings being in that order on the menu bar, with script and
 * session under settings.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using AxSHDocVw;
using Microsoft.Win32;
using TorsaVio;
using TsBrowser;
using Xunit;

public class TsBrowserTests : IDisposable
{
    const string ZonesKey = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\Zones\3";
    const string MainKey = @"Software\Microsoft\Internet Explorer\Main";

    static Form1[] Windows()
    {
        return Application.OpenForms.OfType<Form1>().ToArray();
    }

    static AxWebBrowser Browser(Form1 window)
    {
        return window.Controls.OfType<AxWebBrowser>().Single();
    }

    static Form2 Start()
    {
        Form2 form2 = new Form2();
        // Pump lets the first window appear before the test looks for it.
        form2.Show();
        Ui.Pump();
        return form2;
    }

    public void Dispose()
    {
        foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
        {
            form.Dispose();
        }
    }

    [Fact]
    public void Main_opens_one_window_and_ends_after_the_last_is_closed()
    {
        Exception failure = null;
        EventHandler idle = null;
        // Runs once, inside the message loop started by Main, after it first goes idle, so the
        // checks see the forms Main created.
        idle = (s, e) =>
        {
            Application.Idle -= idle;
            try
            {
                Form2 form2 = Application.OpenForms.OfType<Form2>().Single();
                Form1 first = Windows().Single();
                // Windows are numbered through Tag from 0, in the order Form2 opens them.
                Assert.Equal(0, first.Tag);
                Assert.Same(form2, first.Form2Obj);

                Form1 second = (Form1)form2.Form1_New();
                Assert.Equal(1, second.Tag);
                Assert.Same(form2, second.Form2Obj);

                first.Close();
                Ui.Pump();
                // Closing one window must not end the program while another is open; closing the
                // second should end the loop and let Invoke return.
                Assert.False(form2.IsDisposed);
                second.Close();
            }
            catch (Exception ex)
            {
                failure = ex;
                Application.ExitThread();
            }
        };
        // If the loop never ends, the watchdog stops it after 20 seconds and records a failure.
        Timer watchdog = new Timer();
        watchdog.Interval = 20000;
        watchdog.Tick += (s, e) =>
        {
            failure = failure ?? new Exception("the program did not end");
            Application.ExitThread();
        };
        watchdog.Start();
        Application.Idle += idle;
        // Calls the program's Main, which blocks until Application.Run returns.
        typeof(Form2).Assembly.EntryPoint.Invoke(null, null);
        watchdog.Dispose();
        if (failure != null)
        {
            // Rethrown here so the failure surfaces on the test's own thread.
            throw failure;
        }
    }

    [Fact]
    public void The_address_box_navigates_CtrlN_opens_the_page_again_and_CloseAll_ends()
    {
        Form2 form2 = Start();
        Form1 first = Windows().Single();
        // Gives the window X focus so the typed keys reach the address box.
        Ui.Xdo("windowfocus --sync " + first.Handle);
        first.Controls.OfType<Ts_TextBox>().Single().Focus();
        Ui.Xdo("type http://example.com/");
        Ui.Xdo("key Return");
        Assert.Equal("http://example.com/", Browser(first).LocationURL);

        Browser(first).Focus();
        // In the browser, ctrl+n raises NewWindow2; Form1 asks Form2 for a new window, and the
        // same address is expected there.
        Ui.Xdo("key ctrl+n");
        Form1 second = Windows().Single(f => f != first);
        Assert.Equal(1, second.Tag);
        Assert.Equal("http://example.com/", Browser(second).LocationURL);

        ((ToolStripMenuItem)first.MainMenuStrip.Items[0]).PerformClick();
        // Items[0] is close-all; clicking it is expected to dispose Form2 as well.
        Assert.True(form2.IsDisposed);
    }

    [Fact]
    public void AutoPilot_sets_every_window_and_retitles_those_on_another_site()
    {
        Form2 form2 = Start();
        Form1 first = Windows().Single();
        Form1 second = (Form1)form2.Form1_New();
        // second is already on site 2, so choosing site 2 should leave its title alone.
        second.NowSiteNo = 2;
        second.Text = "kept";

        // Second entry of the auto-pilot menu, whose Tag is site 2.
        ToolStripItem site2 = ((ToolStripMenuItem)first.MainMenuStrip.Items[1]).DropDownItems[1];
        site2.PerformClick();
        foreach (Form1 f in new[] { first, second })
        {
            Assert.Equal(1, f.AutoPilotUseFlg);
            Assert.Equal(2, f.AutoPilotUseSite);
            Assert.Equal(2, f.NowSiteNo);
        }
        Assert.EndsWith(site2.Text, first.Text);
        Assert.Equal("kept", second.Text);
    }

    /// <summary>
    /// Returns the shortest prefix of path missing under HKEY_CURRENT_USER, or null if all of it
    /// exists; if Software\Microsoft exists but its Internet Explorer subkey does not, that
    /// subkey's path is returned, so deleting it later removes only what the test created.
    /// </summary>
    static string FirstMissing(string path)
    {
        string[] parts = path.Split('\\');
        for (int i = 1; i <= parts.Length; i++)
        {
            string part = string.Join("\\", parts, 0, i);
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(part))
            {
                if (key == null)
                {
                    return part;
                }
            }
        }
        return null;
    }

    [Fact]
    public void The_settings_checks_follow_the_registry()
    {
        Form2 form2 = Start();
        ToolStripMenuItem settings = (ToolStripMenuItem)Windows().Single().MainMenuStrip.Items[2];
        ToolStripMenuItem script = (ToolStripMenuItem)settings.DropDownItems[0];
        ToolStripMenuItem session = (ToolStripMenuItem)settings.DropDownItems[1];
        // Showing the drop-down fires DropDownOpening, which refreshes the check from the
        // registry.
        Func<ToolStripMenuItem, bool> open = item =>
        {
            settings.ShowDropDown();
            settings.HideDropDown();
            return item.Checked;
        };

        // The keys are absent here, as on a machine without Internet Explorer: a click changes nothing.
        string[] created = { FirstMissing(ZonesKey), FirstMissing(MainKey) };
        // Both paths must be missing at the start, otherwise the cleanup could delete keys the
        // test did not create.
        Assert.DoesNotContain(null, created);
        Assert.False(open(script));
        script.PerformClick();
        session.PerformClick();
        // -1 is expected while the keys are absent, and the clicks create nothing.
        Assert.Equal(-1, RegData.JavaRegGet());
        Assert.Equal(-1, RegData.SessionRegGet());
        Assert.Null(Registry.CurrentUser.OpenSubKey(ZonesKey));

        try
        {
            // Creates empty keys so reads and writes now reach the registry.
            Registry.CurrentUser.CreateSubKey(ZonesKey).Close();
            Registry.CurrentUser.CreateSubKey(MainKey).Close();
            Assert.False(open(script));
            // Unchecked means the value is not 0, so the click writes 0; the next opening shows it
            // checked, and a click writes 3.
            script.PerformClick();
            Assert.Equal(0, RegData.JavaRegGet());
            Assert.True(open(script));
            script.PerformClick();
            Assert.Equal(3, RegData.JavaRegGet());
            Assert.False(open(script));

            Assert.False(open(session));
            session.PerformClick();
            Assert.Equal(1, RegData.SessionRegGet());
            Assert.True(open(session));
            session.PerformClick();
            Assert.Equal(0, RegData.SessionRegGet());
        }
        finally
        {
            foreach (string key in created)
            {
                // false: no exception if the key is already gone.
                Registry.CurrentUser.DeleteSubKeyTree(key, false);
            }
        }
    }
}
