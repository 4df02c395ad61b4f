using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace EIOBoardMobile.Tests
{
    public class NavigationTests
    {
        [Fact]
        public void MainWindowWithoutSettingsOpensSettingsAndRegistrationButNoBoard()
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Sytaria", false);
            using (MainForm main = new MainForm())
            {
                Ui.Show(main.Show);
                Assert.Empty(Application.OpenForms.OfType<viewStatusForm>());

                Assert.Equal(new[] { Messages.MsgSettinsNotConfigured }, Ui.Messages(() => Ui.Click(main, "buttonStatusBoard")));
                Assert.NotEmpty(Ui.Show(() => Ui.Click(main, "menuItemRegister")));

                Ui.Click(main, "buttonSettings");
                using (serverSettingsForm settings = Application.OpenForms.OfType<serverSettingsForm>().Single())
                    Assert.True(settings.Visible);
            }
        }
    }
}
