/*
 * Checks that configuration settings are read from the test program's own config file, that an
 * absent key reads as null, and that a written setting reads back.
 */
using System;
using Fenmelin;
using Xunit;

namespace Fenmelin.Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void SettingsComeFromTheProgramsConfigAndWritesReadBack()
        {
            Assert.Equal("true", ConfigurationIO.getConfigurationSetting("LIGHT_IV_ONLY"));
            Assert.Null(ConfigurationIO.getConfigurationSetting("NO_SUCH_KEY"));

            // A fresh GUID per run means a value left behind by an earlier run cannot make the
            // read-back pass.
            string value = Guid.NewGuid().ToString();
            ConfigurationIO.setConfigurationSetting("TEST_WRITTEN_KEY", value);
            Assert.Equal(value, ConfigurationIO.getConfigurationSetting("TEST_WRITTEN_KEY"));
        }
    }
}
