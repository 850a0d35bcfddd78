/*
 * Loads the setup executable by reflection and checks that its non-public UNotepad resource
 * property returns exactly the bytes of Payload/UNotepad.exe in the test output directory.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace UNotepad_Setup.Tests
{
    public class ResourcesTests
    {
        // Install writes Properties.Resources.UNotepad to disk: it must give the embedded payload's bytes.
        [Fact]
        public void UNotepadGivesTheEmbeddedPayload()
        {
            var setup = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "UNotepad_Setup.exe"));
            var resources = setup.GetType("UNotepad_Setup.Properties.Resources", throwOnError: true);
            // Found only as static and non-public; if absent, GetProperty gives null and GetValue
            // then throws.
            var unotepad = resources.GetProperty("UNotepad", BindingFlags.Static | BindingFlags.NonPublic);

            var payload = Assert.IsType<byte[]>(unotepad.GetValue(null));

            Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Payload", "UNotepad.exe")), payload);
        }
    }
}
