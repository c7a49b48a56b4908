namespace Lorvetro.timeSys.Plugins.timeSysWebApi
{
    using System.Runtime.Serialization;
    using Lorvetro.timeSys.Plugins.timeSysWebApi;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="JobScheduleOffSetUnit", Namespace="http://schemas.datacontract.org/2004/07/Lorvetro.timeSys.Service.Model")]
    public enum JobScheduleOffSetUnit
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Day = 100000000,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hour = 100000001,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Minute = 100000002,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="JobScheduleRecurrenceType", Namespace="http://schemas.datacontract.org/2004/07/Lorvetro.timeSys.Service.Model")]
    public enum JobScheduleRecurrenceType
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CronExpression = 100000000,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Simple = 100000001,
    }
}
