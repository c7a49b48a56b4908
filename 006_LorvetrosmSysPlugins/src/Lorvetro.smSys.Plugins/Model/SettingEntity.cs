/*
 * Typed view of one SMS settings record: every property except SmsLines reads or writes one
 * attribute whose key comes from PluginResource, so the record's attribute collection holds all
 * the state. Password and ProxyPassword differ from the rest by passing values through
 * CryptographyHelper, so the stored attribute holds the EncryptString result while the getter
 * hands back the DecryptString result. The flag, count, interval and credit properties use
 * non-nullable types, so an unset attribute cannot be seen as null through them. SmsLines is
 * in-memory only and never reaches the stored record.
 */
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using System.Collections.Generic;
using Lorvetro.smSys.Plugins.Helper;
using Lorvetro.smSys.Plugins.Repository;
using Lorvetro.smSys.Plugins.Resources;

namespace Lorvetro.smSys.Plugins.Model
{
    [EntityLogicalName("lorvetro_smsyssetting")]
    public class SettingEntity : EntityWrapper<SettingEntity>
    {
        public SettingEntity() : base(PluginResource.Setting)
        { }
        public bool IsDefault
        {
            get { return GetAttributeValue<bool>(PluginResource.Setting_IsDefault); }
            set { SetAttributeValue(PluginResource.Setting_IsDefault, value); }
        }
        /// <summary>
        /// AddCountryCode, AddPrefix and AddSuffix, and the Remove counterparts further down, are
        /// independent attributes; this class enforces no combination or order among them.
        /// </summary>
        public bool AddCountryCode
        {
            get { return GetAttributeValue<bool>(PluginResource.Setting_AddCountryCode); }
            set { SetAttributeValue(PluginResource.Setting_AddCountryCode, value); }
        }
        public string AddPrefix
        {
            get { return GetAttributeValue<string>(PluginResource.Setting_AddPrefix); }
            set { SetAttributeValue(PluginResource.Setting_AddPrefix, value); }
        }
        public string AddSuffix
        {
            get { return GetAttributeValue<string>(PluginResource.Setting_AddSuffix); }
            set { SetAttributeValue(PluginResource.Setting_AddSuffix, value); }
        }
        public string CountryCode
        {
            get { return GetAttributeValue<string>(PluginResource.Setting_CountryCode); }
            set { SetAttributeValue(PluginResource.Setting_CountryCode, value); }
        }
        public string ExtraParameter
        {
            get { return GetAttributeValue<string>(PluginResource.Setting_ExtraParameter); }
            set { SetAttributeValue(PluginResource.Setting_ExtraParameter, value); }
        }
        public bool HasProxy
        {
            get { return GetAttributeValue<bool>(PluginResource.Setting_HasProxy); }
            set { SetAttributeValue(PluginResource.Setting_HasProxy, value); }
        }
        public string License
        {
            get { return GetAttributeValue<string>(PluginResource.Setting_License); }
            set { SetAttributeValue(PluginResource.Setting_License, value); }
        }
        public int MaxMessageLength
        {
            get { return GetAttributeValue<int>(PluginResource.Setting_MaxMessageLength); }
            set { SetAttributeValue(PluginResource.Setting_MaxMessageLength, value); }
        }
        public int MaxSendRetry
        {
            get { return GetAttributeValue<int>(PluginResource.Setting_MaxSendRetry); }
            set { SetAttributeValue(PluginResource.Setting_MaxSendRetry, value); }
        }
        public string Name
        {
            get { return GetAttributeValue<string>(PluginResource.Setting_Name); }
            set { SetAttributeValue(PluginResource.Setting_Name, value); }
        }
        public string UserName
        {
            get { return GetAttributeValue<string>(PluginResource.Setting_UserName); }
            set { SetAttributeValue(PluginResource.Setting_UserName, value); }
        }
        /// <summary>
        /// The getter returns DecryptString of the stored attribute and the setter stores
        /// EncryptString of the given value, so the attribute holds the encrypted form rather than
        /// the caller's text. Assigning a value read straight from the raw attribute would encrypt
        /// it a second time.
        /// </summary>
        public string Password
        {
            get
            {
                // A new CryptographyHelper is built on every read and every write; nothing is kept
                // between calls.
                var helper = new CryptographyHelper();
                return helper.DecryptString(GetAttributeValue<string>(PluginResource.Setting_Password));
            }
            set
            {
                var helper = new CryptographyHelper();
                // Encryption happens before SetAttributeValue, so the record's attribute
                // collection, and whatever is saved from it, only ever carries the encrypted form.
                SetAttributeValue(PluginResource.Setting_Password, helper.EncryptString(value));
            }
        }
        /// <summary>
        /// Unlike Password, this value goes in and out unchanged, with no encryption step.
        /// </summary>
        public string ResetPassword
        {
            get { return GetAttributeValue<string>(PluginResource.Setting_ResetPassword); }
            set { SetAttributeValue(PluginResource.Setting_ResetPassword, value); }
        }
        public string WebService
        {
            get { return GetAttributeValue<string>(PluginResource.Setting_WebService); }
            set { SetAttributeValue(PluginResource.Setting_WebService, value); }
        }
        public string ProxyDomain
        {
            get { return GetAttributeValue<string>(PluginResource.Setting_ProxyDomain); }
            set { SetAttributeValue(PluginResource.Setting_ProxyDomain, value); }
        }
        /// <summary>
        /// Same decrypt-on-read, encrypt-on-write pattern as Password, with its own helper per
        /// access, applied to the proxy credential attribute.
        /// </summary>
        public string ProxyPassword
        {
            get
            {
                var helper = new CryptographyHelper();
                return helper.DecryptString(GetAttributeValue<string>(PluginResource.Setting_ProxyPassword));
            }
            set
            {
                var helper = new CryptographyHelper();
                SetAttributeValue(PluginResource.Setting_ProxyPassword, helper.EncryptString(value));
            }
        }
        /// <summary>
        /// Stored as given, without the CryptographyHelper step that ProxyPassword uses.
        /// </summary>
        public string ProxyResetPassword
        {
            get { return GetAttributeValue<string>(PluginResource.Setting_ProxyResetPassword); }
            set { SetAttributeValue(PluginResource.Setting_ProxyResetPassword, value); }
        }
        public string ProxyServer
        {
            get { return GetAttributeValue<string>(PluginResource.Setting_ProxyServer); }
            set { SetAttributeValue(PluginResource.Setting_ProxyServer, value); }
        }
        public string ProxyUserName
        {
            get { return GetAttributeValue<string>(PluginResource.Setting_ProxyUserName); }
            set { SetAttributeValue(PluginResource.Setting_ProxyUserName, value); }
        }
        public bool RemoveCountryCode
        {
            get { return GetAttributeValue<bool>(PluginResource.Setting_RemoveCountryCode); }
            set { SetAttributeValue(PluginResource.Setting_RemoveCountryCode, value); }
        }
        public string RemovePrefix
        {
            get { return GetAttributeValue<string>(PluginResource.Setting_RemovePrefix); }
            set { SetAttributeValue(PluginResource.Setting_RemovePrefix, value); }
        }
        public string RemoveSuffix
        {
            get { return GetAttributeValue<string>(PluginResource.Setting_RemoveSuffix); }
            set { SetAttributeValue(PluginResource.Setting_RemoveSuffix, value); }
        }
        /// <summary>
        /// Both intervals are doubles with no unit conversion in this class; how callers interpret
        /// the numbers is up to them.
        /// </summary>
        public double RetrieveInterval
        {
            get { return GetAttributeValue<double>(PluginResource.Setting_RetrieveInterval); }
            set { SetAttributeValue(PluginResource.Setting_RetrieveInterval, value); }
        }
        public double RetryInterval
        {
            get { return GetAttributeValue<double>(PluginResource.Setting_RetryInterval); }
            set { SetAttributeValue(PluginResource.Setting_RetryInterval, value); }
        }
        public string SegmentSplitter
        {
            get { return GetAttributeValue<string>(PluginResource.Setting_SegmentSplitter); }
            set { SetAttributeValue(PluginResource.Setting_SegmentSplitter, value); }
        }
        /// <summary>
        /// Unlike the bool and number settings, this type can hold null, so an unset provider can
        /// be represented as absent; read Value only after a null check.
        /// </summary>
        public OptionSetValue SmsProvider
        {
            get { return GetAttributeValue<OptionSetValue>(PluginResource.Setting_SmsProvider); }
            set { SetAttributeValue(PluginResource.Setting_SmsProvider, value); }
        }
        public bool TriggerGetCredit
        {
            get { return GetAttributeValue<bool>(PluginResource.Setting_TriggerGetCredit); }
            set { SetAttributeValue(PluginResource.Setting_TriggerGetCredit, value); }
        }
        public decimal Credit
        {
            get { return GetAttributeValue<decimal>(PluginResource.Setting_Credit); }
            set { SetAttributeValue(PluginResource.Setting_Credit, value); }
        }
        public string SmSysAddress
        {
            get { return GetAttributeValue<string>(PluginResource.Setting_SmSysAddress); }
            set { SetAttributeValue(PluginResource.Setting_SmSysAddress, value); }
        }
        /// <summary>
        /// An ordinary auto-property rather than an attribute: it is not in the attribute
        /// collection, so it is neither loaded by a retrieve nor written on save, and stays null
        /// until a caller assigns a list.
        /// </summary>
        public List<SmsLineEntity> SmsLines { get; set; }
    }
}
