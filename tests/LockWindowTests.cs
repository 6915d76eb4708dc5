using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Threading;
using LockConfig;
using Xunit;
using ZenreVex.Common;

namespace CalsaLia.Tests
{
    // The LockConfig window's fields and pack key; PacksProvider is shared with EntityTests.
    [Collection("WorkingDirectory")]
    public class LockWindowTests
    {
        [Fact]
        public void FieldsBecomeOptionsWithInvariantNumbersAndBlankAsNone()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // In de-DE "2.5" is not a decimal, so this only passes if MaxBb is parsed with the
            // invariant culture. The culture is restored in finally so it does not leak into other
            // tests on this thread.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var options = new LockConfigForm
                {
                    PackId = "42", PackName = "Pro", MaxBb = "2.5", MaxBuyIn = " ", HideFiltersInEditor = true, RemoveIfNotPurchased = true
                }.BuildOptions();

                // A blank field becomes null, not zero.
                Assert.Equal((2.5, (double?)null), (options.MaxBb.Value, options.MaxBuyIn));
                // HideFiltersInEditor sets the expression-stats flag only. The HUD popups flag
                // stays off.
                Assert.True(options.HideExpressionStatsInEditor && options.RemoveIfNotPurchased && !options.HideHudsPopupsInEditor);
                // The target path ends in the pack name followed by the id in brackets.
                Assert.EndsWith("Pro[42]", LockConfigForm.GetTargetPath(options));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        // App.xaml's StartupUri="MainWindow.xaml" is resolved at the assembly root.
        [Fact]
        public void TheStartupWindowIsCompiledWhereTheStartupUriPoints()
        {
            // WPF stores compiled XAML under lower-case .baml keys in "<assembly>.g.resources".
            using (var reader = new ResourceReader(typeof(LockConfigForm).Assembly.GetManifestResourceStream("LockConfig.g.resources")))
                Assert.Contains("mainwindow.baml", reader.Cast<DictionaryEntry>().Select(x => x.Key));
        }

        /// <summary>
        /// An empty id, a blank name, a name containing '/' and a comma decimal are all rejected.
        /// </summary>
        [Theory]
        [InlineData("", "Pro", "")]
        [InlineData("42", "  ", "")]
        [InlineData("42", "a/b", "")]
        [InlineData("42", "Pro", "1,5")]
        public void InvalidFieldsAreRejected(string packId, string packName, string maxBb)
        {
            Assert.Throws<ArgumentException>(() => new LockConfigForm { PackId = packId, PackName = packName, MaxBb = maxBb }.BuildOptions());
        }

        /// <summary>
        /// Only a key and an IV that each give 16 bytes are accepted.
        /// </summary>
        [Theory]
        [InlineData(null, null, false)]
        [InlineData("AAECAwQFBgcICQoLDA0ODw==", null, false)]
        [InlineData("AAECAwQFBgcICQ==", "AAECAwQFBgcICQoLDA0ODw==", false)]
        [InlineData("AAECAwQFBgcICQoLDA0ODw==", "AAECAwQFBgcICQoLDA0ODw==", true)]
        public void PackKeyComesOnlyFromTheSettings(string key, string iv, bool valid)
        {
            var settings = new NameValueCollection { { "PackKey", key }, { "PackIV", iv } };
            // PacksProvider is static. It is cleared before and after so no key carries over to
            // tests in the same collection.
            PacksProvider.Key = PacksProvider.IV = null;
            try
            {
                if (valid)
                    LockConfigForm.SetPackKey(settings);
                else
                    Assert.Throws<InvalidOperationException>(() => LockConfigForm.SetPackKey(settings));

                // On failure Key and IV must not both end up set.
                Assert.Equal(valid, PacksProvider.Key?.Length == 16 && PacksProvider.IV?.Length == 16);
            }
            finally
            {
                PacksProvider.Key = PacksProvider.IV = null;
            }
        }
    }
}
