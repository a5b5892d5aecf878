/*
 * Tests TagBinding persistence through TagBindingFactory, the ValueScale range mapping, and the
 * read loop's notifications. Only the nested Factory class touches the static CommonSettings, so
 * only that class joins the serial collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DataAccess.CommonBinding;
using DataAccess.CommonBinding.VariableDescriptor;
using Shared.Other;
using Trainer.Settings.Common;
using Xunit;

namespace Trainer.Tests
{
    public sealed class TagBindingTests
    {
        /// <summary>
        /// An empty subclass gives a binding a descriptor whose IsFailed flag the test can switch.
        /// </summary>
        private sealed class Descriptor : DescriptorBase
        {
        }

        [Collection(CommonSettingsCollection.Name)]
        public sealed class Factory
        {
            [Fact]
            public void BindingsAreSavedByUnitAndReopenedWithScaleAndLimits()
            {
                CommonSettings.ProjectDirectory = TestEnvironment.NewProjectDirectory();
                var saved = TagBindingFactory.GetOrAdd("U7.FIC701.PV");
                saved.Scale = new ValueScale { Minimum = 0, Maximum = 250, MeasureUnit = "м3/ч", Format = "F2" };
                saved.Limits = new AlarmLimits { Hi = 200, HiEnabled = true };

                TagBindingFactory.SaveBindingContainers();

                // Containers are named by source without the parameter: "U7.FIC701.PV" is saved to
                // "U7.FIC701.bindings".
                var container = Path.Combine(TagBindingFactory.BindingsDirectory, "U7.FIC701.bindings");
                var stored = Assert.IsType<List<TagBinding>>(SerializeHelperXML.Deserialize(typeof(List<TagBinding>), container));
                var reopened = Assert.Single(stored, e => e.Source == "U7.FIC701.PV");
                Assert.Equal(250, reopened.Scale.Maximum);
                Assert.True(reopened.Limits.HiEnabled);

                // A container written by hand for U8.TIC801 is expected to be picked up by
                // OpenBindings. The U9 binding, added only in memory, is expected to be dropped.
                reopened.Source = "U8.TIC801.PV";
                SerializeHelperXML.Serialize(new List<TagBinding> { reopened }, typeof(List<TagBinding>),
                    Path.Combine(TagBindingFactory.BindingsDirectory, "U8.TIC801.bindings"));

                TagBindingFactory.GetOrAdd("U9.PreviousProject.PV");
                TagBindingFactory.OpenBindings();

                Assert.Null(TagBindingFactory.Get("U9.PreviousProject.PV"));
                var opened = TagBindingFactory.Get("U8.TIC801.PV");
                Assert.Equal("м3/ч", opened.Scale.MeasureUnit);
                Assert.Equal(200, opened.Limits.Hi);
                // The source splits on dots: "U8.TIC801.PV" gives the parameter "PV" and the point
                // id "TIC801".
                Assert.Equal("PV", opened.GetParameter());
                Assert.Equal("TIC801", opened.GetPointId());
            }
        }

        [Fact]
        public void ValueScaleMapsTheInputRangeOntoTheScale()
        {
            // 2 is halfway through the input range 0 to 4, so it maps to 50 on 0 to 100.
            Assert.Equal(50, ValueScale.ToScale(2, 0, 4, 0, 100));
        }

        [Fact]
        public void ReadLoopNotifiesOnlyChangesAndFailures()
        {
            var binding = new TagBinding { Source = "U1.P1.STT", Descriptor = new Descriptor() };
            var readed = new List<double>();
            var failed = 0;
            binding.ValueReaded += (s, e) => readed.Add(e.ToDouble());
            binding.FailedReaded += (s, e) => failed++;

            // Only changes raise ValueReaded: 1.0, 1.0, 2, 2.0 give the two reports 1.0 and 2.0,
            // since int 2 and double 2.0 count as equal.
            foreach (var value in new IComparable[] { 1.0, 1.0, 2, 2.0 })
            {
                binding.SetValueWithoutEventValueReadedInvoke(value);
                binding.ForceValueReadedInvoke();
            }
            // In imitation mode the read 3.0 is neither reported nor kept: Value still converts to
            // 2.
            binding.IsImitationMode = true;
            binding.SetValueWithoutEventValueReadedInvoke(3.0);
            binding.ForceValueReadedInvoke();
            // A failed descriptor raises FailedReaded once, and raises no value event.
            binding.Descriptor.IsFailed = true;
            binding.ForceValueReadedInvoke();

            Assert.Equal(new[] { 1.0, 2.0 }, readed);
            Assert.Equal(1, failed);
            Assert.Equal(2, TagBinding.ToInt(binding.Value));

            binding.Descriptor.IsFailed = false;
            // After ResetValue, the next read reports 0.0 as a change.
            binding.ResetValue();
            binding.ForceValueReadedInvoke();
            Assert.Equal(new[] { 1.0, 2.0, 0.0 }, readed);
        }
    }
}
