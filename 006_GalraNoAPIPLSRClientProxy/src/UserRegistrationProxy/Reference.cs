namespace GalraNo.API.PLSR.ClientProxy.UserRegistrationProxy {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/GalraNo.Mobile.PLSR.ClientSideWCF")]
    public enum RegistrationStatus {
        
        /// <remarks/>
        RegistrationSucceeded,
        
        /// <remarks/>
        EmailAlreadyUsed,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="BasicHttpBinding_IUserRegistrationService", Namespace="http://tempuri.org/")]
    public class UserRegistrationService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback RegisterUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback UnregisterUserOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public UserRegistrationService() {
            this.Url = global::GalraNo.API.PLSR.ClientProxy.Properties.Settings.Default.GalraNo_Mobile_PLSR_ClientProxy_UserRegistrationProxy_UserRegistrationService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event RegisterUserCompletedEventHandler RegisterUserCompleted;
        
        /// <remarks/>
        public event UnregisterUserCompletedEventHandler UnregisterUserCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IUserRegistrationService/RegisterUser", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RegisterUser(int userId, [System.Xml.Serialization.XmlIgnoreAttribute()] bool userIdSpecified, out RegistrationStatus RegisterUserResult, [System.Xml.Serialization.XmlIgnoreAttribute()] out bool RegisterUserResultSpecified) {
            object[] results = this.Invoke("RegisterUser", new object[] {
                        userId,
                        userIdSpecified});
            RegisterUserResult = ((RegistrationStatus)(results[0]));
            RegisterUserResultSpecified = ((bool)(results[1]));
        }
        
        /// <remarks/>
        public void RegisterUserAsync(int userId, bool userIdSpecified) {
            this.RegisterUserAsync(userId, userIdSpecified, null);
        }
        
        /// <remarks/>
        public void RegisterUserAsync(int userId, bool userIdSpecified, object userState) {
            if ((this.RegisterUserOperationCompleted == null)) {
                this.RegisterUserOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRegisterUserOperationCompleted);
            }
            this.InvokeAsync("RegisterUser", new object[] {
                        userId,
                        userIdSpecified}, this.RegisterUserOperationCompleted, userState);
        }
        
        private void OnRegisterUserOperationCompleted(object arg) {
            if ((this.RegisterUserCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RegisterUserCompleted(this, new RegisterUserCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IUserRegistrationService/UnregisterUser", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UnregisterUser(int userId, [System.Xml.Serialization.XmlIgnoreAttribute()] bool userIdSpecified) {
            this.Invoke("UnregisterUser", new object[] {
                        userId,
                        userIdSpecified});
        }
        
        /// <remarks/>
        public void UnregisterUserAsync(int userId, bool userIdSpecified) {
            this.UnregisterUserAsync(userId, userIdSpecified, null);
        }
        
        /// <remarks/>
        public void UnregisterUserAsync(int userId, bool userIdSpecified, object userState) {
            if ((this.UnregisterUserOperationCompleted == null)) {
                this.UnregisterUserOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUnregisterUserOperationCompleted);
            }
            this.InvokeAsync("UnregisterUser", new object[] {
                        userId,
                        userIdSpecified}, this.UnregisterUserOperationCompleted, userState);
        }
        
        private void OnUnregisterUserOperationCompleted(object arg) {
            if ((this.UnregisterUserCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UnregisterUserCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void RegisterUserCompletedEventHandler(object sender, RegisterUserCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RegisterUserCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal RegisterUserCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public RegistrationStatus RegisterUserResult {
            get {
                this.RaiseExceptionIfNecessary();
                return ((RegistrationStatus)(this.results[0]));
            }
        }
        
        /// <remarks/>
        public bool RegisterUserResultSpecified {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[1]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void UnregisterUserCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
