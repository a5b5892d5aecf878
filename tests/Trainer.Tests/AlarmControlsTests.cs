/*
 * Unit tests for the alarm controls: one pins the sort order of Criticalness, the other checks
 * that unchecking a location in the user filters reports one change and hides only that location.
 */
using Trainer.Alarm.Controls;
using Trainer.Alarm.Controls.ViewModel;
using Trainer.Alarm.Storage;
using Xunit;

namespace Trainer.Tests
{
    public sealed class AlarmControlsTests
    {
        [Fact]
        public void CriticalnessOrdersByPriorityThenActivityThenAcknowledge()
        {
            var criticalInactive = new Criticalness(AlarmPriority.Critical, AlarmState.Unacknowledged, AlarmStatus.Inactive);
            var highActive = new Criticalness(AlarmPriority.High, AlarmState.Unacknowledged, AlarmStatus.Active);
            var highActiveAcknowledged = new Criticalness(AlarmPriority.High, AlarmState.Acknowledged, AlarmStatus.Active);
            var highInactive = new Criticalness(AlarmPriority.High, AlarmState.Unacknowledged, AlarmStatus.Inactive);

            // A negative result means the left value sorts first; Critical but inactive still
            // comes before High and active, so priority outweighs activity.
            Assert.True(criticalInactive.CompareTo(highActive) < 0);
            Assert.True(highActive.CompareTo(highActiveAcknowledged) < 0);
            // Acknowledged but active comes before unacknowledged but inactive, so activity
            // outweighs acknowledgement.
            Assert.True(highActiveAcknowledged.CompareTo(highInactive) < 0);
        }

        [Fact]
        public void UncheckedLocationIsHiddenAndChangeIsReported()
        {
            var filters = new SetUserFiltersViewModel();
            filters.SetLocations(new[] { "Цех 1", "Цех 2" });
            int changes = 0;
            filters.FiltersChanged += (sender, args) => changes++;

            filters.Locations[0].IsChecked = false;

            Assert.Equal(1, changes);
            Assert.False(filters.IsVisible("Цех 1"));
            Assert.True(filters.IsVisible("Цех 2"));
            // A name never passed to SetLocations stays visible.
            Assert.True(filters.IsVisible("Склад"));
        }
    }
}
