using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class MainFormTests {
    static readonly Type FormType = Type.GetType("MainForm, Security", true);

    static T Get<T>(Form form, string name) {
        return (T)FormType.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
    }

    // Shows a MainForm as Main creates it and pumps messages until its Shown handler has run.
    static Form Start() {
        Form form = (Form)Activator.CreateInstance(FormType);
        form.Show();
        DateTime end = DateTime.Now.AddSeconds(30);
        while (Get<TextBox>(form, "log").Text.Length == 0 && DateTime.Now < end) Application.DoEvents();
        return form;
    }

    [Fact]
    public void StartLoadsState() {
        using (Form form = Start()) {
            Assert.NotEqual(string.Empty, Get<TextBox>(form, "log").Text);
            Assert.Equal(Cursors.Default, form.Cursor);
            Assert.True(Get<RadioButton>(form, "rAuto").Checked);
            Assert.True(Get<CheckBox>(form, "chkAll").Checked);
            Assert.False(Get<CheckedListBox>(form, "list").Enabled);
        }
    }

    [Fact]
    public void SaveRefusesWithNoCardTicked() {
        using (Form form = Start()) {
            Get<CheckBox>(form, "chkAll").Checked = false;
            CheckedListBox list = Get<CheckedListBox>(form, "list");
            Assert.True(list.Enabled);
            for (int i = 0; i < list.Items.Count; i++) list.SetItemChecked(i, false);
            bool closed = false;
            using (Timer timer = new Timer { Interval = 200 }) {
                timer.Tick += (s, e) => {
                    foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList()) {
                        open.Close();
                        closed = true;
                    }
                };
                timer.Start();
                Get<Button>(form, "btnSave").PerformClick();
            }
            Assert.True(closed);
        }
    }
}
