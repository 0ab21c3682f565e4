namespace RenmeRa.NorviRio.OutlookService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class OutlookClient : System.ServiceModel.ClientBase<Outlook>, Outlook {
        
        private System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate onBegincheckVersion3Delegate;
        
        private System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate onEndcheckVersion3Delegate;
        
        private System.Threading.SendOrPostCallback oncheckVersion3CompletedDelegate;
        
        private System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate onBeginregister4Delegate;
        
        private System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate onEndregister4Delegate;
        
        private System.Threading.SendOrPostCallback onregister4CompletedDelegate;
        
        private System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate onBeginregister3Delegate;
        
        private System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate onEndregister3Delegate;
        
        private System.Threading.SendOrPostCallback onregister3CompletedDelegate;
        
        private System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate onBeginregister2Delegate;
        
        private System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate onEndregister2Delegate;
        
        private System.Threading.SendOrPostCallback onregister2CompletedDelegate;
        
        private System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate onBeginsentRegisteredEmailAgain2Delegate;
        
        private System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate onEndsentRegisteredEmailAgain2Delegate;
        
        private System.Threading.SendOrPostCallback onsentRegisteredEmailAgain2CompletedDelegate;
        
        private System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate onBegintransferLicence3Delegate;
        
        private System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate onEndtransferLicence3Delegate;
        
        private System.Threading.SendOrPostCallback ontransferLicence3CompletedDelegate;
        
        private System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate onBegintransferLicence4Delegate;
        
        private System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate onEndtransferLicence4Delegate;
        
        private System.Threading.SendOrPostCallback ontransferLicence4CompletedDelegate;
        
        private System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate onBegintransferLicence2Delegate;
        
        private System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate onEndtransferLicence2Delegate;
        
        private System.Threading.SendOrPostCallback ontransferLicence2CompletedDelegate;
        
        private System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate onBeginlogin3Delegate;
        
        private System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate onEndlogin3Delegate;
        
        private System.Threading.SendOrPostCallback onlogin3CompletedDelegate;
        
        private System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate onBeginlogin2Delegate;
        
        private System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate onEndlogin2Delegate;
        
        private System.Threading.SendOrPostCallback onlogin2CompletedDelegate;
        
        private System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate onBeginlogFeedback2Delegate;
        
        private System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate onEndlogFeedback2Delegate;
        
        private System.Threading.SendOrPostCallback onlogFeedback2CompletedDelegate;
        
        private System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate onBeginuploadGzipLog2Delegate;
        
        private System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate onEnduploadGzipLog2Delegate;
        
        private System.Threading.SendOrPostCallback onuploadGzipLog2CompletedDelegate;
        
        private System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate onBeginuploadLog2Delegate;
        
        private System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate onEnduploadLog2Delegate;
        
        private System.Threading.SendOrPostCallback onuploadLog2CompletedDelegate;
        
        private System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate onBeginlogActivity2Delegate;
        
        private System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate onEndlogActivity2Delegate;
        
        private System.Threading.SendOrPostCallback onlogActivity2CompletedDelegate;

        private System.EventHandler<checkVersion3CompletedEventArgs> checkVersion3CompletedHandler;
        
        private System.EventHandler<register4CompletedEventArgs> register4CompletedHandler;
        
        private System.EventHandler<register3CompletedEventArgs> register3CompletedHandler;
        
        private System.EventHandler<register2CompletedEventArgs> register2CompletedHandler;
        
        private System.EventHandler<sentRegisteredEmailAgain2CompletedEventArgs> sentRegisteredEmailAgain2CompletedHandler;
        
        private System.EventHandler<transferLicence3CompletedEventArgs> transferLicence3CompletedHandler;
        
        private System.EventHandler<transferLicence4CompletedEventArgs> transferLicence4CompletedHandler;
        
        private System.EventHandler<transferLicence2CompletedEventArgs> transferLicence2CompletedHandler;
        
        private System.EventHandler<login3CompletedEventArgs> login3CompletedHandler;
        
        private System.EventHandler<login2CompletedEventArgs> login2CompletedHandler;
        
        private System.EventHandler<logFeedback2CompletedEventArgs> logFeedback2CompletedHandler;
        
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> uploadGzipLog2CompletedHandler;
        
        private System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> uploadLog2CompletedHandler;
        
        private System.EventHandler<logActivity2CompletedEventArgs> logActivity2CompletedHandler;
        
        public OutlookClient() {
        }
        
        public OutlookClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public OutlookClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public OutlookClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public OutlookClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public event System.EventHandler<checkVersion3CompletedEventArgs> checkVersion3Completed {
            add {
                System.EventHandler<checkVersion3CompletedEventArgs> inval = checkVersion3CompletedHandler;
                System.EventHandler<checkVersion3CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<checkVersion3CompletedEventArgs> subtotal = ((System.EventHandler<checkVersion3CompletedEventArgs>)(System.Delegate.Combine(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref checkVersion3CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
            remove {
                System.EventHandler<checkVersion3CompletedEventArgs> inval = checkVersion3CompletedHandler;
                System.EventHandler<checkVersion3CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<checkVersion3CompletedEventArgs> subtotal = ((System.EventHandler<checkVersion3CompletedEventArgs>)(System.Delegate.Remove(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref checkVersion3CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
        }
        
        public event System.EventHandler<register4CompletedEventArgs> register4Completed {
            add {
                System.EventHandler<register4CompletedEventArgs> inval = register4CompletedHandler;
                System.EventHandler<register4CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<register4CompletedEventArgs> subtotal = ((System.EventHandler<register4CompletedEventArgs>)(System.Delegate.Combine(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref register4CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
            remove {
                System.EventHandler<register4CompletedEventArgs> inval = register4CompletedHandler;
                System.EventHandler<register4CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<register4CompletedEventArgs> subtotal = ((System.EventHandler<register4CompletedEventArgs>)(System.Delegate.Remove(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref register4CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
        }
        
        public event System.EventHandler<register3CompletedEventArgs> register3Completed {
            add {
                System.EventHandler<register3CompletedEventArgs> inval = register3CompletedHandler;
                System.EventHandler<register3CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<register3CompletedEventArgs> subtotal = ((System.EventHandler<register3CompletedEventArgs>)(System.Delegate.Combine(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref register3CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
            remove {
                System.EventHandler<register3CompletedEventArgs> inval = register3CompletedHandler;
                System.EventHandler<register3CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<register3CompletedEventArgs> subtotal = ((System.EventHandler<register3CompletedEventArgs>)(System.Delegate.Remove(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref register3CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
        }
        
        public event System.EventHandler<register2CompletedEventArgs> register2Completed {
            add {
                System.EventHandler<register2CompletedEventArgs> inval = register2CompletedHandler;
                System.EventHandler<register2CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<register2CompletedEventArgs> subtotal = ((System.EventHandler<register2CompletedEventArgs>)(System.Delegate.Combine(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref register2CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
            remove {
                System.EventHandler<register2CompletedEventArgs> inval = register2CompletedHandler;
                System.EventHandler<register2CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<register2CompletedEventArgs> subtotal = ((System.EventHandler<register2CompletedEventArgs>)(System.Delegate.Remove(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref register2CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
        }
        
        public event System.EventHandler<sentRegisteredEmailAgain2CompletedEventArgs> sentRegisteredEmailAgain2Completed {
            add {
                System.EventHandler<sentRegisteredEmailAgain2CompletedEventArgs> inval = sentRegisteredEmailAgain2CompletedHandler;
                System.EventHandler<sentRegisteredEmailAgain2CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<sentRegisteredEmailAgain2CompletedEventArgs> subtotal = ((System.EventHandler<sentRegisteredEmailAgain2CompletedEventArgs>)(System.Delegate.Combine(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref sentRegisteredEmailAgain2CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
            remove {
                System.EventHandler<sentRegisteredEmailAgain2CompletedEventArgs> inval = sentRegisteredEmailAgain2CompletedHandler;
                System.EventHandler<sentRegisteredEmailAgain2CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<sentRegisteredEmailAgain2CompletedEventArgs> subtotal = ((System.EventHandler<sentRegisteredEmailAgain2CompletedEventArgs>)(System.Delegate.Remove(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref sentRegisteredEmailAgain2CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
        }
        
        public event System.EventHandler<transferLicence3CompletedEventArgs> transferLicence3Completed {
            add {
                System.EventHandler<transferLicence3CompletedEventArgs> inval = transferLicence3CompletedHandler;
                System.EventHandler<transferLicence3CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<transferLicence3CompletedEventArgs> subtotal = ((System.EventHandler<transferLicence3CompletedEventArgs>)(System.Delegate.Combine(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref transferLicence3CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
            remove {
                System.EventHandler<transferLicence3CompletedEventArgs> inval = transferLicence3CompletedHandler;
                System.EventHandler<transferLicence3CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<transferLicence3CompletedEventArgs> subtotal = ((System.EventHandler<transferLicence3CompletedEventArgs>)(System.Delegate.Remove(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref transferLicence3CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
        }
        
        public event System.EventHandler<transferLicence4CompletedEventArgs> transferLicence4Completed {
            add {
                System.EventHandler<transferLicence4CompletedEventArgs> inval = transferLicence4CompletedHandler;
                System.EventHandler<transferLicence4CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<transferLicence4CompletedEventArgs> subtotal = ((System.EventHandler<transferLicence4CompletedEventArgs>)(System.Delegate.Combine(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref transferLicence4CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
            remove {
                System.EventHandler<transferLicence4CompletedEventArgs> inval = transferLicence4CompletedHandler;
                System.EventHandler<transferLicence4CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<transferLicence4CompletedEventArgs> subtotal = ((System.EventHandler<transferLicence4CompletedEventArgs>)(System.Delegate.Remove(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref transferLicence4CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
        }
        
        public event System.EventHandler<transferLicence2CompletedEventArgs> transferLicence2Completed {
            add {
                System.EventHandler<transferLicence2CompletedEventArgs> inval = transferLicence2CompletedHandler;
                System.EventHandler<transferLicence2CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<transferLicence2CompletedEventArgs> subtotal = ((System.EventHandler<transferLicence2CompletedEventArgs>)(System.Delegate.Combine(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref transferLicence2CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
            remove {
                System.EventHandler<transferLicence2CompletedEventArgs> inval = transferLicence2CompletedHandler;
                System.EventHandler<transferLicence2CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<transferLicence2CompletedEventArgs> subtotal = ((System.EventHandler<transferLicence2CompletedEventArgs>)(System.Delegate.Remove(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref transferLicence2CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
        }
        
        public event System.EventHandler<login3CompletedEventArgs> login3Completed {
            add {
                System.EventHandler<login3CompletedEventArgs> inval = login3CompletedHandler;
                System.EventHandler<login3CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<login3CompletedEventArgs> subtotal = ((System.EventHandler<login3CompletedEventArgs>)(System.Delegate.Combine(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref login3CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
            remove {
                System.EventHandler<login3CompletedEventArgs> inval = login3CompletedHandler;
                System.EventHandler<login3CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<login3CompletedEventArgs> subtotal = ((System.EventHandler<login3CompletedEventArgs>)(System.Delegate.Remove(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref login3CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
        }
        
        public event System.EventHandler<login2CompletedEventArgs> login2Completed {
            add {
                System.EventHandler<login2CompletedEventArgs> inval = login2CompletedHandler;
                System.EventHandler<login2CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<login2CompletedEventArgs> subtotal = ((System.EventHandler<login2CompletedEventArgs>)(System.Delegate.Combine(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref login2CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
            remove {
                System.EventHandler<login2CompletedEventArgs> inval = login2CompletedHandler;
                System.EventHandler<login2CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<login2CompletedEventArgs> subtotal = ((System.EventHandler<login2CompletedEventArgs>)(System.Delegate.Remove(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref login2CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
        }
        
        public event System.EventHandler<logFeedback2CompletedEventArgs> logFeedback2Completed {
            add {
                System.EventHandler<logFeedback2CompletedEventArgs> inval = logFeedback2CompletedHandler;
                System.EventHandler<logFeedback2CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<logFeedback2CompletedEventArgs> subtotal = ((System.EventHandler<logFeedback2CompletedEventArgs>)(System.Delegate.Combine(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref logFeedback2CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
            remove {
                System.EventHandler<logFeedback2CompletedEventArgs> inval = logFeedback2CompletedHandler;
                System.EventHandler<logFeedback2CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<logFeedback2CompletedEventArgs> subtotal = ((System.EventHandler<logFeedback2CompletedEventArgs>)(System.Delegate.Remove(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref logFeedback2CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
        }
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> uploadGzipLog2Completed {
            add {
                System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> inval = uploadGzipLog2CompletedHandler;
                System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> subtotal = ((System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs>)(System.Delegate.Combine(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref uploadGzipLog2CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
            remove {
                System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> inval = uploadGzipLog2CompletedHandler;
                System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> subtotal = ((System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs>)(System.Delegate.Remove(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref uploadGzipLog2CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
        }
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> uploadLog2Completed {
            add {
                System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> inval = uploadLog2CompletedHandler;
                System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> subtotal = ((System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs>)(System.Delegate.Combine(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref uploadLog2CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
            remove {
                System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> inval = uploadLog2CompletedHandler;
                System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> subtotal = ((System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs>)(System.Delegate.Remove(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref uploadLog2CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
        }
        
        public event System.EventHandler<logActivity2CompletedEventArgs> logActivity2Completed {
            add {
                System.EventHandler<logActivity2CompletedEventArgs> inval = logActivity2CompletedHandler;
                System.EventHandler<logActivity2CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<logActivity2CompletedEventArgs> subtotal = ((System.EventHandler<logActivity2CompletedEventArgs>)(System.Delegate.Combine(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref logActivity2CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
            remove {
                System.EventHandler<logActivity2CompletedEventArgs> inval = logActivity2CompletedHandler;
                System.EventHandler<logActivity2CompletedEventArgs> outval;
                do {
                    outval = inval;
                    System.EventHandler<logActivity2CompletedEventArgs> subtotal = ((System.EventHandler<logActivity2CompletedEventArgs>)(System.Delegate.Remove(outval, value)));
                    inval = System.Threading.Interlocked.CompareExchange(ref logActivity2CompletedHandler, subtotal, outval);
                } while ((inval != outval));
            }
        }
        
        public VersionResponse checkVersion3(string addinVersion, string clientVersion, string osVersion, string localeAsString) {
            return base.Channel.checkVersion3(addinVersion, clientVersion, osVersion, localeAsString);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegincheckVersion3(string addinVersion, string clientVersion, string osVersion, string localeAsString, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegincheckVersion3(addinVersion, clientVersion, osVersion, localeAsString, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public VersionResponse EndcheckVersion3(System.IAsyncResult result) {
            return base.Channel.EndcheckVersion3(result);
        }
        
        private System.IAsyncResult OnBegincheckVersion3(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string addinVersion = ((string)(inValues[0]));
            string clientVersion = ((string)(inValues[1]));
            string osVersion = ((string)(inValues[2]));
            string localeAsString = ((string)(inValues[3]));
            return this.BegincheckVersion3(addinVersion, clientVersion, osVersion, localeAsString, callback, asyncState);
        }
        
        private object[] OnEndcheckVersion3(System.IAsyncResult result) {
            VersionResponse retVal = this.EndcheckVersion3(result);
            return new object[] {
                    retVal};
        }
        
        private void OncheckVersion3Completed(object state) {
            if ((this.checkVersion3CompletedHandler != null)) {
                System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs)(state));
                this.checkVersion3CompletedHandler(this, new checkVersion3CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void checkVersion3Async(string addinVersion, string clientVersion, string osVersion, string localeAsString) {
            this.checkVersion3Async(addinVersion, clientVersion, osVersion, localeAsString, null);
        }
        
        public void checkVersion3Async(string addinVersion, string clientVersion, string osVersion, string localeAsString, object userState) {
            if ((this.onBegincheckVersion3Delegate == null)) {
                this.onBegincheckVersion3Delegate = new System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate(this.OnBegincheckVersion3);
            }
            if ((this.onEndcheckVersion3Delegate == null)) {
                this.onEndcheckVersion3Delegate = new System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate(this.OnEndcheckVersion3);
            }
            if ((this.oncheckVersion3CompletedDelegate == null)) {
                this.oncheckVersion3CompletedDelegate = new System.Threading.SendOrPostCallback(this.OncheckVersion3Completed);
            }
            this.InvokeAsync(this.onBegincheckVersion3Delegate, new object[] {
                        addinVersion,
                        clientVersion,
                        osVersion,
                        localeAsString}, this.onEndcheckVersion3Delegate, this.oncheckVersion3CompletedDelegate, userState);
        }
        
        public RegisterResponse2 register4(string mailAddress, string serialNumber, string addinVersion, string clientVersion, string osVersion, string localeAsString) {
            return base.Channel.register4(mailAddress, serialNumber, addinVersion, clientVersion, osVersion, localeAsString);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult Beginregister4(string mailAddress, string serialNumber, string addinVersion, string clientVersion, string osVersion, string localeAsString, System.AsyncCallback callback, object asyncState) {
            return base.Channel.Beginregister4(mailAddress, serialNumber, addinVersion, clientVersion, osVersion, localeAsString, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RegisterResponse2 Endregister4(System.IAsyncResult result) {
            return base.Channel.Endregister4(result);
        }
        
        private System.IAsyncResult OnBeginregister4(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string mailAddress = ((string)(inValues[0]));
            string serialNumber = ((string)(inValues[1]));
            string addinVersion = ((string)(inValues[2]));
            string clientVersion = ((string)(inValues[3]));
            string osVersion = ((string)(inValues[4]));
            string localeAsString = ((string)(inValues[5]));
            return this.Beginregister4(mailAddress, serialNumber, addinVersion, clientVersion, osVersion, localeAsString, callback, asyncState);
        }
        
        private object[] OnEndregister4(System.IAsyncResult result) {
            RegisterResponse2 retVal = this.Endregister4(result);
            return new object[] {
                    retVal};
        }
        
        private void Onregister4Completed(object state) {
            if ((this.register4CompletedHandler != null)) {
                System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs)(state));
                this.register4CompletedHandler(this, new register4CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void register4Async(string mailAddress, string serialNumber, string addinVersion, string clientVersion, string osVersion, string localeAsString) {
            this.register4Async(mailAddress, serialNumber, addinVersion, clientVersion, osVersion, localeAsString, null);
        }
        
        public void register4Async(string mailAddress, string serialNumber, string addinVersion, string clientVersion, string osVersion, string localeAsString, object userState) {
            if ((this.onBeginregister4Delegate == null)) {
                this.onBeginregister4Delegate = new System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate(this.OnBeginregister4);
            }
            if ((this.onEndregister4Delegate == null)) {
                this.onEndregister4Delegate = new System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate(this.OnEndregister4);
            }
            if ((this.onregister4CompletedDelegate == null)) {
                this.onregister4CompletedDelegate = new System.Threading.SendOrPostCallback(this.Onregister4Completed);
            }
            this.InvokeAsync(this.onBeginregister4Delegate, new object[] {
                        mailAddress,
                        serialNumber,
                        addinVersion,
                        clientVersion,
                        osVersion,
                        localeAsString}, this.onEndregister4Delegate, this.onregister4CompletedDelegate, userState);
        }
        
        public RegisterResponse register3(string mailAddress, string serialNumber, string addinVersion, string clientVersion, string osVersion, string localeAsString) {
            return base.Channel.register3(mailAddress, serialNumber, addinVersion, clientVersion, osVersion, localeAsString);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult Beginregister3(string mailAddress, string serialNumber, string addinVersion, string clientVersion, string osVersion, string localeAsString, System.AsyncCallback callback, object asyncState) {
            return base.Channel.Beginregister3(mailAddress, serialNumber, addinVersion, clientVersion, osVersion, localeAsString, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RegisterResponse Endregister3(System.IAsyncResult result) {
            return base.Channel.Endregister3(result);
        }
        
        private System.IAsyncResult OnBeginregister3(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string mailAddress = ((string)(inValues[0]));
            string serialNumber = ((string)(inValues[1]));
            string addinVersion = ((string)(inValues[2]));
            string clientVersion = ((string)(inValues[3]));
            string osVersion = ((string)(inValues[4]));
            string localeAsString = ((string)(inValues[5]));
            return this.Beginregister3(mailAddress, serialNumber, addinVersion, clientVersion, osVersion, localeAsString, callback, asyncState);
        }
        
        private object[] OnEndregister3(System.IAsyncResult result) {
            RegisterResponse retVal = this.Endregister3(result);
            return new object[] {
                    retVal};
        }
        
        private void Onregister3Completed(object state) {
            if ((this.register3CompletedHandler != null)) {
                System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs)(state));
                this.register3CompletedHandler(this, new register3CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void register3Async(string mailAddress, string serialNumber, string addinVersion, string clientVersion, string osVersion, string localeAsString) {
            this.register3Async(mailAddress, serialNumber, addinVersion, clientVersion, osVersion, localeAsString, null);
        }
        
        public void register3Async(string mailAddress, string serialNumber, string addinVersion, string clientVersion, string osVersion, string localeAsString, object userState) {
            if ((this.onBeginregister3Delegate == null)) {
                this.onBeginregister3Delegate = new System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate(this.OnBeginregister3);
            }
            if ((this.onEndregister3Delegate == null)) {
                this.onEndregister3Delegate = new System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate(this.OnEndregister3);
            }
            if ((this.onregister3CompletedDelegate == null)) {
                this.onregister3CompletedDelegate = new System.Threading.SendOrPostCallback(this.Onregister3Completed);
            }
            this.InvokeAsync(this.onBeginregister3Delegate, new object[] {
                        mailAddress,
                        serialNumber,
                        addinVersion,
                        clientVersion,
                        osVersion,
                        localeAsString}, this.onEndregister3Delegate, this.onregister3CompletedDelegate, userState);
        }
        
        public RegisterResponse register2(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale) {
            return base.Channel.register2(mailAddress, serialNumber, outlookVersion, windowsVersion, locale);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult Beginregister2(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale, System.AsyncCallback callback, object asyncState) {
            return base.Channel.Beginregister2(mailAddress, serialNumber, outlookVersion, windowsVersion, locale, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RegisterResponse Endregister2(System.IAsyncResult result) {
            return base.Channel.Endregister2(result);
        }
        
        private System.IAsyncResult OnBeginregister2(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string mailAddress = ((string)(inValues[0]));
            string serialNumber = ((string)(inValues[1]));
            string outlookVersion = ((string)(inValues[2]));
            string windowsVersion = ((string)(inValues[3]));
            string locale = ((string)(inValues[4]));
            return this.Beginregister2(mailAddress, serialNumber, outlookVersion, windowsVersion, locale, callback, asyncState);
        }
        
        private object[] OnEndregister2(System.IAsyncResult result) {
            RegisterResponse retVal = this.Endregister2(result);
            return new object[] {
                    retVal};
        }
        
        private void Onregister2Completed(object state) {
            if ((this.register2CompletedHandler != null)) {
                System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs)(state));
                this.register2CompletedHandler(this, new register2CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void register2Async(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale) {
            this.register2Async(mailAddress, serialNumber, outlookVersion, windowsVersion, locale, null);
        }
        
        public void register2Async(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale, object userState) {
            if ((this.onBeginregister2Delegate == null)) {
                this.onBeginregister2Delegate = new System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate(this.OnBeginregister2);
            }
            if ((this.onEndregister2Delegate == null)) {
                this.onEndregister2Delegate = new System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate(this.OnEndregister2);
            }
            if ((this.onregister2CompletedDelegate == null)) {
                this.onregister2CompletedDelegate = new System.Threading.SendOrPostCallback(this.Onregister2Completed);
            }
            this.InvokeAsync(this.onBeginregister2Delegate, new object[] {
                        mailAddress,
                        serialNumber,
                        outlookVersion,
                        windowsVersion,
                        locale}, this.onEndregister2Delegate, this.onregister2CompletedDelegate, userState);
        }
        
        public bool sentRegisteredEmailAgain2(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale) {
            return base.Channel.sentRegisteredEmailAgain2(mailAddress, serialNumber, outlookVersion, windowsVersion, locale);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginsentRegisteredEmailAgain2(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginsentRegisteredEmailAgain2(mailAddress, serialNumber, outlookVersion, windowsVersion, locale, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool EndsentRegisteredEmailAgain2(System.IAsyncResult result) {
            return base.Channel.EndsentRegisteredEmailAgain2(result);
        }
        
        private System.IAsyncResult OnBeginsentRegisteredEmailAgain2(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string mailAddress = ((string)(inValues[0]));
            string serialNumber = ((string)(inValues[1]));
            string outlookVersion = ((string)(inValues[2]));
            string windowsVersion = ((string)(inValues[3]));
            string locale = ((string)(inValues[4]));
            return this.BeginsentRegisteredEmailAgain2(mailAddress, serialNumber, outlookVersion, windowsVersion, locale, callback, asyncState);
        }
        
        private object[] OnEndsentRegisteredEmailAgain2(System.IAsyncResult result) {
            bool retVal = this.EndsentRegisteredEmailAgain2(result);
            return new object[] {
                    retVal};
        }
        
        private void OnsentRegisteredEmailAgain2Completed(object state) {
            if ((this.sentRegisteredEmailAgain2CompletedHandler != null)) {
                System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs)(state));
                this.sentRegisteredEmailAgain2CompletedHandler(this, new sentRegisteredEmailAgain2CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void sentRegisteredEmailAgain2Async(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale) {
            this.sentRegisteredEmailAgain2Async(mailAddress, serialNumber, outlookVersion, windowsVersion, locale, null);
        }
        
        public void sentRegisteredEmailAgain2Async(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale, object userState) {
            if ((this.onBeginsentRegisteredEmailAgain2Delegate == null)) {
                this.onBeginsentRegisteredEmailAgain2Delegate = new System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate(this.OnBeginsentRegisteredEmailAgain2);
            }
            if ((this.onEndsentRegisteredEmailAgain2Delegate == null)) {
                this.onEndsentRegisteredEmailAgain2Delegate = new System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate(this.OnEndsentRegisteredEmailAgain2);
            }
            if ((this.onsentRegisteredEmailAgain2CompletedDelegate == null)) {
                this.onsentRegisteredEmailAgain2CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnsentRegisteredEmailAgain2Completed);
            }
            this.InvokeAsync(this.onBeginsentRegisteredEmailAgain2Delegate, new object[] {
                        mailAddress,
                        serialNumber,
                        outlookVersion,
                        windowsVersion,
                        locale}, this.onEndsentRegisteredEmailAgain2Delegate, this.onsentRegisteredEmailAgain2CompletedDelegate, userState);
        }
        
        public bool transferLicence3(string mailAddress, string serialNumber, string addinVersion, string outlookVersion, string windowsVersion, string locale) {
            return base.Channel.transferLicence3(mailAddress, serialNumber, addinVersion, outlookVersion, windowsVersion, locale);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegintransferLicence3(string mailAddress, string serialNumber, string addinVersion, string outlookVersion, string windowsVersion, string locale, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegintransferLicence3(mailAddress, serialNumber, addinVersion, outlookVersion, windowsVersion, locale, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool EndtransferLicence3(System.IAsyncResult result) {
            return base.Channel.EndtransferLicence3(result);
        }
        
        private System.IAsyncResult OnBegintransferLicence3(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string mailAddress = ((string)(inValues[0]));
            string serialNumber = ((string)(inValues[1]));
            string addinVersion = ((string)(inValues[2]));
            string outlookVersion = ((string)(inValues[3]));
            string windowsVersion = ((string)(inValues[4]));
            string locale = ((string)(inValues[5]));
            return this.BegintransferLicence3(mailAddress, serialNumber, addinVersion, outlookVersion, windowsVersion, locale, callback, asyncState);
        }
        
        private object[] OnEndtransferLicence3(System.IAsyncResult result) {
            bool retVal = this.EndtransferLicence3(result);
            return new object[] {
                    retVal};
        }
        
        private void OntransferLicence3Completed(object state) {
            if ((this.transferLicence3CompletedHandler != null)) {
                System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs)(state));
                this.transferLicence3CompletedHandler(this, new transferLicence3CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void transferLicence3Async(string mailAddress, string serialNumber, string addinVersion, string outlookVersion, string windowsVersion, string locale) {
            this.transferLicence3Async(mailAddress, serialNumber, addinVersion, outlookVersion, windowsVersion, locale, null);
        }
        
        public void transferLicence3Async(string mailAddress, string serialNumber, string addinVersion, string outlookVersion, string windowsVersion, string locale, object userState) {
            if ((this.onBegintransferLicence3Delegate == null)) {
                this.onBegintransferLicence3Delegate = new System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate(this.OnBegintransferLicence3);
            }
            if ((this.onEndtransferLicence3Delegate == null)) {
                this.onEndtransferLicence3Delegate = new System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate(this.OnEndtransferLicence3);
            }
            if ((this.ontransferLicence3CompletedDelegate == null)) {
                this.ontransferLicence3CompletedDelegate = new System.Threading.SendOrPostCallback(this.OntransferLicence3Completed);
            }
            this.InvokeAsync(this.onBegintransferLicence3Delegate, new object[] {
                        mailAddress,
                        serialNumber,
                        addinVersion,
                        outlookVersion,
                        windowsVersion,
                        locale}, this.onEndtransferLicence3Delegate, this.ontransferLicence3CompletedDelegate, userState);
        }
        
        public TransferLicenceResponse transferLicence4(string mailAddress, string serialNumber, string addinVersion, string outlookVersion, string windowsVersion, string locale) {
            return base.Channel.transferLicence4(mailAddress, serialNumber, addinVersion, outlookVersion, windowsVersion, locale);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegintransferLicence4(string mailAddress, string serialNumber, string addinVersion, string outlookVersion, string windowsVersion, string locale, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegintransferLicence4(mailAddress, serialNumber, addinVersion, outlookVersion, windowsVersion, locale, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public TransferLicenceResponse EndtransferLicence4(System.IAsyncResult result) {
            return base.Channel.EndtransferLicence4(result);
        }
        
        private System.IAsyncResult OnBegintransferLicence4(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string mailAddress = ((string)(inValues[0]));
            string serialNumber = ((string)(inValues[1]));
            string addinVersion = ((string)(inValues[2]));
            string outlookVersion = ((string)(inValues[3]));
            string windowsVersion = ((string)(inValues[4]));
            string locale = ((string)(inValues[5]));
            return this.BegintransferLicence4(mailAddress, serialNumber, addinVersion, outlookVersion, windowsVersion, locale, callback, asyncState);
        }
        
        private object[] OnEndtransferLicence4(System.IAsyncResult result) {
            TransferLicenceResponse retVal = this.EndtransferLicence4(result);
            return new object[] {
                    retVal};
        }
        
        private void OntransferLicence4Completed(object state) {
            if ((this.transferLicence4CompletedHandler != null)) {
                System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs)(state));
                this.transferLicence4CompletedHandler(this, new transferLicence4CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void transferLicence4Async(string mailAddress, string serialNumber, string addinVersion, string outlookVersion, string windowsVersion, string locale) {
            this.transferLicence4Async(mailAddress, serialNumber, addinVersion, outlookVersion, windowsVersion, locale, null);
        }
        
        public void transferLicence4Async(string mailAddress, string serialNumber, string addinVersion, string outlookVersion, string windowsVersion, string locale, object userState) {
            if ((this.onBegintransferLicence4Delegate == null)) {
                this.onBegintransferLicence4Delegate = new System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate(this.OnBegintransferLicence4);
            }
            if ((this.onEndtransferLicence4Delegate == null)) {
                this.onEndtransferLicence4Delegate = new System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate(this.OnEndtransferLicence4);
            }
            if ((this.ontransferLicence4CompletedDelegate == null)) {
                this.ontransferLicence4CompletedDelegate = new System.Threading.SendOrPostCallback(this.OntransferLicence4Completed);
            }
            this.InvokeAsync(this.onBegintransferLicence4Delegate, new object[] {
                        mailAddress,
                        serialNumber,
                        addinVersion,
                        outlookVersion,
                        windowsVersion,
                        locale}, this.onEndtransferLicence4Delegate, this.ontransferLicence4CompletedDelegate, userState);
        }
        
        public bool transferLicence2(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale) {
            return base.Channel.transferLicence2(mailAddress, serialNumber, outlookVersion, windowsVersion, locale);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegintransferLicence2(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegintransferLicence2(mailAddress, serialNumber, outlookVersion, windowsVersion, locale, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool EndtransferLicence2(System.IAsyncResult result) {
            return base.Channel.EndtransferLicence2(result);
        }
        
        private System.IAsyncResult OnBegintransferLicence2(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string mailAddress = ((string)(inValues[0]));
            string serialNumber = ((string)(inValues[1]));
            string outlookVersion = ((string)(inValues[2]));
            string windowsVersion = ((string)(inValues[3]));
            string locale = ((string)(inValues[4]));
            return this.BegintransferLicence2(mailAddress, serialNumber, outlookVersion, windowsVersion, locale, callback, asyncState);
        }
        
        private object[] OnEndtransferLicence2(System.IAsyncResult result) {
            bool retVal = this.EndtransferLicence2(result);
            return new object[] {
                    retVal};
        }
        
        private void OntransferLicence2Completed(object state) {
            if ((this.transferLicence2CompletedHandler != null)) {
                System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs)(state));
                this.transferLicence2CompletedHandler(this, new transferLicence2CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void transferLicence2Async(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale) {
            this.transferLicence2Async(mailAddress, serialNumber, outlookVersion, windowsVersion, locale, null);
        }
        
        public void transferLicence2Async(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale, object userState) {
            if ((this.onBegintransferLicence2Delegate == null)) {
                this.onBegintransferLicence2Delegate = new System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate(this.OnBegintransferLicence2);
            }
            if ((this.onEndtransferLicence2Delegate == null)) {
                this.onEndtransferLicence2Delegate = new System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate(this.OnEndtransferLicence2);
            }
            if ((this.ontransferLicence2CompletedDelegate == null)) {
                this.ontransferLicence2CompletedDelegate = new System.Threading.SendOrPostCallback(this.OntransferLicence2Completed);
            }
            this.InvokeAsync(this.onBegintransferLicence2Delegate, new object[] {
                        mailAddress,
                        serialNumber,
                        outlookVersion,
                        windowsVersion,
                        locale}, this.onEndtransferLicence2Delegate, this.ontransferLicence2CompletedDelegate, userState);
        }
        
        public LoginResponse login3(string mailAddress, string serialNumber, string accessKey, string addinVersion, string outlookVersion, string windowsVersion, string locale) {
            return base.Channel.login3(mailAddress, serialNumber, accessKey, addinVersion, outlookVersion, windowsVersion, locale);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult Beginlogin3(string mailAddress, string serialNumber, string accessKey, string addinVersion, string outlookVersion, string windowsVersion, string locale, System.AsyncCallback callback, object asyncState) {
            return base.Channel.Beginlogin3(mailAddress, serialNumber, accessKey, addinVersion, outlookVersion, windowsVersion, locale, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public LoginResponse Endlogin3(System.IAsyncResult result) {
            return base.Channel.Endlogin3(result);
        }
        
        private System.IAsyncResult OnBeginlogin3(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string mailAddress = ((string)(inValues[0]));
            string serialNumber = ((string)(inValues[1]));
            string accessKey = ((string)(inValues[2]));
            string addinVersion = ((string)(inValues[3]));
            string outlookVersion = ((string)(inValues[4]));
            string windowsVersion = ((string)(inValues[5]));
            string locale = ((string)(inValues[6]));
            return this.Beginlogin3(mailAddress, serialNumber, accessKey, addinVersion, outlookVersion, windowsVersion, locale, callback, asyncState);
        }
        
        private object[] OnEndlogin3(System.IAsyncResult result) {
            LoginResponse retVal = this.Endlogin3(result);
            return new object[] {
                    retVal};
        }
        
        private void Onlogin3Completed(object state) {
            if ((this.login3CompletedHandler != null)) {
                System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs)(state));
                this.login3CompletedHandler(this, new login3CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void login3Async(string mailAddress, string serialNumber, string accessKey, string addinVersion, string outlookVersion, string windowsVersion, string locale) {
            this.login3Async(mailAddress, serialNumber, accessKey, addinVersion, outlookVersion, windowsVersion, locale, null);
        }
        
        public void login3Async(string mailAddress, string serialNumber, string accessKey, string addinVersion, string outlookVersion, string windowsVersion, string locale, object userState) {
            if ((this.onBeginlogin3Delegate == null)) {
                this.onBeginlogin3Delegate = new System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate(this.OnBeginlogin3);
            }
            if ((this.onEndlogin3Delegate == null)) {
                this.onEndlogin3Delegate = new System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate(this.OnEndlogin3);
            }
            if ((this.onlogin3CompletedDelegate == null)) {
                this.onlogin3CompletedDelegate = new System.Threading.SendOrPostCallback(this.Onlogin3Completed);
            }
            this.InvokeAsync(this.onBeginlogin3Delegate, new object[] {
                        mailAddress,
                        serialNumber,
                        accessKey,
                        addinVersion,
                        outlookVersion,
                        windowsVersion,
                        locale}, this.onEndlogin3Delegate, this.onlogin3CompletedDelegate, userState);
        }
        
        public LoginResponse login2(string mailAddress, string serialNumber, string accessKey, string outlookVersion, string windowsVersion, string locale) {
            return base.Channel.login2(mailAddress, serialNumber, accessKey, outlookVersion, windowsVersion, locale);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult Beginlogin2(string mailAddress, string serialNumber, string accessKey, string outlookVersion, string windowsVersion, string locale, System.AsyncCallback callback, object asyncState) {
            return base.Channel.Beginlogin2(mailAddress, serialNumber, accessKey, outlookVersion, windowsVersion, locale, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public LoginResponse Endlogin2(System.IAsyncResult result) {
            return base.Channel.Endlogin2(result);
        }
        
        private System.IAsyncResult OnBeginlogin2(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string mailAddress = ((string)(inValues[0]));
            string serialNumber = ((string)(inValues[1]));
            string accessKey = ((string)(inValues[2]));
            string outlookVersion = ((string)(inValues[3]));
            string windowsVersion = ((string)(inValues[4]));
            string locale = ((string)(inValues[5]));
            return this.Beginlogin2(mailAddress, serialNumber, accessKey, outlookVersion, windowsVersion, locale, callback, asyncState);
        }
        
        private object[] OnEndlogin2(System.IAsyncResult result) {
            LoginResponse retVal = this.Endlogin2(result);
            return new object[] {
                    retVal};
        }
        
        private void Onlogin2Completed(object state) {
            if ((this.login2CompletedHandler != null)) {
                System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs)(state));
                this.login2CompletedHandler(this, new login2CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void login2Async(string mailAddress, string serialNumber, string accessKey, string outlookVersion, string windowsVersion, string locale) {
            this.login2Async(mailAddress, serialNumber, accessKey, outlookVersion, windowsVersion, locale, null);
        }
        
        public void login2Async(string mailAddress, string serialNumber, string accessKey, string outlookVersion, string windowsVersion, string locale, object userState) {
            if ((this.onBeginlogin2Delegate == null)) {
                this.onBeginlogin2Delegate = new System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate(this.OnBeginlogin2);
            }
            if ((this.onEndlogin2Delegate == null)) {
                this.onEndlogin2Delegate = new System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate(this.OnEndlogin2);
            }
            if ((this.onlogin2CompletedDelegate == null)) {
                this.onlogin2CompletedDelegate = new System.Threading.SendOrPostCallback(this.Onlogin2Completed);
            }
            this.InvokeAsync(this.onBeginlogin2Delegate, new object[] {
                        mailAddress,
                        serialNumber,
                        accessKey,
                        outlookVersion,
                        windowsVersion,
                        locale}, this.onEndlogin2Delegate, this.onlogin2CompletedDelegate, userState);
        }
        
        public long logFeedback2(string mailAddress, string accessToken, VCardFeedback vcardFeedback) {
            return base.Channel.logFeedback2(mailAddress, accessToken, vcardFeedback);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginlogFeedback2(string mailAddress, string accessToken, VCardFeedback vcardFeedback, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginlogFeedback2(mailAddress, accessToken, vcardFeedback, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public long EndlogFeedback2(System.IAsyncResult result) {
            return base.Channel.EndlogFeedback2(result);
        }
        
        private System.IAsyncResult OnBeginlogFeedback2(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string mailAddress = ((string)(inValues[0]));
            string accessToken = ((string)(inValues[1]));
            VCardFeedback vcardFeedback = ((VCardFeedback)(inValues[2]));
            return this.BeginlogFeedback2(mailAddress, accessToken, vcardFeedback, callback, asyncState);
        }
        
        private object[] OnEndlogFeedback2(System.IAsyncResult result) {
            long retVal = this.EndlogFeedback2(result);
            return new object[] {
                    retVal};
        }
        
        private void OnlogFeedback2Completed(object state) {
            if ((this.logFeedback2CompletedHandler != null)) {
                System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs)(state));
                this.logFeedback2CompletedHandler(this, new logFeedback2CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void logFeedback2Async(string mailAddress, string accessToken, VCardFeedback vcardFeedback) {
            this.logFeedback2Async(mailAddress, accessToken, vcardFeedback, null);
        }
        
        public void logFeedback2Async(string mailAddress, string accessToken, VCardFeedback vcardFeedback, object userState) {
            if ((this.onBeginlogFeedback2Delegate == null)) {
                this.onBeginlogFeedback2Delegate = new System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate(this.OnBeginlogFeedback2);
            }
            if ((this.onEndlogFeedback2Delegate == null)) {
                this.onEndlogFeedback2Delegate = new System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate(this.OnEndlogFeedback2);
            }
            if ((this.onlogFeedback2CompletedDelegate == null)) {
                this.onlogFeedback2CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnlogFeedback2Completed);
            }
            this.InvokeAsync(this.onBeginlogFeedback2Delegate, new object[] {
                        mailAddress,
                        accessToken,
                        vcardFeedback}, this.onEndlogFeedback2Delegate, this.onlogFeedback2CompletedDelegate, userState);
        }
        
        public void uploadGzipLog2(string mailAddress, string accessToken, byte[] gzipLog) {
            base.Channel.uploadGzipLog2(mailAddress, accessToken, gzipLog);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginuploadGzipLog2(string mailAddress, string accessToken, byte[] gzipLog, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginuploadGzipLog2(mailAddress, accessToken, gzipLog, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EnduploadGzipLog2(System.IAsyncResult result) {
            base.Channel.EnduploadGzipLog2(result);
        }
        
        private System.IAsyncResult OnBeginuploadGzipLog2(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string mailAddress = ((string)(inValues[0]));
            string accessToken = ((string)(inValues[1]));
            byte[] gzipLog = ((byte[])(inValues[2]));
            return this.BeginuploadGzipLog2(mailAddress, accessToken, gzipLog, callback, asyncState);
        }
        
        private object[] OnEnduploadGzipLog2(System.IAsyncResult result) {
            this.EnduploadGzipLog2(result);
            return null;
        }
        
        private void OnuploadGzipLog2Completed(object state) {
            if ((this.uploadGzipLog2CompletedHandler != null)) {
                System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs)(state));
                this.uploadGzipLog2CompletedHandler(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void uploadGzipLog2Async(string mailAddress, string accessToken, byte[] gzipLog) {
            this.uploadGzipLog2Async(mailAddress, accessToken, gzipLog, null);
        }
        
        public void uploadGzipLog2Async(string mailAddress, string accessToken, byte[] gzipLog, object userState) {
            if ((this.onBeginuploadGzipLog2Delegate == null)) {
                this.onBeginuploadGzipLog2Delegate = new System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate(this.OnBeginuploadGzipLog2);
            }
            if ((this.onEnduploadGzipLog2Delegate == null)) {
                this.onEnduploadGzipLog2Delegate = new System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate(this.OnEnduploadGzipLog2);
            }
            if ((this.onuploadGzipLog2CompletedDelegate == null)) {
                this.onuploadGzipLog2CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnuploadGzipLog2Completed);
            }
            this.InvokeAsync(this.onBeginuploadGzipLog2Delegate, new object[] {
                        mailAddress,
                        accessToken,
                        gzipLog}, this.onEnduploadGzipLog2Delegate, this.onuploadGzipLog2CompletedDelegate, userState);
        }
        
        public void uploadLog2(string mailAddress, string accessToken, string log) {
            base.Channel.uploadLog2(mailAddress, accessToken, log);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginuploadLog2(string mailAddress, string accessToken, string log, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginuploadLog2(mailAddress, accessToken, log, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EnduploadLog2(System.IAsyncResult result) {
            base.Channel.EnduploadLog2(result);
        }
        
        private System.IAsyncResult OnBeginuploadLog2(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string mailAddress = ((string)(inValues[0]));
            string accessToken = ((string)(inValues[1]));
            string log = ((string)(inValues[2]));
            return this.BeginuploadLog2(mailAddress, accessToken, log, callback, asyncState);
        }
        
        private object[] OnEnduploadLog2(System.IAsyncResult result) {
            this.EnduploadLog2(result);
            return null;
        }
        
        private void OnuploadLog2Completed(object state) {
            if ((this.uploadLog2CompletedHandler != null)) {
                System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs)(state));
                this.uploadLog2CompletedHandler(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void uploadLog2Async(string mailAddress, string accessToken, string log) {
            this.uploadLog2Async(mailAddress, accessToken, log, null);
        }
        
        public void uploadLog2Async(string mailAddress, string accessToken, string log, object userState) {
            if ((this.onBeginuploadLog2Delegate == null)) {
                this.onBeginuploadLog2Delegate = new System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate(this.OnBeginuploadLog2);
            }
            if ((this.onEnduploadLog2Delegate == null)) {
                this.onEnduploadLog2Delegate = new System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate(this.OnEnduploadLog2);
            }
            if ((this.onuploadLog2CompletedDelegate == null)) {
                this.onuploadLog2CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnuploadLog2Completed);
            }
            this.InvokeAsync(this.onBeginuploadLog2Delegate, new object[] {
                        mailAddress,
                        accessToken,
                        log}, this.onEnduploadLog2Delegate, this.onuploadLog2CompletedDelegate, userState);
        }
        
        public long logActivity2(string mailAddress, string accessToken, short activityType, string message) {
            return base.Channel.logActivity2(mailAddress, accessToken, activityType, message);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginlogActivity2(string mailAddress, string accessToken, short activityType, string message, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginlogActivity2(mailAddress, accessToken, activityType, message, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public long EndlogActivity2(System.IAsyncResult result) {
            return base.Channel.EndlogActivity2(result);
        }
        
        private System.IAsyncResult OnBeginlogActivity2(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string mailAddress = ((string)(inValues[0]));
            string accessToken = ((string)(inValues[1]));
            short activityType = ((short)(inValues[2]));
            string message = ((string)(inValues[3]));
            return this.BeginlogActivity2(mailAddress, accessToken, activityType, message, callback, asyncState);
        }
        
        private object[] OnEndlogActivity2(System.IAsyncResult result) {
            long retVal = this.EndlogActivity2(result);
            return new object[] {
                    retVal};
        }
        
        private void OnlogActivity2Completed(object state) {
            if ((this.logActivity2CompletedHandler != null)) {
                System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Outlook>.InvokeAsyncCompletedEventArgs)(state));
                this.logActivity2CompletedHandler(this, new logActivity2CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void logActivity2Async(string mailAddress, string accessToken, short activityType, string message) {
            this.logActivity2Async(mailAddress, accessToken, activityType, message, null);
        }
        
        public void logActivity2Async(string mailAddress, string accessToken, short activityType, string message, object userState) {
            if ((this.onBeginlogActivity2Delegate == null)) {
                this.onBeginlogActivity2Delegate = new System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate(this.OnBeginlogActivity2);
            }
            if ((this.onEndlogActivity2Delegate == null)) {
                this.onEndlogActivity2Delegate = new System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate(this.OnEndlogActivity2);
            }
            if ((this.onlogActivity2CompletedDelegate == null)) {
                this.onlogActivity2CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnlogActivity2Completed);
            }
            this.InvokeAsync(this.onBeginlogActivity2Delegate, new object[] {
                        mailAddress,
                        accessToken,
                        activityType,
                        message}, this.onEndlogActivity2Delegate, this.onlogActivity2CompletedDelegate, userState);
        }
        
        private int callsInFlight;
        
        private bool closeWhenCallsComplete;
        
        // The completed events are raised on the caller's synchronization context (Outlook's UI thread, where the
        // add-in's handlers show their dialogs), as .NET's ClientBase does; Mono's raises them on a pool thread.
        private new void InvokeAsync(System.ServiceModel.ClientBase<Outlook>.BeginOperationDelegate onBeginDelegate, object[] inValues, System.ServiceModel.ClientBase<Outlook>.EndOperationDelegate onEndDelegate, System.Threading.SendOrPostCallback onCompletedDelegate, object userState) {
            System.ComponentModel.AsyncOperation operation = System.ComponentModel.AsyncOperationManager.CreateOperation(userState);
            System.Threading.Interlocked.Increment(ref this.callsInFlight);
            base.InvokeAsync(onBeginDelegate, inValues, onEndDelegate, state => {
                operation.PostOperationCompleted(onCompletedDelegate, state);
                if (System.Threading.Interlocked.Decrement(ref this.callsInFlight) == 0 && this.closeWhenCallsComplete) {
                    this.CloseWhenCallsComplete();
                }
            }, userState);
        }
        
        /// <summary>Closes the client now, or once the asynchronous calls it started have completed: under Mono,
        /// Close cancels the calls still in flight.</summary>
        public void CloseWhenCallsComplete() {
            this.closeWhenCallsComplete = true;
            if (System.Threading.Volatile.Read(ref this.callsInFlight) > 0) {
                return;
            }
            if (this.State == System.ServiceModel.CommunicationState.Faulted) {
                this.Abort();
            }
            else if (this.State != System.ServiceModel.CommunicationState.Closed) {
                this.Close();
            }
        }
    }
}
