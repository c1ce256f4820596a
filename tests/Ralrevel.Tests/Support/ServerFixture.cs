using System;
using System.IO;
using System.Threading;
using Autofac;
using Ralrevel.Shared.Core.DI;
using Xunit;

namespace Ralrevel.Tests.Support
{
    // One stand-in server for the collection, with the app's settings and a fresh data folder set before anything is resolved.
    public sealed class ServerFixture : IDisposable
    {
        /// <summary>
        /// One folder for every container of the run, so a later container sees what an earlier one
        /// stored.
        /// </summary>
        private readonly string _dataDir = Path.Combine(Path.GetTempPath(), "ralrevel-tests-" + Guid.NewGuid().ToString("N"));

        public ServerFixture()
        {
            // Each container's NotificationService holds a pool thread for its queue; the app has one, the tests many.
            ThreadPool.SetMinThreads(64, 64);
            Server = new StandInServer();
            Configure();
        }

        public StandInServer Server { get; }

        // A container as the app builds it at start, pointed at this server.
        public IContainer NewContainer()
        {
            // Environment variables are process-wide, and another server's Configure may have
            // repointed them. They are set again before every container.
            Configure();
            return new Bootstrap().CreateContainer();
        }

        private void Configure()
        {
            Environment.SetEnvironmentVariable("RALREVEL_DATA_DIR", _dataDir);
            Server.Configure();
        }

        public void Dispose()
        {
            Server.Dispose();
            // IOException also covers a folder that is already missing, so teardown never fails on
            // it.
            try { Directory.Delete(_dataDir, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// The name must match the [Collection("Server")] attributes for the fixture to be shared.
    /// </summary>
    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
