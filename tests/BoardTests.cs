using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DAEIOBoardMobile;
using Microsoft.Win32;
using Xunit;

namespace EIOBoardMobile.Tests
{
    /// <summary> The status board, opened by the main window with settings saved, against the web service stand-in. </summary>
    public class BoardTests : IDisposable
    {
        private Server server = new Server();
        private MainForm main = new MainForm();
        private viewStatusForm board;
        private DataGrid grid;

        public BoardTests()
        {
            DASettings.WebServiceAddress = server.Address;
            DASettings.AdminUserName = "admin";
            DASettings.OrganizationSys = 1;
            DASettings.UseAutoSynch = false;
            DASettings.NumOfColumnsInMiniView = 2;
            DASettings.ConnectionCheckPeriod = 3;
            Ui.Show(main.Show);
            board = Application.OpenForms.OfType<viewStatusForm>().Single();
            grid = Ui.Get<DataGrid>(board, "dgvUserStatuses");
        }

        public void Dispose()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.Dispose();
            server.Dispose();
        }

        private string Status
        {
            get { return Ui.Get<Label>(board, "labelLastSynch").Text; }
        }

        private void Synchronize()
        {
            Ui.Click(board, "menuItemSynchronize");
            Ui.Until(() => Status.StartsWith("Last Sync: ") || Status == "Synchronization failed");
        }

        private string[] Rows(string column)
        {
            return ((DataTable)grid.DataSource).Rows.Cast<DataRow>().Select(row => row[column].ToString()).ToArray();
        }

        /// <summary> The cell as the grid's column style paints it. </summary>
        private Bitmap Painted(int row, int column)
        {
            DataGridColumnStyle style = grid.TableStyles[0].GridColumnStyles[column];
            Bitmap bitmap = new Bitmap(style.Width, 17);
            MethodInfo paint = typeof(DataGridColumnStyle).GetMethod("Paint", BindingFlags.NonPublic | BindingFlags.Instance, null,
                new[] { typeof(Graphics), typeof(Rectangle), typeof(CurrencyManager), typeof(int), typeof(Brush), typeof(Brush), typeof(bool) }, null);
            using (Graphics g = Graphics.FromImage(bitmap))
                paint.Invoke(style, new object[] { g, new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                    grid.BindingContext[grid.DataSource], row, Brushes.White, Brushes.Black, false });
            return bitmap;
        }

        /// <summary> Asserts that the cell shows the text on the color. </summary>
        private void AssertCell(int row, int column, string text, string color)
        {
            Bitmap actual = Painted(row, column);
            Bitmap expected = new Bitmap(actual.Width, actual.Height);
            using (Graphics g = Graphics.FromImage(expected))
            {
                g.Clear(ColorTranslator.FromHtml("#" + color));
                g.DrawString(text, new Font(FontFamily.GenericSansSerif, 8.25f, FontStyle.Regular), Brushes.Black, 0, 0);
            }
            for (int x = 0; x < actual.Width; x++)
                for (int y = 0; y < actual.Height; y++)
                    Assert.True(expected.GetPixel(x, y) == actual.GetPixel(x, y), string.Format("cell {0},{1} is not '{2}' on {3}", row, column, text, color));
        }

