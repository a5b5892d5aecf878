/*
 * Checks two kinds of persistence. TagBindingFactory saves into whichever ProjectDirectory is
 * current when SaveBindingContainers runs. TrainerViewerSettings written to a file reads back with
 * the same project and screens.
 */
using System.IO;
using DataAccess.CommonBinding;
using Trainer.Settings;
using Trainer.Settings.Common;
using Xunit;

namespace Trainer.Tests
{
    [Collection(CommonSettingsCollection.Name)]
    public sealed class ModelLayerTests
    {
        [Fact]
        public void BindingsAreSavedIntoTheCurrentProjectAfterAnotherProject()
        {
            CommonSettings.ProjectDirectory = TestEnvironment.NewProjectDirectory();
            TagBindingFactory.GetOrAdd("U1.FIC101.PV");
            TagBindingFactory.SaveBindingContainers();

            var second = TestEnvironment.NewProjectDirectory();
            CommonSettings.ProjectDirectory = second;
            // A save after switching projects is expected to write the binding made earlier into
            // the second project. The file is named by unit and point: "U1.FIC101.PV" gives
            // "U1.FIC101.bindings".
            TagBindingFactory.SaveBindingContainers();

            Assert.True(File.Exists(Path.Combine(second, "Bindings", "U1.FIC101.bindings")));
        }

        [Fact]
        public void ViewerSettingsWrittenByTheEditorAreReadByTheViewer()
        {
            var file = Path.Combine(TestEnvironment.NewProjectDirectory(), TrainerViewerSettings.SettingsFile);
            var settings = TrainerViewerSettings.Open(file, true);
            settings.Project = @"C:\Demo\Demo.project";
            settings.ViewerOnScreens.Add(new ScreenSettings { DeviceName = @"\\.\DISPLAY2", IsChecked = true });
            TrainerViewerSettings.Save(settings);

            var reopened = TrainerViewerSettings.Open(file, true);

            Assert.Equal(@"C:\Demo\Demo.project", reopened.Project);
            // The list round-trips with its single screen and that screen's IsChecked flag.
            Assert.True(Assert.Single(reopened.ViewerOnScreens).IsChecked);
        }
    }
}
