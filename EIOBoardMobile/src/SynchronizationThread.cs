using System.Windows.Forms;

namespace EIOBoardMobile
{
    public class SynchronizationThread
    {
        private viewStatusForm mainForm;

        public SynchronizationThread(viewStatusForm form)
        {
            mainForm = form;
        }

        public void Synch()
        {

            try
            {
                bool res = DAEIOBoardMobile.DataAccess.Synchronize(mainForm.OrganizationSys, mainForm.IncludeGuests);

                mainForm.Invoke(mainForm.DelMethod, new object[] { res });
            }
            catch
            {
                if (!mainForm.IsDisposed)
                {
                    mainForm.Invoke(mainForm.DelMethod, new object[] { false });
                }
            }

        }
    }
}
