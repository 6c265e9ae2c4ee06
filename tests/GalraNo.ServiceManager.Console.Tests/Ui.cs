using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// Drives the console's forms from a test: answers dialogs as they show, turns message boxes
/// into failures, and reads the forms' private controls.
/// </summary>
static class Ui
{
    private static List<string> _messages = new List<string>();
    private static Timer _messageTimer;

    /// <summary>Runs act on the next shown form of type T, from inside its modal loop.</summary>
    public static void When<T>(Action<T> act) where T : Form
    {
        Timer timer = new Timer { Interval = 200 };
        timer.Tick += (s, e) =>
        {
            T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
            if (form == null) return;
            timer.Dispose();
            // Posted, not run in the tick, so the dialogs it opens still get their timers.
            // A failing step closes the dialog and is kept with the message boxes.
            form.BeginInvoke((MethodInvoker)(() =>
            {
                try { act(form); }
                catch (Exception ex) { _messages.Add(ex.ToString()); form.Close(); }
            }));
        };
        timer.Start();
    }

    /// <summary>
    /// Keeps the text of every message box that shows, to fail the test with, and answers it:
    /// Yes where it asks, else its first button.
    /// </summary>
    public static List<string> CatchMessageBoxes()
    {
        List<string> messages = _messages = new List<string>();
        if (_messageTimer != null) _messageTimer.Dispose();
        Timer timer = _messageTimer = new Timer { Interval = 200 };
        timer.Tick += (s, e) =>
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
            {
                FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                messages.Add(text != null ? (string)text.GetValue(box) : box.Text);
                Button[] buttons = box.Controls.OfType<Button>().ToArray();
                (buttons.FirstOrDefault(b => b.Text.Replace("&", "") == "Yes") ?? buttons.First()).PerformClick();
            }
        };
        timer.Start();
        return messages;
    }

    /// <summary>Pumps messages until the condition holds; false on timeout.</summary>
    public static bool Pump(Func<bool> until, int seconds = 30)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (DateTime.Now < end)
        {
            Application.DoEvents();
            if (until()) return true;
            System.Threading.Thread.Sleep(50);
        }
        return false;
    }

    public static T Get<T>(object o, string field)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            if (f != null) return (T)f.GetValue(o);
        }
        throw new MissingFieldException(o.GetType().Name, field);
    }

    public static object Call(object o, string method, params object[] args)
    {
        return o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(o, args);
    }
}
