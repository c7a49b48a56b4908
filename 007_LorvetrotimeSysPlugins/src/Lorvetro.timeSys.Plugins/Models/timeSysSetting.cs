/*
 * Typed wrapper over the settings record, built on the same pattern as the other entity wrappers.
 * Getters return a new ModelAttribute bound to this record and an attribute name from
 * PluginResource. Setters store the wrapper's value with SetAttributeValue and rebind the wrapper
 * to this record. It exposes five string properties and one Int32 property.
 */
using System;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Lorvetro.timeSys.Plugins.Error;
using Lorvetro.timeSys.Plugins.Helper;
using Lorvetro.timeSys.Plugins.Resources;
using Lorvetro.timeSys.Plugins.timeSysWebApi;
namespace Lorvetro.timeSys.Plugins.Models
{
    /// <summary>
    /// The logical name here and the one passed from PluginResource in the constructor are kept
    /// separately and must name the same entity.
    /// </summary>
    [EntityLogicalName("lorvetro_timesyssetting")]
    public class timeSysSetting : EntityWrapper
    {

        public timeSysSetting():base(PluginResource.timesysSettingLogicalName)
        {
        }


       public ModelAttribute<String> QuartzSqlPasswordReset
        {
            get
            {
            
                // Each read creates a fresh wrapper object tied to this record and attribute name.
                return new ModelAttribute<String>(this,PluginResource.timeSysSetting_QuartzSqlPasswordReset);            
            
            }
            set
            {
                // The string is stored exactly as given; nothing in this class encrypts or
                // decrypts it. A null wrapper throws NullReferenceException before anything is
                // written.
                this.SetAttributeValue(PluginResource.timeSysSetting_QuartzSqlPasswordReset,value.Value);
                value.Entity = this;
                value.AttributeName=PluginResource.timeSysSetting_QuartzSqlPasswordReset;
            }
        }
       public ModelAttribute<String> QuartzSqlPassword
        {
            get
            {
            
                return new ModelAttribute<String>(this,PluginResource.timeSysSetting_QuartzSqlPassword);            
            
            }
            set
            {
                this.SetAttributeValue(PluginResource.timeSysSetting_QuartzSqlPassword,value.Value);
                value.Entity = this;
                value.AttributeName=PluginResource.timeSysSetting_QuartzSqlPassword;
            }
        }
       public ModelAttribute<String> CrmSqlPasswordReset
        {
            get
            {
            
                return new ModelAttribute<String>(this,PluginResource.timeSysSetting_CrmSqlPasswordReset);            
            
            }
            set
            {
                this.SetAttributeValue(PluginResource.timeSysSetting_CrmSqlPasswordReset,value.Value);
                value.Entity = this;
                value.AttributeName=PluginResource.timeSysSetting_CrmSqlPasswordReset;
            }
        }

       public ModelAttribute<String> CrmSqlPassword
        {
            get
            {
            
                return new ModelAttribute<String>(this,PluginResource.timeSysSetting_CrmSqlPassword);            
            
            }
            set
            {
                this.SetAttributeValue(PluginResource.timeSysSetting_CrmSqlPassword,value.Value);
                value.Entity = this;
                value.AttributeName=PluginResource.timeSysSetting_CrmSqlPassword;
            }
        }
       public ModelAttribute<String> WebServiceUrl
        {
            get
            {
            
                return new ModelAttribute<String>(this,PluginResource.timeSysSetting_WebServiceUrl);            
            
            }
            set
            {
                // The URL is stored as a plain string with no format validation.
                this.SetAttributeValue(PluginResource.timeSysSetting_WebServiceUrl,value.Value);
                value.Entity = this;
                value.AttributeName=PluginResource.timeSysSetting_WebServiceUrl;
            }
        }

       public ModelAttribute<Int32> JobScheduleLastCount
        {
            get
            {
            
                return new ModelAttribute<Int32>(this,PluginResource.timeSysSetting_JobScheduleLastCount);            
            
            }
            set
            {
                // The count is stored as a non-nullable Int32, then the wrapper is rebound to this
                // record's attribute.
                this.SetAttributeValue(PluginResource.timeSysSetting_JobScheduleLastCount,value.Value);
                value.Entity = this;
                value.AttributeName=PluginResource.timeSysSetting_JobScheduleLastCount;
            }
        }
    }
}
