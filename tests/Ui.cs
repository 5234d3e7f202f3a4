using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test class derives from this, so that all tests share one new data file that the program made.
public abstract class UiTest
{
    static UiTest()
    {
        Program.Open(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db"));
    }
}

// Drives the program's forms as a user would: shows them, clicks their buttons and answers each
// modal message box or dialog that opens, in order, from a timer.
static class Ui
{
    public static T Show<T>(T form) where T : Form
    {
        form.Show();
        Application.DoEvents();
        return form;
    }

    public static T Field<T>(object obj, string name)
    {
        return (T)obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);
    }

    public static void Click(object form, string button)
    {
        Field<Button>(form, button).PerformClick();
    }

    // Runs the action; each reply answers the next modal form that comes on top: a DialogResult
    // closes a message box, an Action<Form> works a dialog. Returns the text of each message box;
    // a form that no reply is left for, or that a reply leaves stuck, is cancelled and reported.
    public static List<string> Run(Action action, params object[] replies)
    {
        var messages = new List<string>();
        var queue = new Queue<object>(replies);
        Form last = null;
        int ticks = 0;
        var timer = new Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
            if (top != null && top == last && ++ticks > 100) { messages.Add("stuck: " + top.Text); top.DialogResult = DialogResult.Cancel; }
            if (top == null || top == last) return;
            last = top;
            ticks = 0;
            FieldInfo text = top.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            if (text != null) messages.Add((string)text.GetValue(top));
            object reply = queue.Count > 0 ? queue.Dequeue() : null;
            if (reply == null) messages.Add("unexpected: " + top.Text);
            top.BeginInvoke((Action)(() =>
            {
                if (reply is Action<Form>) ((Action<Form>)reply)(top);
                else top.DialogResult = reply == null ? DialogResult.Cancel : (DialogResult)reply;
            }));
        };
        timer.Start();
        try { action(); }
        finally { timer.Dispose(); }
        Assert.Empty(queue);
        return messages;
    }

    // Answers an AdminDialog: sets its boxes in their order (a string is a box's text, an int a
    // number or a list's index, null leaves the box alone), then presses its accept button.
    public static Action<Form> Fill(params object[] values)
    {
        return d =>
        {
            Control[] boxes = d.Controls.Cast<Control>().Where(c => c is TextBox || c is NumericUpDown || c is ComboBox).ToArray();
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] is string) boxes[i].Text = (string)values[i];
                else if (boxes[i] is NumericUpDown && values[i] != null) ((NumericUpDown)boxes[i]).Value = (int)values[i];
                else if (values[i] != null) ((ComboBox)boxes[i]).SelectedIndex = (int)values[i];
            }
            ((Button)d.AcceptButton).PerformClick();
        };
    }

    // Logs in through LoginForm; Program.User tells who got in. Returns the messages shown.
    public static List<string> Login(string username, string password, params object[] replies)
    {
        Program.User = null;
        using (LoginForm form = Show(new LoginForm()))
        {
            Field<TextBox>(form, "userTextBox").Text = username;
            Field<TextBox>(form, "passTextBox").Text = password;
            return Run(() => Click(form, "okButton"), replies);
        }
    }
}
