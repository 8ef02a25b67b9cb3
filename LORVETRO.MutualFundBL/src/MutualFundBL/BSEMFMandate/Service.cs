/*
 * Defines four data-contract message types, PasswordRequest, Response, MFAPIRequest and
 * ChildOrderRequest, that carry string values to and from a web service through the DataContract
 * serializer. Every type follows one pattern. Its values live in optional backing fields, and
 * public DataMember properties store a new value and raise PropertyChanged with the property's
 * name. An ExtensionData property keeps elements the type does not declare, so they survive a read
 * followed by a re-send. The types share no state, and properties can be set in any order.
 */
using LORVETRO.GenericBL;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace MutualFundBL.BSEMFMandate
{
    /// <summary>
    /// The serializer matches elements against the Name and Namespace given in DataContract, not
    /// the class name. Renaming the class leaves the wire format alone, but changing either
    /// argument stops this type from matching the service's messages.
    /// </summary>
    [Serializable]
    [DebuggerStepThrough, GeneratedCode("System.Runtime.Serialization", "4.0.0.0"), DataContract(Name="PasswordRequest", Namespace="http://schemas.datacontract.org/2004/07/StarMFWebService")]
    public class PasswordRequest : IExtensibleDataObject, INotifyPropertyChanged
    {
        /// <summary>
        /// NonSerialized keeps this out of binary serialization. The DataContract serializer fills
        /// and reads it through the ExtensionData property instead, holding elements that arrived
        /// but have no matching member here.
        /// </summary>
        [NonSerialized]
        private ExtensionDataObject extensionDataField;
        /// <summary>
        /// OptionalField lets the binary formatter read a stream that lacks this field without
        /// failing, leaving it null. Every string field in these types starts null until a setter
        /// or the serializer assigns it.
        /// </summary>
        [OptionalField]
        private string MemberIdField;
        [OptionalField]
        private string PassKeyField;
        [OptionalField]
        private string PasswordField;
        [OptionalField]
        private string RequestTypeField;
        [OptionalField]
        private string UserIdField;

        /// <summary>
        /// Raised by each DataMember property setter with that property's name. The ExtensionData
        /// setter raises nothing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the delegate to a local before testing it, so a handler removed on another thread
        /// between the check and the call cannot cause a null reference. With no subscribers the
        /// call does nothing.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Hidden from designer property grids. The serializer sets and reads it to carry unknown
        /// members through a round trip.
        /// </summary>
        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get => 
                this.extensionDataField;
            set => 
                this.extensionDataField = value;
        }

        /// <summary>
        /// DataMember sits on the property, so the serializer reads and writes through this getter
        /// and setter. The wire element name is the property name, so renaming the property changes
        /// what is sent.
        /// </summary>
        [DataMember]
        public string MemberId
        {
            get => 
                this.MemberIdField;
            set
            {
                // Compares references, not string contents. Assigning the same instance, or null
                // over null, raises nothing. An equal string held in a different instance is
                // stored and still raises PropertyChanged. Every setter in this file uses this
                // check.
                if (!object.ReferenceEquals(this.MemberIdField, value))
                {
                    this.MemberIdField = value;
                    this.RaisePropertyChanged("MemberId");
                }
            }
        }

        [DataMember]
        public string PassKey
        {
            get => 
                this.PassKeyField;
            set
            {
                if (!object.ReferenceEquals(this.PassKeyField, value))
                {
                    this.PassKeyField = value;
                    this.RaisePropertyChanged("PassKey");
                }
            }
        }

        /// <summary>
        /// Stored and sent exactly as assigned; this type applies no transformation to it.
        /// </summary>
        [DataMember]
        public string Password
        {
            get => 
                this.PasswordField;
            set
            {
                if (!object.ReferenceEquals(this.PasswordField, value))
                {
                    this.PasswordField = value;
                    this.RaisePropertyChanged("Password");
                }
            }
        }

        [DataMember]
        public string RequestType
        {
            get => 
                this.RequestTypeField;
            set
            {
                if (!object.ReferenceEquals(this.RequestTypeField, value))
                {
                    this.RequestTypeField = value;
                    this.RaisePropertyChanged("RequestType");
                }
            }
        }

        [DataMember]
        public string UserId
        {
            get => 
                this.UserIdField;
            set
            {
                if (!object.ReferenceEquals(this.UserIdField, value))
                {
                    this.UserIdField = value;
                    this.RaisePropertyChanged("UserId");
                }
            }
        }
    }
}

namespace MutualFundBL.BSEMFMandate
{
    /// <summary>
    /// Reply type with Filler, ResponseString and Status. With the same extension-data pattern, a
    /// reply carrying elements this type does not declare keeps them in ExtensionData.
    /// </summary>
    [Serializable]
    [DataContract(Name="Response", Namespace="http://schemas.datacontract.org/2004/07/StarMFWebService"), DebuggerStepThrough, GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class Response : IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;
        [OptionalField]
        private string FillerField;
        [OptionalField]
        private string ResponseStringField;
        [OptionalField]
        private string StatusField;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get => 
                this.extensionDataField;
            set => 
                this.extensionDataField = value;
        }

        [DataMember]
        public string Filler
        {
            get => 
                this.FillerField;
            set
            {
                if (!object.ReferenceEquals(this.FillerField, value))
                {
                    this.FillerField = value;
                    this.RaisePropertyChanged("Filler");
                }
            }
        }

        [DataMember]
        public string ResponseString
        {
            get => 
                this.ResponseStringField;
            set
            {
                if (!object.ReferenceEquals(this.ResponseStringField, value))
                {
                    this.ResponseStringField = value;
                    this.RaisePropertyChanged("ResponseString");
                }
            }
        }

