/*
 * Checks that LangResourceUnit raises PropertyChanged for Key once on a new value, and not again
 * when the same value is set a second time.
 */
using System.Collections.Generic;
using CytaRix.Domain;
using Xunit;

namespace Cal2.Tests.CytaRix
{
    public class LangResourceUnitTests
    {
        [Fact]
        public void SettingAKeyNotifiesOnceAndOnlyOnRealChange()
        {
            var unit = new LangResourceUnit();
            var changed = new List<string>();
            unit.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            unit.Key = "LANG_OK";
            // Same value again: the list must still hold only the first notification.
            unit.Key = "LANG_OK";

            Assert.Equal(new[] { "Key" }, changed);
            Assert.Equal("LANG_OK", unit.Key);
        }
    }
}