        private void Click(int row, int column, int above = 0)
        {
            Rectangle cell = grid.GetCellBounds(row, column);
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, cell.X + 5, cell.Y + 5 - above, 0) });
        }

        [Fact]
        public void SynchronizeFillsTheBoardAndShowsTheLastSync()
        {
            Assert.Equal("Connected-Data not Refreshed yet", Status);
            Synchronize();

            Assert.Equal(new[] { "Adams", "Lee", "Stone", "Young" }, Rows("LastName"));
            Assert.Equal("Last Sync: " + DASettings.LastSynchDate, Status);
            Assert.Equal(Status, Ui.Get<Label>(main, "labelLastSynch").Text);
            Assert.Equal(-Math.Round((DateTime.UtcNow - DateTime.Now).TotalMinutes),
                Convert.ToDouble(Registry.GetValue(Functions.EBRegistryKey, "ServerTimeZoneOffset", null)));
        }

        [Fact]
        public void AutoSynchCountsDownAndThenSynchronizes()
        {
            board.UseAutoSynch = true;
            board.AutoSynchPeriodInMinutes = 1;
            board.viewStatusForm_Load(null, null);

            Ui.Until(() => Status == "Refreshing in 58 Seconds", 5);
            Ui.Until(() => Status.StartsWith("Last Sync: "), 70);
            Assert.Equal(4, Rows("LastName").Length);
        }

        [Fact]
        public void FullViewPaintsStatusColorsReturningDatesAndComments()
        {
            Synchronize();

            AssertCell(0, 2, "Unavailable", "FFC000");
            AssertCell(0, 3, "Unspecified", "FFFFFF");
            AssertCell(1, 2, "In Office", "00C000");
            AssertCell(1, 3, "", "FFFFFF");
            AssertCell(2, 3, "Today", "FFFFFF");
            AssertCell(2, 4, DateTime.Today.AddHours(17).ToShortTimeString(), "FFFFFF");
            AssertCell(2, 5, "Client meeting", "FFFFFF");
            AssertCell(3, 3, "Tomorrow", "FFFFFF");
        }

        [Fact]
        public void HeaderClickSortsAndASecondClickReverses()
        {
            Synchronize();

            Click(0, 2, 10);
            Assert.Equal(new[] { "Lee", "Stone", "Young", "Adams" }, Rows("LastName"));
            Click(0, 2, 10);
            Assert.Equal(new[] { "Adams", "Stone", "Young", "Lee" }, Rows("LastName"));
        }

        [Fact]
        public void MiniViewPaintsEachNameInItsUsersColorAndTogglesBack()
        {
            Synchronize();

            Ui.Click(board, "menuItemOtherView");
            Assert.Equal(new[] { "Adams, Dina", "Stone, Bob" }, Rows("User1Name"));
            AssertCell(0, 0, "Adams, Dina", "FFC000");
            AssertCell(0, 1, "Lee, Ann", "00C000");

            Ui.Click(board, "menuItemOtherView");
            Assert.Equal("Mini view", Ui.Get<MenuItem>(board, "menuItemOtherView").Text);
            Assert.Equal(4, Rows("LastName").Length);
        }

        [Fact]
        public void MiniViewPaintsTheTenthColumnInItsOwnColor()
        {
            Synchronize();
            board.NumOfColumnsInMiniView = 10;

            Ui.Click(board, "menuItemOtherView");
            AssertCell(0, 0, "Adams, Dina", "FFC000");
            AssertCell(0, 9, "", "FFFFFF");
            Assert.Equal(new[] { "Adams, Dina", "Lee, Ann", "Stone, Bob", "Young, Carl" },
                Enumerable.Range(1, 4).Select(i => Rows("User" + i + "Name")[0]));
        }

        [Fact]
        public void ClickOnACellShowsThatContactsDetails()
        {
            Synchronize();

            Click(2, 0);
            userDetailsForm details = Application.OpenForms.OfType<userDetailsForm>().Single();
            Assert.Equal("Bob Stone", Ui.Get<Label>(details, "labelOfName").Text);
            Assert.Equal("Out", Ui.Get<Label>(details, "labelOfCurrentStatus").Text);
            Assert.Equal("Today " + DateTime.Today.AddHours(17).ToShortTimeString(), Ui.Get<Label>(details, "labelOfDateReturning").Text);
            Assert.NotEmpty(Ui.Get<Label>(details, "labelOfLastUpdated").Text);
            Assert.Equal("Client meeting", Ui.Get<Label>(details, "labelOfComment").Text);
            Assert.Equal("555-0102", Ui.Get<Label>(details, "labelOfPhone").Text);
            Assert.Equal("102", Ui.Get<Label>(details, "labelOfExt").Text);
            Assert.Equal("555-1102", Ui.Get<Label>(details, "labelOfCell").Text);
            Assert.Equal("555-2102", Ui.Get<Label>(details, "labelOfPager").Text);
            Assert.Equal("bob@example.com", Ui.Get<Label>(details, "labelOfEmail").Text);

            Ui.Click(board, "menuItemOtherView");
            Click(0, 1);
            Assert.Equal("Ann Lee", Ui.Get<Label>(details, "labelOfName").Text);
            Assert.Equal("In Office", Ui.Get<Label>(details, "labelOfCurrentStatus").Text);

            DataSet info = null;
            Assert.Empty(Ui.Messages(() => info = DataAccess.GetContactInfo(null, 2)));
            Assert.Equal("Bob Stone", info.Tables[0].Rows[0]["FullName"]);
        }

        [Fact]
        public void ConnectionLabelFollowsTheServer()
        {
            Assert.Equal("Connected-Data not Refreshed yet", Status);
            server.Dispose();
            Ui.Until(() => Status == "Disconnected-Data not Refreshed yet", 10);
        }

        [Fact]
        public void FailurePartWayKeepsTheLocalTablesAndSaysSo()
        {
            Synchronize();
            DAWebService.ExecuteSQLFromWeb("UPDATE Contacts SET Phone = '555-9999' WHERE ContactSys = 2");
            DAWebService.ExecuteSQLFromWeb("DROP TABLE Colors");

            Synchronize();
            Assert.Equal("Synchronization failed", Status);
            Assert.Equal("Connection to the server was lost.", DataAccess.currentError);
            Assert.Equal("555-0102", DataAccess.GetContactInfo(2, 2).Tables[0].Rows[0]["Phone"]);
            Assert.Equal(4, Rows("LastName").Length);
        }

        [Fact]
        public void EmptyTableOnTheServerIsSynchronizedEmpty()
        {
            DAWebService.ExecuteSQLFromWeb("DELETE FROM UserStatuses");

            Synchronize();
            Assert.StartsWith("Last Sync: ", Status);
            Assert.Empty(Rows("LastName"));
        }

        [Fact]
        public void OverLongValueIsStoredCutToItsColumn()
        {
            DAWebService.ExecuteSQLFromWeb("UPDATE Contacts SET Position = '" + new string('P', 120) + "' WHERE ContactSys = 2");
            DAWebService.ExecuteSQLFromWeb("UPDATE UserStatuses SET Comment = '" + new string('C', 1100) + "' WHERE UserSys = 2");

            Synchronize();
            Assert.Equal(new string('P', 100), DataAccess.GetContactInfo(2, 2).Tables[0].Rows[0]["Position"]);
            Assert.Equal(new string('C', 1024), DataAccess.GetAllUsersStatuses(null, 1, null, new DataSet()).Tables[0].Select("ContactSys = 2")[0]["Comment"]);
        }

        [Fact]
        public void BoardMenusLeadToTheMainScreenSettingsAndExit()
        {
            Ui.Click(board, "menuItemMainScreen");
            Assert.True(main.Visible);
            Ui.Click(main, "buttonStatusBoard");
            Assert.True(board.Visible);

            Ui.Click(board, "menuItemAppSettings");
            Assert.True(Application.OpenForms.OfType<serverSettingsForm>().Single().Visible);

            Ui.Click(board, "menuItemExit");
            Assert.True(board.IsDisposed);
            Assert.True(main.IsDisposed);
        }
    }
}
