using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using Cal2.Wpf.ModuleBase.Installer;
using Xunit;

namespace Cal2.Tests.Programs
{
    /// <summary>
    /// The images the desktop program's start loads, read from the WPF resources (<c>&lt;assembly&gt;.g.resources</c>,
    /// keys lower-cased as WPF looks them up) of ACal.exe and of the library. It runs with the module base
    /// tests: the installer profile is theirs too.
    /// </summary>
    [Collection("ModuleBase")]
    public class StartImagesTests
    {
        private static readonly byte[] Jpeg = { 0xFF, 0xD8 };
        private static readonly byte[] Png = { 0x89, (byte)'P', (byte)'N', (byte)'G' };

        [Fact]
        public void ProgramHoldsItsSplashAndButtonsAndTheLibraryItsMessageBoxIcons()
        {
            // Program.Main: SplashScreen looks its name up in the entry assembly; MainWindow's
            // field initializers and Program's toasts read pack://application:,,,/… of the same.
            Dictionary<string, byte[]> program = Resources(Assembly.LoadFrom(ProgramRunner.Exe("003_Cal2WpfApp", "ACal.exe")));
            string splash = ACalInstallerProfile.Current.SplashScreenResxName;
            Assert.Equal("skin/Loading/Telveria.jpg", splash);
            AssertImage(program, splash, Jpeg);
            AssertImage(program, "skin/Button/MAX.png", Png);
            AssertImage(program, "skin/Button/Normal.png", Png);
            AssertImage(program, "Resources/Images/A.png", Png);
            AssertImage(program, "Resources/Images/Warning.png", Png);

            // The start's message boxes (evaluation mode, trial, quit) take their icon from
            // /Cal2;component/Resources/; GlobalParam.ACalLogoPath names the logo.
            Dictionary<string, byte[]> library = Resources(typeof(ACalInstallerProfile).Assembly);
            foreach (string icon in new[] { "Information", "Warning", "Error", "Query", "Asterisk" })
                AssertImage(library, "Resources/" + icon + ".png", Png);
            AssertImage(library, "Images/ACal.png", Png);
        }

        private static void AssertImage(Dictionary<string, byte[]> resources, string path, byte[] signature)
        {
            byte[] data;
            Assert.True(resources.TryGetValue(path.ToLowerInvariant(), out data), path + " is not a resource");
            Assert.Equal(signature, data.Take(signature.Length));
        }

        private static Dictionary<string, byte[]> Resources(Assembly assembly)
        {
            var resources = new Dictionary<string, byte[]>();
            using (Stream stream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".g.resources"))
            using (var reader = new ResourceReader(stream))
            {
                foreach (DictionaryEntry entry in reader)
                {
                    var value = entry.Value as Stream;
                    if (value == null)
                        continue;
                    using (var copy = new MemoryStream())
                    {
                        value.CopyTo(copy);
                        resources[(string)entry.Key] = copy.ToArray();
                    }
                }
            }
            return resources;
        }
    }
}