        /// <summary>
        /// Status is a plain string; nothing here interprets or limits its values.
        /// </summary>
        [DataMember]
        public string Status
        {
            get => 
                this.StatusField;
            set
            {
                if (!object.ReferenceEquals(this.StatusField, value))
                {
                    this.StatusField = value;
                    this.RaisePropertyChanged("Status");
                }
            }
        }
    }
}

namespace MutualFundBL.BSEMFMandate
{
    /// <summary>
    /// Request type holding an encrypted password, a flag, a user id and param. It follows the same
    /// property and change-notification pattern as the other types.
    /// </summary>
    [Serializable]
    [DebuggerStepThrough, DataContract(Name="MFAPIRequest", Namespace="http://schemas.datacontract.org/2004/07/StarMFWebService"), GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class MFAPIRequest : IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;
        /// <summary>
        /// Holds whatever string the caller assigns; no encryption is done inside this type.
        /// </summary>
        [OptionalField]
        private string EncryptedPasswordField;
        [OptionalField]
        private string FlagField;
        [OptionalField]
        private string UserIdField;
        [OptionalField]
        private string paramField;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get => 
                this.extensionDataField;
            set => 
                this.extensionDataField = value;
        }

        [DataMember]
        public string EncryptedPassword
        {
            get => 
                this.EncryptedPasswordField;
            set
            {
                if (!object.ReferenceEquals(this.EncryptedPasswordField, value))
                {
                    this.EncryptedPasswordField = value;
                    this.RaisePropertyChanged("EncryptedPassword");
                }
            }
        }

        [DataMember]
        public string Flag
        {
            get => 
                this.FlagField;
            set
            {
                if (!object.ReferenceEquals(this.FlagField, value))
                {
                    this.FlagField = value;
                    this.RaisePropertyChanged("Flag");
                }
            }
        }

        [DataMember]
        public string UserId
        {
            get => 
                this.UserIdField;
            set
            {
                if (!object.ReferenceEquals(this.UserIdField, value))
                {
                    this.UserIdField = value;
                    this.RaisePropertyChanged("UserId");
                }
            }
        }

        /// <summary>
        /// The lower-case name is both the wire element name and the string passed to
        /// PropertyChanged. A rename must change the event string with it, or listeners keyed on
        /// the old name stop firing.
        /// </summary>
        [DataMember]
        public string param
        {
            get => 
                this.paramField;
            set
            {
                if (!object.ReferenceEquals(this.paramField, value))
                {
                    this.paramField = value;
                    this.RaisePropertyChanged("param");
                }
            }
        }
    }
}

namespace MutualFundBL.BSEMFMandate
{
    /// <summary>
    /// Carries client, date, member, registration and plan-type values, all as strings. No format
    /// is checked here, so each value reaches the service exactly as assigned.
    /// </summary>
    [DataContract(Name="ChildOrderRequest", Namespace="http://schemas.datacontract.org/2004/07/StarMFWebService"), GeneratedCode("System.Runtime.Serialization", "4.0.0.0"), DebuggerStepThrough, Serializable]
    public class ChildOrderRequest : IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;
        [OptionalField]
        private string ClientCodeField;
        [OptionalField]
        private string DateField;
        [OptionalField]
        private string EncryptedPasswordField;
        [OptionalField]
        private string MemberCodeField;
        [OptionalField]
        private string RegnNoField;
        [OptionalField]
        private string SystematicPlanTypeField;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get => 
                this.extensionDataField;
            set => 
                this.extensionDataField = value;
        }

        [DataMember]
        public string ClientCode
        {
            get => 
                this.ClientCodeField;
            set
            {
                if (!object.ReferenceEquals(this.ClientCodeField, value))
                {
                    this.ClientCodeField = value;
                    this.RaisePropertyChanged("ClientCode");
                }
            }
        }

        /// <summary>
        /// Date is a string, not a DateTime, so its format is whatever the caller writes into it.
        /// </summary>
        [DataMember]
        public string Date
        {
            get => 
                this.DateField;
            set
            {
                if (!object.ReferenceEquals(this.DateField, value))
                {
                    this.DateField = value;
                    this.RaisePropertyChanged("Date");
                }
            }
        }

        [DataMember]
        public string EncryptedPassword
        {
            get => 
                this.EncryptedPasswordField;
            set
            {
                if (!object.ReferenceEquals(this.EncryptedPasswordField, value))
                {
                    this.EncryptedPasswordField = value;
                    this.RaisePropertyChanged("EncryptedPassword");
                }
            }
        }

        [DataMember]
        public string MemberCode
        {
            get => 
                this.MemberCodeField;
            set
            {
                if (!object.ReferenceEquals(this.MemberCodeField, value))
                {
                    this.MemberCodeField = value;
                    this.RaisePropertyChanged("MemberCode");
                }
            }
        }

        [DataMember]
        public string RegnNo
        {
            get => 
                this.RegnNoField;
            set
            {
                if (!object.ReferenceEquals(this.RegnNoField, value))
                {
                    this.RegnNoField = value;
                    this.RaisePropertyChanged("RegnNo");
                }
            }
        }

        [DataMember]
        public string SystematicPlanType
        {
            get => 
                this.SystematicPlanTypeField;
            set
            {
                if (!object.ReferenceEquals(this.SystematicPlanTypeField, value))
                {
                    this.SystematicPlanTypeField = value;
                    this.RaisePropertyChanged("SystematicPlanType");
                }
            }
        }
    }
}
