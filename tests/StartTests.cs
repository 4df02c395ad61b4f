using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DAEIOBoardMobile;
using Xunit;

namespace EIOBoardMobile.Tests
{
    public class StartTests
    {
        static string RegistrationCode()
        {
            return new DeviceID().ToString().Replace("0", "").Replace("-", "");
        }

        [Fact]
        public void MainWindowIsBuiltWithItsPicturesAndVersion()
        {
            using (MainForm form = new MainForm())
            {
                Assert.Equal(new Size(240, 55), Ui.Get<PictureBox>(form, "pictureBoxEIOBoardLogo").Image.Size);
                Assert.Equal(new Size(240, 48), Ui.Get<PictureBox>(form, "pictureBoxSytaria").Image.Size);
                Assert.Equal(typeof(MainForm).Assembly.GetName().Version.ToString(3), Ui.Get<Label>(form, "labelVersionNum").Text);
            }
        }

        [Fact]
        public void StartOpensTheDatabaseAndAsksForRegistration()
        {
            List<string> codes;
            using (MainForm form = new MainForm())
            {
                codes = Ui.Show(form.Show);

                Assert.Equal(ConnectionState.Open, DataAccess.myConn.State);
                Assert.True(form.Visible);
            }
            Assert.NotEmpty(codes);
            Assert.All(codes, code => Assert.Equal(RegistrationCode(), code));
        }

        [Fact]
        public void RegistrationRefusesEmptyAndWrongActivationCodes()
        {
            List<string> errors = new List<string>();
            string code = null;
            using (RegistrationForm form = new RegistrationForm())
            {
                DialogResult result = DialogResult.None;
                Ui.Answering(dialog =>
                {
                    code = Ui.Get<TextBox>(dialog, "txtRegistrationCode").Text;
                    foreach (string activation in new[] { "", "1234567890" })
                    {
                        Ui.Get<TextBox>(dialog, "txtActivationCode").Text = activation;
                        Ui.Get<Label>(dialog, "lblError").Text = "";
                        Ui.Click(dialog, "cmdOK");
                        errors.Add(Ui.Get<Label>(dialog, "lblError").Text);
                    }
                    Ui.Click(dialog, "cmdExit");
                }, () => result = form.ShowDialog());

                Assert.Equal(DialogResult.Cancel, result);
            }
            Assert.Equal(RegistrationCode(), code);
            Assert.Equal(new[] { "Invalid Activation Code Entered", "Invalid Activation Code Entered" }, errors);
        }
    }
}
