/*
 * Exercises the cache strategy's load and sync against the test server. The first test points the
 * data folder variable at a new temporary directory and clears App's static repository. It starts
 * once with the content endpoint on a closed port. It then seeds the cache: the landing and watch
 * models at the server's current revisions, and the support model at a random revision. Two
 * further starts, one online and one offline, show which entries were replaced and that the stored
 * cache outlives the server. The second test checks that a feed sync surfaces the HTTP failure.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using Autofac;
using Ralrevel.Shared;
using Ralrevel.Shared.Core.Caching.Interface;
using Ralrevel.Shared.Core.Caching.Models;
using Ralrevel.Shared.Models.Account;
using Ralrevel.Shared.Models.Speakers;
using Ralrevel.Shared.Models.Support;
using Ralrevel.Shared.Models.Watch;
using Ralrevel.Shared.Services.Cache;
using Ralrevel.Tests.Support;
using Xunit;

namespace Ralrevel.Tests.Rules
{
    [Collection("Server")]
    public class CacheTests
    {
        private readonly ServerFixture _fixture;

        public CacheTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        // The app's repository (App.Repository) on a fresh data folder, as at a first start.
        [Fact]
        public async Task Sync_SkipsUnchangedRevisions_ResyncsChangedOnesAndFeeds_CacheOutlivesTheServer()
        {
            // App keeps its repository in a private static field, so it is read through reflection
            // here and written back in finally, letting later tests see the value they had before.
            var repositoryField = typeof(App).GetField("_repository", BindingFlags.NonPublic | BindingFlags.Static);
            var previousRepository = repositoryField.GetValue(null);
            var previousDataDir = Environment.GetEnvironmentVariable("RALREVEL_DATA_DIR");
            var dataDir = Path.Combine(Path.GetTempPath(), "ralrevel-cache-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataDir);
            try
            {
                var container = _fixture.NewContainer();
                Environment.SetEnvironmentVariable("RALREVEL_DATA_DIR", dataDir);
                repositoryField.SetValue(null, null);

                // With nothing listening at the endpoint, the first start must leave the cache
                // marked invalid.
                var offline = await Started(container, DeadUrl());
                Assert.False(offline.LocalCacheValid);
                _fixture.Server.Configure();

                var repository = container.Resolve<ICacheRepository>();
                var statistics = await container.Resolve<ICacheSyncService>().Get();
                // Finds the server's current revision for a cache model by matching the Id of a
                // new instance against the sync statistics; Single throws if the model is listed
                // zero or several times.
                Guid Revision<T>() where T : BaseCacheModel, new() => statistics.Items.Single(i => i.ItemId == new T().Id).RevisionId;
                // Landing is saved at the current revision and is expected to keep "Cached".
                // Support gets a random revision, so it must be replaced. Watch is at the current
                // revision yet is expected to be refreshed as a feed.
                await repository.SaveToCache(Revision<LandingPageCacheModel>(), new LandingPageCacheModel { IsEmpty = false, Title = "Cached" });
                await repository.SaveToCache(Guid.NewGuid(), new SupportPageCacheModel { IsEmpty = false, Title = "Cached" });
                await repository.SaveToCache(Revision<WatchPageCacheModel>(), new WatchPageCacheModel { IsEmpty = false, ActiveWelcomeTitle = "Cached" });

                var synced = await Started(_fixture.NewContainer(), _fixture.Server.Url);
                Assert.True(synced.LocalCacheValid);
                Assert.Equal("Cached", synced.GetModel<LandingPageCacheModel>().Title);
                Assert.Equal("Support Ralrevel", synced.GetModel<SupportPageCacheModel>().Title);
                Assert.Equal("We Are Live", synced.GetModel<WatchPageCacheModel>().ActiveWelcomeTitle);

                // A third start with no server must still find a valid cache holding the synced
                // support title, read back from the data folder.
                var restarted = await Started(_fixture.NewContainer(), DeadUrl());
                Assert.True(restarted.LocalCacheValid);
                Assert.Equal("Support Ralrevel", restarted.GetModel<SupportPageCacheModel>().Title);
            }
            finally
            {
                // Restores App's repository and the data folder variable even when an assertion
                // fails, so later tests in the collection are not left on the temporary folder.
                repositoryField.SetValue(null, previousRepository);
                Environment.SetEnvironmentVariable("RALREVEL_DATA_DIR", previousDataDir);
                _fixture.Server.Configure();
            }
        }

        [Fact]
        public async Task FeedSync_FailsWithTheNetworkError_WhenSitecoreCannotBeReached()
        {
            var speakers = _fixture.NewContainer().Resolve<ICacheService<SpeakersPageCacheModel>>();
            // The service is resolved before the endpoint variable points at a closed port, so the
            // test expects the endpoint to be read when the sync runs, not when the service is
            // built.
            Environment.SetEnvironmentVariable("RALREVEL_SITECORE_ENDPOINT", DeadUrl());
            try
            {
                await Assert.ThrowsAsync<HttpRequestException>(() => speakers.SyncCacheModel(Guid.Empty));
            }
            finally
            {
                _fixture.Server.Configure();
            }
        }

        // Load + Sync as the splash screen does, with Sitecore at the given address.
        private static async Task<ICacheStrategy> Started(IContainer container, string sitecore)
        {
            // The endpoint travels through a process-wide environment variable; the Server
            // collection keeps xUnit from running these classes in parallel, which the tests rely
            // on.
            Environment.SetEnvironmentVariable("RALREVEL_SITECORE_ENDPOINT", sitecore);
            var strategy = container.Resolve<ICacheStrategy>();
            await strategy.Load();
            await strategy.Sync();
            return strategy;
        }

        private static string DeadUrl()
        {
            // Binding to port 0 lets the OS pick a free port. Stopping the listener frees it
            // again, so the returned address is expected to refuse connections, although another
            // process could take the port in between.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return $"http://127.0.0.1:{port}";
        }
    }
}
