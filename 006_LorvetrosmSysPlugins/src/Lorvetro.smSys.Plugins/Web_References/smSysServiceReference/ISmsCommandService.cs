namespace Lorvetro.smSys.Plugins.smSysServiceReference {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="smSysServiceReference.ISmsCommandService")]
    public interface ISmsCommandService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISmsCommandService/SendSms", ReplyAction="http://tempuri.org/ISmsCommandService/SendSmsResponse")]
        SendSmsResponse SendSms(SendSmsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISmsCommandService/SendBulkSms", ReplyAction="http://tempuri.org/ISmsCommandService/SendBulkSmsResponse")]
        SendBulkSmsResponse SendBulkSms(SendBulkSmsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISmsCommandService/UpdateSetting", ReplyAction="http://tempuri.org/ISmsCommandService/UpdateSettingResponse")]
        void UpdateSetting();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISmsCommandService/CheckSmsState", ReplyAction="http://tempuri.org/ISmsCommandService/CheckSmsStateResponse")]
        void CheckSmsState(CheckSmsStateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISmsCommandService/GetCredit", ReplyAction="http://tempuri.org/ISmsCommandService/GetCreditResponse")]
        GetCreditResponse GetCredit(GetCreditRequest request);
    }
}
