/*
 * Holds the user-scoped settings through ApplicationSettingsBase: each property reads and writes
 * the base indexer under its own name. A value not yet saved falls back to its DefaultSettingValue
 * attribute, whose string the settings provider converts to the property's type. One synchronized
 * instance is shared through Default. StepHelper turns the server and login settings into
 * SqlClient connection strings.
 */
namespace TordaNex.DatabaseTest.Properties {
    
    
    /// <summary>The program's user-scoped settings: the server, the login and the database to work on.</summary>
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the new instance so that access from several threads goes through one
        /// lock.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CallUpgrade {
            get { return ((bool)(this["CallUpgrade"])); }
            set { this["CallUpgrade"] = value; }
        }
        
        /// <summary>
        /// StepHelper uses this as the data source and treats null like the empty default.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ServerInstance {
            get { return ((string)(this["ServerInstance"])); }
            set { this["ServerInstance"] = value; }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ProofRunner")]
        public string Product {
            get { return ((string)(this["Product"])); }
            set { this["Product"] = value; }
        }
        
        /// <summary>
        /// StepHelper checks this first, so while it is true DefaultTechnicalUser, User and
        /// Password are ignored.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IntegratedSecurity {
            get { return ((bool)(this["IntegratedSecurity"])); }
            set { this["IntegratedSecurity"] = value; }
        }
        
        /// <summary>
        /// This only counts when IntegratedSecurity is false. The login then comes from the
        /// appSettings entries DefaultTechnicalUser and DefaultTechnicalPassword instead of User
        /// and Password.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DefaultTechnicalUser {
            get { return ((bool)(this["DefaultTechnicalUser"])); }
            set { this["DefaultTechnicalUser"] = value; }
        }
        
        /// <summary>
        /// User and Password are used only when both IntegratedSecurity and DefaultTechnicalUser
        /// are false. A null value becomes an empty string in the connection string.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string User {
            get { return ((string)(this["User"])); }
            set { this["User"] = value; }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Password {
            get { return ((string)(this["Password"])); }
            set { this["Password"] = value; }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DatabaseName {
            get { return ((string)(this["DatabaseName"])); }
            set { this["DatabaseName"] = value; }
        }
    }
}
