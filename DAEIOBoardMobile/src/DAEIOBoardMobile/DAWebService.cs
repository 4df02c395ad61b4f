/*
 * Sends SQL text to the server through one shared SOAP proxy, encrypting the query and decrypting
 * the reply with DAEncryption, and turns the returned XML into a DataSet. It also normalises
 * user-typed server addresses, adding a scheme and the service path for the proxy or stripping the
 * path for storage.
 */
using System;
using System.Text;
using System.IO;
using System.Data;
using System.Windows.Forms;

namespace DAEIOBoardMobile
{
    public static class DAWebService
    {
        /// <summary>
        /// Single proxy shared by every call in the process; its Url is what
        /// DASettings.WebServiceAddress and the URL property replace.
        /// </summary>
        public static DAEIOBoardMobile.EIOBoardService.Service webService = new EIOBoardService.Service();        

        //GetData
        public static DataSet LoadSQLFromWeb(string strSQL)
        {
            DataSet ds = new DataSet();
            string strSerializedData = null;
            DAEIOBoard.DAEncryption enc = new DAEIOBoard.DAEncryption();
            try
            {
                // The SQL goes out as encrypted bytes and the reply is decrypted to XML text; any
                // failure here, including decryption or XML parsing, is wrapped below with the
                // query kept in the inner exception.
                strSerializedData = enc.Decrypt(webService.SQLLoadData(enc.Encrypt(strSQL)));
                ds = Deserialize(strSerializedData);

                // A reply with no tables is returned as null, so callers must check for null
                // rather than for an empty DataSet.
                if(ds != null)
                    if (ds.Tables.Count == 0)
                        ds = null;
            }
            catch (Exception ex)
            {
                throw new Exception(
                    "Error contacting Server. Please check your server settings and try again.",
                    new Exception("[Query]: " + strSQL, ex));
            }
            return ds;
        }

        //SQLRunCommand
        public static bool ExecuteSQLFromWeb(string strSQL)
        {
            DAEIOBoard.DAEncryption enc = new DAEIOBoard.DAEncryption();
            bool bolReturnValue;

            try
            {
                bolReturnValue = webService.SQLRunCommand(enc.Encrypt(strSQL));
            }
            catch (Exception ex)
            {
                throw new Exception(
                    "Error contacting Server.  Please check your server settings and try again.",
                    ex);
            }
            return bolReturnValue;
        }

        //Get / Set - URL
        public static string URL
        {
            get { return webService.Url; }
            set
            {
                webService.Url = FormatServiceUrl(value);
            }
        }

        //Deserialize
        public static DataSet Deserialize(string XmlData)
        {
            MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(XmlData));
            DataSet ds = new DataSet();

            // InferSchema ignores any inline schema and builds tables from the elements
            // themselves.
            ds.ReadXml(stream, XmlReadMode.InferSchema);

            return ds;
        }

        //FormatServiceUrl
        public static string FormatServiceUrl(string value)
        {
            if (value == "")
            {
                return "";
            }
            else
            {
                if (!value.StartsWith("http://") && !value.StartsWith("https://"))
                {
                    StringBuilder strbField = new StringBuilder("http://");
                    strbField.Append(value);

                    value = strbField.ToString();
                }

                if (!value.EndsWith("/"))
                {
                    if (!value.EndsWith("/webservice/service.asmx"))
                    {
                        StringBuilder strbField = new StringBuilder(value);
                        strbField.Append("/webservice/service.asmx");

                        value = strbField.ToString();
                    }
                }
                else
                {
                    StringBuilder strbField = new StringBuilder(value);
                    strbField.Append("webservice/service.asmx");

                    value = strbField.ToString();
                }

                return value;
            }
        }

        //FormatServiceUrlForRegistry
        public static string FormatServiceUrlForRegistry(string value)
        {
            if (!value.StartsWith("http://") && !value.StartsWith("https://"))
            {
                StringBuilder strbField = new StringBuilder("http://");
                strbField.Append(value);

                value = strbField.ToString();
            }

            if (!value.EndsWith("/") && value.EndsWith("/webservice/service.asmx"))
            {
                value = value.Replace("webservice/service.asmx", "");
            }

            return value;
        }
    }
}
