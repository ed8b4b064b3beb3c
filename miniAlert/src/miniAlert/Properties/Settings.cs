/*
 * Per-user login settings built on ApplicationSettingsBase. Each property reads or writes the base
 * indexer under its own name, and the attribute supplies the default used until a value is saved.
 */
using System.Configuration;

namespace miniAlert.Properties
{
    // 用户的登录设置，由 Settings.Default.Save() 保存
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// One instance, created when the class is first used, is shared through Default so every
        /// caller sees the same values. Synchronized wraps it for use from several threads.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AutoLogin
        {
            // The indexer returns object, so the cast relies on the declared bool type. The string
            // default "False" is converted to false.
            get { return (bool)this["AutoLogin"]; }
            set { this["AutoLogin"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Password
        {
            get { return (string)this["Password"]; }
            set { this["Password"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string OAUrl
        {
            get { return (string)this["OAUrl"]; }
            set { this["OAUrl"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string MailUrl
        {
            get { return (string)this["MailUrl"]; }
            set { this["MailUrl"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string UserName
        {
            get { return (string)this["UserName"]; }
            set { this["UserName"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool CheckCookieBeforeOpen
        {
            get { return (bool)this["CheckCookieBeforeOpen"]; }
            set { this["CheckCookieBeforeOpen"] = value; }
        }
    }
}
