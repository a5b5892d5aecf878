/*
 * Checks that TrendStorage records values assigned to bindings registered with
 * ServiceContext.DataAccessProvider, grouped per tag and by time range. Before each test,
 * InitializeAsync installs a provider holding both bindings and enables the storage in a fresh
 * directory; DisposeAsync closes the storage.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DataAccess.CommonBinding;
using DataAccess.Service;
using Trainer.Trend.Storage;
using Xunit;

namespace Trainer.Tests
{
    [Collection(CommonSettingsCollection.Name)]
    public sealed class TrendStorageTests : IAsyncLifetime
    {
        private readonly TagBinding _a = new TagBinding { Source = "U1.FIC101.PV" };
        private readonly TagBinding _b = new TagBinding { Source = "U1.TI102.PV" };
        private readonly TrendStorage _storage = new TrendStorage();

        public Task InitializeAsync()
        {
            ServiceContext.DataAccessProvider = new DataAccessProvider(null, 1000);
            ServiceContext.DataAccessProvider.AddReadBinding(_a);
            ServiceContext.DataAccessProvider.AddReadBinding(_b);
            _storage.ProjectDirectory = TestEnvironment.NewProjectDirectory();
            _storage.TrendDurationSec = 3600;
            _storage.TrendStorageMaximumSizeInMb = 1024;
            // Recording is on by default here; the first test turns it off partway through.
            _storage.IsDisabled = false;
            return Task.CompletedTask;
        }

        public Task DisposeAsync() => _storage.CloseAsync();

        /// <summary>
        /// Reads one minute either side of now, which covers everything a test writes.
        /// </summary>
        private double[] Values(TagBinding binding) =>
            _storage.Get(binding.Source, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1)).Select(i => i.Value).ToArray();

        [Fact]
        public void ReadValuesAreStoredPerTagAndTimeRangeWhileEnabled()
        {
            var live = 0;
            _storage.NewItemEvent += (s, e) => live++;

            // Values are asserted without waiting, so each assignment is expected to be stored by
            // the time it returns.
            _a.Value = 1.5;
            _b.Value = 7;
            _a.Value = 2.5;
            _storage.IsDisabled = true;
            // Assigned after disabling, so it is neither stored nor counted by NewItemEvent: three
            // events for four assignments.
            _a.Value = 9.0;

            Assert.Equal(new[] { 1.5, 2.5 }, Values(_a));
            Assert.Equal(new[] { 7.0 }, Values(_b));
            Assert.Empty(_storage.Get(_a.Source, DateTime.Now.AddMinutes(1), DateTime.Now.AddMinutes(2)));
            Assert.Equal(3, live);
            Assert.True(File.Exists(Path.Combine(_storage.ProjectDirectory, "Database", "Trends", "Trends.db")));
        }

        [Fact]
        public async Task ValuesOlderThanDurationAreDroppedAndResetEmptiesIt()
        {
            // With a 2 s duration and a 2.1 s sleep, 1.0 is older than the duration when 2.0
            // arrives, so it is dropped.
            _storage.TrendDurationSec = 2;
            _a.Value = 1.0;
            Thread.Sleep(2100);
            _a.Value = 2.0;
            _b.Value = 3.0;

            Assert.Equal(new[] { 2.0 }, Values(_a));

            // Reset is expected to empty both tags.
            await _storage.ResetAsync();

            Assert.Empty(Values(_a));
            Assert.Empty(Values(_b));
        }
    }
}
