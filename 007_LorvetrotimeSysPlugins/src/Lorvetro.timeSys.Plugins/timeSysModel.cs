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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="JobScheduleType", Namespace="http://schemas.datacontract.org/2004/07/Lorvetro.timeSys.Service.Model")]
    public enum JobScheduleType
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SingleRun = 100000000,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Recurrence = 100000001,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="JobScheduleSourceType", Namespace="http://schemas.datacontract.org/2004/07/Lorvetro.timeSys.Service.Model")]
    public enum JobScheduleSourceType
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SingleEntity = 100000000,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Rollup = 100000001,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Events = 100000002,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="JobScheduleStatus", Namespace="http://schemas.datacontract.org/2004/07/Lorvetro.timeSys.Service.Model")]
    public enum JobScheduleStatus
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Active = 0,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Inactive = 1,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="JobScheduleStatusReason", Namespace="http://schemas.datacontract.org/2004/07/Lorvetro.timeSys.Service.Model")]
    public enum JobScheduleStatusReason
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Draft = 1,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Canceled = 2,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Active = 100000000,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Running = 100000001,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pause = 100000002,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FailedToSend = 100000003,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Complete = 100000004,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PartiallyComplete = 100000005,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failed = 100000006,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="JobScheduleFailedAction", Namespace="http://schemas.datacontract.org/2004/07/Lorvetro.timeSys.Service.Model")]
    public enum JobScheduleFailedAction
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DoNothing = 100000000,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Retry = 100000001,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="JobScheduleMisfire", Namespace="http://schemas.datacontract.org/2004/07/Lorvetro.timeSys.Service.Model")]
    public enum JobScheduleMisfire
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SmartPolicy = 100000000,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IgnoreMisfirePolicy = 100000001,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FireNow = 100000002,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DoNothing = 100000003,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="JobScheduleIntervalUnit", Namespace="http://schemas.datacontract.org/2004/07/Lorvetro.timeSys.Service.Model")]
    public enum JobScheduleIntervalUnit
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Second = 100000000,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Minute = 100000001,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hour = 100000002,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Day = 100000003,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Week = 100000004,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Month = 100000005,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Year = 100000006,
    }
}
