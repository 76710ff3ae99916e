/*
 * Configuration section whose settings live in one unnamed default key/value collection. The typed
 * properties AuthorizationMode and EnableSwagger read from and write to that collection by key.
 * When a key is missing or does not parse, they fall back to the static Default instance.
 */
using System.Configuration;
using System.ComponentModel;

namespace ACalAPIService
{
    public class ACalApiServiceSettings : ConfigurationSection
    {
        /// <summary>
        /// 获取或设置AppSettings属性的N/V（名/值）对的集合。
        /// </summary>
        /// <returns>AppSettings属性的N/V对的集合。</returns>
        [ConfigurationProperty("", IsDefaultCollection = true)]
        public KeyValueConfigurationCollection NameValues
        {
            get { return (KeyValueConfigurationCollection)base[""]; }
            set { base[""] = value; }
        }

        [Category("API Service Settings")]
        [Description(@"接口认证模式
[DynamicApiKey] - 动态ApiKey，每次登录后更新；
[StaticApiKey] - 静态ApiKey，由康斯特指定的固定值；
[None] - 无需登录，Headers 不含 ApiKey 也可调用业务接口。")]
        [ConfigurationProperty("authorizationMode")]
        public AuthorizationMode AuthorizationMode
        {
            get
            {
                // The parse ignores case; a missing key gives a null Value, TryParse fails and
                // Default's mode is returned.
                if (System.Enum.TryParse(NameValues["AuthorizationMode"]?.Value, true, out AuthorizationMode r))
                    return r;
                return Default.AuthorizationMode;
            }
            set
            {
                 // The setter stores the enum name as text, adding the key when absent or
                 // overwriting it otherwise, so the getter can parse it back.
                 string v = value.ToString();
                if (NameValues["AuthorizationMode"] == null)
                {
                    NameValues.Add("AuthorizationMode", v);
                }
                else
                {
                    NameValues["AuthorizationMode"].Value = v;
                }
            }
        }

        [Category("API Service Settings")]
        [Description("是否启用 Swagger 接口测试服务。")]
        [ConfigurationProperty("enableSwagger")]
        public bool EnableSwagger
        {
            get
            {
                // bool.TryParse accepts only "true" or "false" in any case; values such as "1"
                // fall back to Default.EnableSwagger.
                if (bool.TryParse(NameValues["EnableSwagger"]?.Value, out bool v))
                    return v;
                return Default.EnableSwagger;
            }
            set {
                 string v = value.ToString();
                if (NameValues["EnableSwagger"] == null)
                {
                    NameValues.Add("EnableSwagger", v);
                }
                else
                {
                    NameValues["EnableSwagger"].Value = v;
                }
            }
        }

        /// <summary>
        /// Default is filled through the same setters, so its values sit in its own NameValues and
        /// its getters find them without falling back.
        /// </summary>
        public static ACalApiServiceSettings Default { get; set; } = new ACalApiServiceSettings()
        {
            AuthorizationMode = AuthorizationMode.DynamicApiKey,
            EnableSwagger = true
        };
    }
}
