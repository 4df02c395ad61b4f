/*
 * Defines a SOAP client proxy for the board web service, built on SoapHttpClientProtocol. Each
 * remote operation has a blocking method plus a Begin/End pair. The blocking form sends the
 * arguments through Invoke and casts the first result. Begin starts the same request, and End,
 * given the IAsyncResult that Begin returned, finishes it and yields the typed result. Requests go
 * to the Url set in the constructor until other code replaces it, as DAWebService.URL does. The
 * operations fall into two groups: organization-scoped user and status calls taking plain values,
 * and SQL calls carrying byte arrays.
 */
namespace DAEIOBoardMobile.EIOBoardService {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    using System.Data;
    
    
    /// <summary>
    /// The binding name and namespace must match the service's description; every operation below
    /// uses this namespace for its request and response elements.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ServiceSoap", Namespace="EIOBoardWebService")]
    public class Service : System.Web.Services.Protocols.SoapHttpClientProtocol {
        public Service() {
            // Built-in address used by every new instance; callers repoint it through the
            // inherited Url property before calling another server.
            this.Url = "http://192.168.12.11/eioboard/webservice/service.asmx";
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("EIOBoardWebService/GetUserStatus", RequestNamespace="EIOBoardWebService", ResponseNamespace="EIOBoardWebService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet GetUserStatus(long lngOrganizationSys, string strOrganizationKey, long lngUserSys) {
            // The SOAP action and operation name must match the server's; with Literal, Wrapped
            // messages the parameter names become XML element names, so renaming one changes the
            // request the server sees.
            object[] results = this.Invoke("GetUserStatus", new object[] {
                        lngOrganizationSys,
                        strOrganizationKey,
                        lngUserSys});
            // results[0] holds the operation's return value; a null reply yields null from the
            // cast rather than an exception.
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <summary>
        /// Starts the same request without blocking; callback runs when it completes, and
        /// asyncState is handed back through the IAsyncResult.
        /// </summary>
        public System.IAsyncResult BeginGetUserStatus(long lngOrganizationSys, string strOrganizationKey, long lngUserSys, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetUserStatus", new object[] {
                        lngOrganizationSys,
                        strOrganizationKey,
                        lngUserSys}, callback, asyncState);
        }
        
        /// <summary>
        /// Must be given the IAsyncResult from BeginGetUserStatus; a fault raised by the call
        /// surfaces here rather than at Begin.
        /// </summary>
        public System.Data.DataSet EndGetUserStatus(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <summary>
        /// Same wrapped literal shape as GetUserStatus, with only the organization pair as
        /// parameters.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("EIOBoardWebService/GetUsers", RequestNamespace="EIOBoardWebService", ResponseNamespace="EIOBoardWebService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet GetUsers(long lngOrganizationSys, string strOrganizationKey) {
            object[] results = this.Invoke("GetUsers", new object[] {
                        lngOrganizationSys,
                        strOrganizationKey});
            return ((System.Data.DataSet)(results[0]));
        }
        
        public System.IAsyncResult BeginGetUsers(long lngOrganizationSys, string strOrganizationKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetUsers", new object[] {
                        lngOrganizationSys,
                        strOrganizationKey}, callback, asyncState);
        }
        
        public System.Data.DataSet EndGetUsers(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Data.DataSet)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("EIOBoardWebService/GetStatuses", RequestNamespace="EIOBoardWebService", ResponseNamespace="EIOBoardWebService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet GetStatuses(long lngOrganizationSys, string strOrganizationKey) {
            object[] results = this.Invoke("GetStatuses", new object[] {
                        lngOrganizationSys,
                        strOrganizationKey});
            return ((System.Data.DataSet)(results[0]));
        }
        
        public System.IAsyncResult BeginGetStatuses(long lngOrganizationSys, string strOrganizationKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetStatuses", new object[] {
                        lngOrganizationSys,
                        strOrganizationKey}, callback, asyncState);
        }
        
        public System.Data.DataSet EndGetStatuses(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Data.DataSet)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("EIOBoardWebService/UpdateUserStatus", RequestNamespace="EIOBoardWebService", ResponseNamespace="EIOBoardWebService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateUserStatus(long lngOrganizationSys, string strOrganizationKey, long lngUpdatedByUserSys, long lngUserSys, long lngStatusSys, string strReturningDate, string strReturningTime, string strComment) {
            // Arguments are sent in this order, matching the signature; the returning date and
            // time travel as strings exactly as given, with no formatting on this side.
            object[] results = this.Invoke("UpdateUserStatus", new object[] {
                        lngOrganizationSys,
                        strOrganizationKey,
                        lngUpdatedByUserSys,
                        lngUserSys,
                        lngStatusSys,
                        strReturningDate,
                        strReturningTime,
                        strComment});
            // Unboxing to bool means a null or non-boolean result throws instead of returning
            // false.
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginUpdateUserStatus(long lngOrganizationSys, string strOrganizationKey, long lngUpdatedByUserSys, long lngUserSys, long lngStatusSys, string strReturningDate, string strReturningTime, string strComment, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateUserStatus", new object[] {
                        lngOrganizationSys,
                        strOrganizationKey,
                        lngUpdatedByUserSys,
                        lngUserSys,
                        lngStatusSys,
                        strReturningDate,
                        strReturningTime,
                        strComment}, callback, asyncState);
        }
        
        /// <summary>
        /// Pairs with BeginUpdateUserStatus; the bool comes from the same results[0] unboxing as
        /// the blocking form.
        /// </summary>
        public bool EndUpdateUserStatus(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// base64Binary makes the byte array travel as base64 text inside the XML element, both for
        /// the argument and for the return value set on the next line.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("EIOBoardWebService/SQLLoadData", RequestNamespace="EIOBoardWebService", ResponseNamespace="EIOBoardWebService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] SQLLoadData([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] bytSQLString) {
            // The array is passed through untouched; DAWebService encrypts it before this call and
            // decrypts the returned bytes after.
            object[] results = this.Invoke("SQLLoadData", new object[] {
                        bytSQLString});
            return ((byte[])(results[0]));
        }
        
        public System.IAsyncResult BeginSQLLoadData(byte[] bytSQLString, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SQLLoadData", new object[] {
                        bytSQLString}, callback, asyncState);
        }
        
        public byte[] EndSQLLoadData(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((byte[])(results[0]));
        }
        
        /// <summary>
        /// Only the argument carries the base64Binary mapping here, since the return value is a
        /// plain bool.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("EIOBoardWebService/SQLRunCommand", RequestNamespace="EIOBoardWebService", ResponseNamespace="EIOBoardWebService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SQLRunCommand([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] bytSQLString) {
            // DAWebService.ExecuteSQLFromWeb passes this bool straight back to its caller.
            object[] results = this.Invoke("SQLRunCommand", new object[] {
                        bytSQLString});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginSQLRunCommand(byte[] bytSQLString, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SQLRunCommand", new object[] {
                        bytSQLString}, callback, asyncState);
        }
        
        public bool EndSQLRunCommand(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
    }
}
