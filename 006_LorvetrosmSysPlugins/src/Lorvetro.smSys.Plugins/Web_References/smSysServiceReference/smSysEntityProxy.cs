namespace Lorvetro.smSys.Plugins.smSysServiceReference
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BulkSmsState", Namespace="http://schemas.datacontract.org/2004/07/Lorvetro.smSys.Core.Model")]
    public enum BulkSmsState : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Draft = 276160000,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SentToSmSys = 276160001,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InProgress = 276160002,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Finished = 276160003,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failed = 276160004,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RecipientSourceType", Namespace="http://schemas.datacontract.org/2004/07/Lorvetro.smSys.Core.Model")]
    public enum RecipientSourceType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Static = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dynamic = 1,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SendSmsResult", Namespace="http://schemas.datacontract.org/2004/07/Lorvetro.smSys.WebService")]
    public enum SendSmsResult : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Successful = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failed = 1,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SmsState", Namespace="http://schemas.datacontract.org/2004/07/Lorvetro.smSys.Core.Model")]
    public enum SmsState : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Draft = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SendToSmSys = 276160007,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RetrySendToSmSys = 276160008,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sending = 276160009,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sent = 276160010,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Delivered = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failed = 276160011,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Received = 276160012,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 276160013,
    }
}
