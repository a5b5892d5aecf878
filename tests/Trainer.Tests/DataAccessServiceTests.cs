/*
 * Runs ServiceContext end to end against an OPC server and a local MQTT broker. Each test starts a
 * source that holds P1.SV, drives the viewer-side provider through RunViewerProvider, and then
 * calls the editor-side check and fetch with the same connection details. RunViewerProvider closes
 * ServiceContext.DataAccessClient at the end, so the next test starts from its own Initialize.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using DataAccess.CommonBinding;
using DataAccess.OpcConnection;
using DataAccess.Service;
using MQTTnet;
using MQTTnet.Server;
using Opc.StandIn;
using Trainer.MQ.Connection;
using Xunit;

namespace Trainer.Tests
{
    /// <summary>
    /// ServiceContext and the licensed prefixes are static: one class, in the collection that runs alone.
    /// </summary>
    [Collection(CommonSettingsCollection.Name)]
    public sealed class DataAccessServiceTests
    {
        /// <summary>
        /// More pool threads than the 2-core default: the checks and fetches sleep on pool threads while they poll,
        /// and would starve the MQTT client and the model's publisher on a loaded machine.
        /// </summary>
        public DataAccessServiceTests() => ThreadPool.SetMinThreads(8, 8);

        [Fact]
        public async Task OpcProviderReadsWritesAndEditorChecksAndFetchesTags()
        {
            // P1.SV starts at 0.0, so the write of 42 in RunViewerProvider shows up as a real
            // change.
            StandInServer.Start("opc-model", "Trainer.Model.1").SetValue("OPC.P1.SV", 0.0);
            var details = new OpcConnectionDetails { ServerHost = "opc-model", ServerName = "Trainer.Model.1" };

            RunViewerProvider(DataAccessEngineType.OPC, details, new MqConnectionDetails(), "OPC.");

            // An existing tag checks true; a missing one with a 200 ms timeout is expected to
            // return false rather than hang.
            Assert.True(await ServiceContext.CheckDataAccessSourceAsync(new CheckSourceAssets { Source = "OPC.P1.SV" }, details));
            Assert.False(await ServiceContext.CheckDataAccessSourceAsync(new CheckSourceAssets { Source = "OPC.P1.Missing", Timeout = 200 }, details));
            Assert.Contains("OPC.P1.SV", await ServiceContext.FetchAllDataAccessSourcesAsync(details));
            // Fetching from an unknown host, or from a host name containing a space, is expected
            // to give an empty list and not throw.
            Assert.Empty(await ServiceContext.FetchAllDataAccessSourcesAsync(new OpcConnectionDetails { ServerHost = "nowhere" }));
            Assert.Empty(await ServiceContext.FetchAllDataAccessSourcesAsync(new OpcConnectionDetails { ServerHost = "my host" }));
        }

        [Fact]
        public async Task MqProviderReadsWritesAndEditorChecksAndFetchesTags()
        {
            // Binding port 0 lets the OS pick a free loopback port; the listener is stopped so the
            // broker can take that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var options = new MqttServerOptionsBuilder().WithDefaultEndpoint()
                .WithDefaultEndpointBoundIPAddress(IPAddress.Loopback).WithDefaultEndpointPort(port).Build();
            using var broker = new MqttServerFactory().CreateMqttServer(options);
            await broker.StartAsync();
            // With TopicPrefix "model", the topic "model/MQ.P1.SV" published below is expected to
            // map back to the source "MQ.P1.SV".
            var details = new MqConnectionDetails { Host = "127.0.0.1", Port = port, TopicPrefix = "model" };

            RunViewerProvider(DataAccessEngineType.MQ, new OpcConnectionDetails(), details, "MQ.");

            // The MQ check gets the full test timeout, unlike the 200 ms given to the missing tag.
            Assert.True(await ServiceContext.CheckDataAccessSourceAsync(new CheckSourceAssets { Source = "MQ.P1.SV", Timeout = TestEnvironment.TimeoutMs }, details));
            Assert.False(await ServiceContext.CheckDataAccessSourceAsync(new CheckSourceAssets { Source = "MQ.P1.Missing", Timeout = 200 }, details));

            // the model publishes its tags every 100 ms, with no pause: the fetch still returns
            using var publishing = new CancellationTokenSource();
            // Publishes a retained 42 every 100 ms until cancelled, so the broker always has fresh
            // traffic during the fetch.
            var publisher = Task.Run(async () =>
            {
                while (!publishing.IsCancellationRequested)
                {
                    var message = new MqttApplicationMessageBuilder().WithTopic("model/MQ.P1.SV").WithPayload("42").WithRetainFlag(true).Build();
                    await broker.InjectApplicationMessage(new InjectedMqttApplicationMessage(message));
                    await Task.Delay(100);
                }
            });
            var fetch = ServiceContext.FetchAllDataAccessSourcesAsync(details);
            // WhenAny races the fetch against the timeout; Assert.Same fails if the delay finished
            // first.
            Assert.Same(fetch, await Task.WhenAny(fetch, Task.Delay(TestEnvironment.TimeoutMs)));
            // The result holds exactly one source, even though the same topic arrived many times.
            Assert.Equal(new[] { "MQ.P1.SV" }, fetch.Result);
            // The publisher is cancelled and awaited before the broker stops, so no injection runs
            // against a stopped broker.
            publishing.Cancel();
            await publisher;
            await broker.StopAsync();
        }

        /// <summary>
        /// As the viewer does: bindings added, provider started, a setpoint written; then stopped.
        /// </summary>
        private static void RunViewerProvider(DataAccessEngineType engine, OpcConnectionDetails opc, MqConnectionDetails mq, string prefix)
        {
            // Only this prefix is allowed, so the "Unlicensed." binding has to fail.
            TagBinding.AddSourcePrefixAllowed(prefix);
            ServiceContext.Initialize(engine, opc, mq, 50);
            var provider = ServiceContext.DataAccessProvider;
            var setpoint = new TagBinding { Source = prefix + "P1.SV" };
            var missing = new TagBinding { Source = prefix + "P1.Missing" };
            var unlicensed = new TagBinding { Source = "Unlicensed.P1.SV" };
            var values = new ConcurrentQueue<double>();
            int missingFailed = 0, unlicensedFailed = 0;
            // Events can be raised from provider threads, hence the concurrent queue and the
            // Interlocked counters.
            setpoint.ValueReaded += (_, e) => values.Enqueue(e.ToDouble());
            missing.FailedReaded += (_, _) => Interlocked.Increment(ref missingFailed);
            unlicensed.FailedReaded += (_, _) => Interlocked.Increment(ref unlicensedFailed);
            provider.AddReadBinding(setpoint);
            provider.AddWriteBinding(setpoint);
            provider.AddReadBinding(missing);
            provider.AddReadBinding(unlicensed);

            // Start returns the provider, and variables are resolved before the first write.
            provider.Start().ResolveVariables();
            provider.Write(setpoint, 42);

            Assert.True(TestEnvironment.WaitFor(() => values.Contains(42.0)));
            Assert.True(TestEnvironment.WaitFor(() => missingFailed > 0 && unlicensedFailed > 0));
            // A binding with a prefix that is not allowed is expected never to get a descriptor.
            Assert.Null(unlicensed.Descriptor);

            // After Stop, a write of 7.5 must not reach any read binding. The source must still
            // hold 42, and the bindings stay registered. The sleeps give pending work time to
            // finish and any stray read time to show up.
            provider.Stop();
            Thread.Sleep(100);
            provider.Write(setpoint, 7.5);
            Thread.Sleep(300);
            Assert.False(provider.IsStarted);
            Assert.DoesNotContain(7.5, values);
            Assert.Equal(42.0, Convert.ToDouble(ServiceContext.DataAccessClient.Read(new[] { setpoint.Descriptor })[0]));
            Assert.Contains(setpoint, provider.GetReadBindings());
            // ServiceContext is static, so the client is closed here before another test
            // initializes it.
            ServiceContext.DataAccessClient.Close();
        }
    }
}
