using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EIOBoardMobile.Tests
{
    /// <summary> Drives the program's forms as a user would, under Mono's Windows Forms. </summary>
    static class Ui
    {
        /// <summary> Runs the action; each form that opens meanwhile is handed to answer once. </summary>
        public static void Answering(Action<Form> answer, Action action)
        {
            List<Form> seen = new List<Form>();
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!seen.Contains(form) && form.Visible)
                    {
                        seen.Add(form);
                        answer(form);
                    }
                }
            };
            foreach (Form form in Application.OpenForms)
                seen.Add(form);
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
        }

        /// <summary> The texts of the message boxes that the action shows, each closed once read. </summary>
        public static List<string> Messages(Action action)
        {
            List<string> texts = new List<string>();
            Answering(form =>
            {
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    texts.Add((string)text.GetValue(form));
                    form.Close();
                }
            }, action);
            return texts;
        }

        /// <summary> Runs the action; each registration dialog that opens meanwhile, as the licence
        /// check's do, is answered with OK. Returns the registration codes that they showed. </summary>
        public static List<string> Show(Action action)
        {
            List<string> codes = new List<string>();
            Answering(form =>
            {
                if (form is RegistrationForm)
                {
                    codes.Add(Get<TextBox>(form, "txtRegistrationCode").Text);
                    form.DialogResult = DialogResult.OK;
                }
            }, action);
            return codes;
        }

        public static T Get<T>(object owner, string name) where T : class
        {
            Control control = owner as Control;
            Control[] found = control == null ? new Control[0] : control.Controls.Find(name, true);
            if (found.Length > 0)
                return found[0] as T;
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static void Click(object owner, string name)
        {
            object item = Get<object>(owner, name);
            if (item is MenuItem)
                ((MenuItem)item).PerformClick();
            else
                ((Button)item).PerformClick();
        }

        /// <summary> Lets the forms work until the condition holds. </summary>
        public static void Until(Func<bool> condition, int seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }
    }
}
