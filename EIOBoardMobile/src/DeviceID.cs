using System;
using System.Security.Cryptography;
using System.Text;

namespace EIOBoardMobile
{
    /// <summary>
    /// The unique id of the device that the program runs on, as a GUID-style string.
    /// Here the device is this machine: the id is made from its name.
    /// </summary>
    public class DeviceID
    {
        private Guid id;

        public DeviceID()
        {
            id = new Guid(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName)));
        }

        public override string ToString()
        {
            return id.ToString();
        }
    }
}
