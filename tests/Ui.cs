/*
 * Test helpers that show controls on a form, send real X input through xdotool and pump the
 * message queue between steps.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives forms shown under Xvfb: X focus and keys come from xdotool, as a user's would.
static class Ui
{
    public static void Pump()
    {
        // Ten rounds of a 20 ms sleep and DoEvents give about 200 ms for queued messages and X
        // events.
        for (int i = 0; i < 10; i++)
        {
            Thread.Sleep(20);
            Application.DoEvents();
        }
    }

    public static void Xdo(string args)
    {
        Process p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false });
        // Keeps handling messages while xdotool runs, so the form can react to the input it sends.
        while (!p.HasExited)
        {
            Application.DoEvents();
        }
        Pump();
    }

    public static Form Show(params Control[] controls)
    {
        Form form = new Form();
        int top = 0;
        foreach (Control c in controls)
        {
            c.Top = top;
            // Stacks the controls 30 pixels apart.
            top += 30;
            form.Controls.Add(c);
        }
        form.Show();
        Pump();
        Xdo("windowfocus --sync " + form.Handle);
        return form;
    }
}
