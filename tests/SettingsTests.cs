using System;
using System.Windows.Forms;
using DAEIOBoardMobile;
using Xunit;

namespace EIOBoardMobile.Tests
{
    public class SettingsTests : IDisposable
    {
        private Server server = new Server();
        private serverSettingsForm form = new serverSettingsForm(null);

        public SettingsTests()
        {
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
            server.Dispose();
        }

        private void Fill(string server, string user, string password, bool autoSynch, string period, string columns, string seconds)
        {
            Ui.Get<TextBox>(form, "textBoxServer").Text = server;
            Ui.Get<TextBox>(form, "textBoxAdminUsername").Text = user;
            Ui.Get<TextBox>(form, "textBoxAdminPassword").Text = password;
            Ui.Get<CheckBox>(form, "checkBoxEnableAutoSynch").Checked = autoSynch;
            Ui.Get<TextBox>(form, "textBoxSynchPeriod").Text = period;
            Ui.Get<TextBox>(form, "textBoxNumOfColumnsInMiniView").Text = columns;
            Ui.Get<TextBox>(form, "textBoxConnectionCheckPeriod").Text = seconds;
        }

        [Fact]
        public void SaveStoresEverySettingAndTheFormShowsThemAgain()
        {
            Fill(server.Address, "admin", "admin123", false, "7", "3", "4");
            Ui.Get<CheckBox>(form, "chkIncludeGuests").Checked = true;
            Ui.Get<TextBox>(form, "textBoxServer").Focus();
            Ui.Get<TextBox>(form, "textBoxAdminUsername").Focus();
            Assert.Equal("http://" + server.Address, Ui.Get<TextBox>(form, "textBoxServer").Text);

            Assert.Empty(Ui.Messages(() => Ui.Click(form, "menuItemSave")));

            Assert.Equal(1, DASettings.OrganizationSys);
            using (serverSettingsForm again = new serverSettingsForm(null))
            {
                again.Show();
                Assert.Equal("http://" + server.Address, Ui.Get<TextBox>(again, "textBoxServer").Text);
                Assert.Equal("admin", Ui.Get<TextBox>(again, "textBoxAdminUsername").Text);
                Assert.Equal("admin123", Ui.Get<TextBox>(again, "textBoxAdminPassword").Text);
                Assert.False(Ui.Get<CheckBox>(again, "checkBoxEnableAutoSynch").Checked);
                Assert.True(Ui.Get<CheckBox>(again, "chkIncludeGuests").Checked);
                Assert.Equal("7", Ui.Get<TextBox>(again, "textBoxSynchPeriod").Text);
                Assert.Equal("3", Ui.Get<TextBox>(again, "textBoxNumOfColumnsInMiniView").Text);
                Assert.Equal("4", Ui.Get<TextBox>(again, "textBoxConnectionCheckPeriod").Text);

                Ui.Get<TextBox>(again, "textBoxSynchPeriod").Text = "x";
                Assert.Empty(Ui.Messages(() => Ui.Click(again, "menuItemSave")));
                Assert.Equal(7, DASettings.AutoSynchPeriod);
            }
        }

        [Fact]
        public void SaveGivesEachCheckItsMessage()
        {
            string unused = "127.0.0.1:" + Server.FreePort();
            string ok = server.Address;
            var cases = new[]
            {
                Tuple.Create(new[] { ok, "admin", "", "2", "3" }, "Enter a valid period."),
                Tuple.Create(new[] { ok, "admin", "x", "2", "3" }, "Enter a valid period."),
                Tuple.Create(new[] { ok, "admin", "5", "", "3" }, "Number of grid columns in the users mini view is required."),
                Tuple.Create(new[] { ok, "admin", "5", "11", "3" }, "Number of grid columns in the users mini view must be between 1 and 10."),
                Tuple.Create(new[] { ok, "admin", "5", "x", "3" }, "Number of grid columns in the users mini view is not valid."),
                Tuple.Create(new[] { ok, "admin", "5", "2", "" }, "Connection check period is required."),
                Tuple.Create(new[] { ok, "admin", "5", "2", "2" }, "Connection check period cannot be less than 3 seconds."),
                Tuple.Create(new[] { ok, "admin", "5", "2", "x" }, "Connection check period is not valid."),
                Tuple.Create(new[] { ok, " ", "5", "2", "3" }, "Username is required."),
                Tuple.Create(new[] { " ", "admin", "5", "2", "3" }, "Server is required"),
                Tuple.Create(new[] { unused, "admin", "5", "2", "3" }, Messages.MsgNotConnected),
            };
            foreach (var check in cases)
            {
                string[] v = check.Item1;
                Fill(v[0], v[1], "admin123", true, v[2], v[3], v[4]);
                Assert.Equal(new[] { check.Item2 }, Ui.Messages(() => Ui.Click(form, "menuItemSave")));
            }
            Assert.Equal(0, DASettings.OrganizationSys);
        }

        [Fact]
        public void TestChecksTheAdminLoginOnTheServer()
        {
            Fill(server.Address, "admin", "admin123", true, "5", "2", "3");
            Assert.Equal(new[] { "Test connection succedded." }, Ui.Messages(() => Ui.Click(form, "buttonTest")));

            Ui.Get<TextBox>(form, "textBoxAdminPassword").Text = "wrong";
            Assert.Equal(new[] { "Invalid username or password." }, Ui.Messages(() => Ui.Click(form, "buttonTest")));
            Assert.Equal(new[] { "Invalid username or password." }, Ui.Messages(() => Ui.Click(form, "menuItemSave")));
            Assert.Equal(0, DASettings.OrganizationSys);
        }
    }
}
