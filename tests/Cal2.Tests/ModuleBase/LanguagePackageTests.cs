using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Xml.Linq;
using Cal2.Wpf.ModuleBase.Localization;
using Xunit;

namespace Cal2.Tests.ModuleBase
{
    /// <summary>
    /// The built-in language packages as CalApp's start takes them: LanguageHelper lists
    /// the packages (GetAllLanguagePackages, which its static constructor runs) and SetCulture loads
    /// the chosen one's URL. Under Mono the load itself cannot run: LoadLanguageFile builds a WPF
    /// ResourceDictionary from the package's pack URI. So each package is taken where that URI
    /// points, the BAML compiled into Cal2's resources (<c>Cal2.g</c>, path lower-cased, as WPF
    /// resolves the URI), with its texts read from the XAML that BAML is compiled from; a key is
    /// looked up upper-cased and reads empty when missing, as LanguageHelper.GetString does.
    /// </summary>
    [Collection("ModuleBase")]
    public class LanguagePackageTests
    {
        [Theory]
        [InlineData("en-US")]
        [InlineData("zh-CHS")]
        [InlineData("zh-CHT")]
        public void WrongPasswordAtLoginGivesTheMessageBoxATitleAndAText(string culture)
        {
            Package package = Load(culture);

            // UserLogInViewModel: a wrong password shows GetString("LANG_MODULE_USER_USERNAMEORPASSWORDERROR")
            // through ACalMessageBox.ShowError, whose title is GetString("LANG_MESSAGE_ERROR").
            package.AssertShown(package.GetString("LANG_MESSAGE_ERROR"));
            package.AssertShown(package.GetString("LANG_MODULE_USER_USERNAMEORPASSWORDERROR"));
        }

        [Theory]
        [InlineData("en-US")]
        [InlineData("zh-CHS")]
        [InlineData("zh-CHT")]
        public void ClientTooOldForTheServerGetsBothVersionsInItsPlaceholders(string culture)
        {
            Package package = Load(culture);

            // UserLogInViewModel formats the two texts with the client's version and the lowest one
            // the server accepts.
            string message = string.Format(package.GetString("LANG_MODULE_USER_CLIENTVERSIONISTOOLOWTOLOGIN") + "\r\n"
                + package.GetString("LANG_MODULE_USER_CLIENTVERSIONSHOULDBEHIGHERTHAN_1"), "2.5.1", "3.0.7");

            Assert.Contains("2.5.1", message);
            Assert.Contains("3.0.7", message);
            Assert.DoesNotContain("{", message);
        }

        private static Package Load(string culture)
        {
            ACalCultureInfo info = LanguageHelper.GetAllLanguagePackages().Single(c => c.Name == culture);
            string part = info.Url.Substring(info.Url.IndexOf(";component/", StringComparison.Ordinal) + ";component/".Length);

            Assembly library = typeof(LanguageHelper).Assembly;
            var baml = new MemoryStream();
            using (Stream stream = new ResourceManager(library.GetName().Name + ".g", library).GetStream(Path.ChangeExtension(part, ".baml").ToLowerInvariant()))
            {
                Assert.True(stream != null, info.Url + " is not compiled into the library");
                stream.CopyTo(baml);
            }

            // Page items keep their path under the part's src folder.
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            string xaml = Path.Combine(RepositoryRoot(), "050_Cal2", "src", part);
            var texts = XDocument.Load(xaml).Root.Elements()
                .ToDictionary(e => (string)e.Attribute(x + "Key"), e => e.Value, StringComparer.Ordinal);
            return new Package(texts, baml.ToArray());
        }

        private static string RepositoryRoot()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Cal2.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            return root;
        }

        private class Package
        {
            private readonly Dictionary<string, string> _Texts;
            private readonly byte[] _Baml;

            public Package(Dictionary<string, string> texts, byte[] baml)
            {
                _Texts = texts;
                _Baml = baml;
            }

            public string GetString(string key)
            {
                string text;
                return _Texts.TryGetValue(key.ToUpper(), out text) ? text : string.Empty;
            }

            /// <summary>
            /// A non-empty text that the shipped BAML holds too (its strings are UTF-8).
            /// </summary>
            public void AssertShown(string text)
            {
                Assert.False(string.IsNullOrWhiteSpace(text));
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                bool found = false;
                for (int i = 0; !found && i + bytes.Length <= _Baml.Length; i++)
                {
                    int j = 0;
                    while (j < bytes.Length && _Baml[i + j] == bytes[j])
                        j++;
                    found = j == bytes.Length;
                }
                Assert.True(found, text + " is not in the compiled package");
            }
        }
    }
}
