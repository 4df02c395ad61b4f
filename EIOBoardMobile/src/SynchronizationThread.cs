/*
 * Runs data synchronization on a worker thread with settings read from the status form, then
 * passes the boolean result to the form's delegate on its UI thread.
 */
using System.Windows.Forms;

namespace EIOBoardMobile
{
    public class SynchronizationThread
    {
        private viewStatusForm statusForm;

        public SynchronizationThread(viewStatusForm form)
        {
            statusForm = form;
        }

        public void Synch()
        {

            try
            {
                bool res = DAEIOBoardMobile.DataAccess.Synchronize(statusForm.OrganizationSys, statusForm.IncludeGuests);

                statusForm.Invoke(statusForm.DelMethod, new object[] { res });
            }
            catch
            {
                // A failure is reported as false only while the form is still alive.
                if (!statusForm.IsDisposed)
                {
                    statusForm.Invoke(statusForm.DelMethod, new object[] { false });
                }
            }

        }
    }
}
