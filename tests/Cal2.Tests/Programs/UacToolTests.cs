using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Cal2.Tests.Programs
{
    /// <summary>
    /// The registry/UAC fix tool (332, Cal2.Wpf.Business.UAC.exe) as RegistryFixHelper starts it,
    /// on a file-backed Mono registry in a temporary folder (MONO_REGISTRY_PATH).
    /// </summary>
    public class UacToolTests : IDisposable
    {
        private readonly string _Store = Path.Combine(Path.GetTempPath(), "Cal2Registry" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_Store))
                Directory.Delete(_Store, true);
        }

        [Fact]
        public void FipsFixReturns1WhenItSwitchesFipsOffAndMinus1Otherwise()
        {
            string exe = ProgramRunner.Exe("332_MivanixWpfBusinessUAC", "Cal2.Wpf.Business.UAC.exe");
            Dictionary<string, string> settings = new Dictionary<string, string> { { "MONO_REGISTRY_PATH", _Store } };

            // No FIPS policy key: nothing to fix. No argument: nothing to do.
            Assert.Equal(-1 & 0xFF, ProgramRunner.Run(exe, "FIPS", settings));
            Assert.Equal(-1 & 0xFF, ProgramRunner.Run(exe, null, settings));

            string key = Path.Combine(_Store, "LocalMachine", "system", "currentcontrolset", "control", "lsa", "fipsalgorithmpolicy");
            Directory.CreateDirectory(key);
            string values = Path.Combine(key, "values.xml");
            File.WriteAllText(values, "<values>\n<value name=\"Enabled\"\ntype=\"int\">1</value>\n</values>\n");

            Assert.Equal(1, ProgramRunner.Run(exe, "FIPS", settings));
            Assert.Contains(">0</value>", File.ReadAllText(values));
        }
    }
}
