/*
 * Runs the content services against the shared local server, building a fresh Autofac container
 * for each check. The first test reads raw items through ISitecoreSync. It checks field values,
 * the order of child items, and that image fields come back as absolute media URLs that the server
 * actually serves. The second test checks the cache statistics, then runs Load and Sync on
 * ICacheStrategy and reads each typed model. A second container then calls only Load, which shows
 * that the synced models were kept for the next start.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Autofac;
using Ralrevel.Shared.Core.Caching.Interface;
using Ralrevel.Shared.Models.Account;
using Ralrevel.Shared.Models.Common;
using Ralrevel.Shared.Models.Featured;
using Ralrevel.Shared.Models.Settings;
using Ralrevel.Shared.Models.Speakers;
using Ralrevel.Shared.Models.Support;
using Ralrevel.Shared.Models.Watch;
using Ralrevel.Shared.Services.Cache;
using Ralrevel.Shared.Services.Sitecore;
using Ralrevel.Tests.Support;
using Xunit;

namespace Ralrevel.Tests.Services
{
    /// <summary>
    /// Every class in the "Server" collection shares one ServerFixture, so xUnit runs these tests
    /// one after another rather than in parallel.
    /// </summary>
    [Collection("Server")]
    public class SitecoreContentTests
    {
        private readonly ServerFixture _fixture;
        /// <summary>
        /// The server's port is picked when it starts, so expected media URLs are built from this
        /// value rather than written out in full.
        /// </summary>
        private string Url => _fixture.Server.Url;

        public SitecoreContentTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task SitecoreSync_ReadsItemFieldsWithLinksAndImages()
        {
            // NewContainer also re-applies the environment settings, so the container resolves its
            // services against this server.
            var sync = _fixture.NewContainer().Resolve<ISitecoreSync>();

            // The settings item is fetched by the id its cache model carries, and GetFields turns
            // it into a field-name-to-value map.
            var settings = sync.GetFields(await sync.GetSitecoreItemAsync(new SettingsPageCacheModel().Id));
            Assert.Equal("https://www.facebook.com/ralrevel", settings["Facebook"]);
            Assert.Equal("Facebook", settings["Facebook Text"]);

            var slides = await sync.GetChildItems("{796BF476-2374-44E8-BA64-05DDCD4BD720}");
            // The comparison is by sequence, so GetChildItems must return the children in their
            // content order, not just the right set.
            Assert.Equal(new[] { "Worship Music", "Kids Ministry", "Ways To Give" }, slides.Select(s => sync.GetFields(s)["Title"]));
            var image = sync.GetFields(slides[0])["Image"];
            // The image field is expected as an absolute URL on the server, not a raw media
            // reference, and the GET below proves it resolves.
            Assert.Equal($"{Url}/~/media/9002dd940ffe53319971dbb2acbd6597.ashx", image);
            using (var http = new HttpClient())
                Assert.True((await http.GetAsync(image)).IsSuccessStatusCode);
        }

        [Fact]
        public async Task CacheStrategy_SyncsEachModelFromStatistics_AndKeepsItForTheNextStart()
        {
            var container = _fixture.NewContainer();
            var statistics = await container.Resolve<ICacheSyncService>().Get();
            Assert.Equal("/sitecore/content/Mobile", statistics.RootPath);
            // Superset requires every item with a nonempty revision to be one of these seven model
            // ids. Items whose RevisionId is Guid.Empty are filtered out, so they may appear in
            // the statistics without failing the check.
            Assert.Superset(new[] { new LandingPageCacheModel().Id, new ValidationMessageCacheModel().Id, new SettingsPageCacheModel().Id,
                    new FeaturedPageCacheModel().Id, new SupportPageCacheModel().Id, new SpeakersPageCacheModel().Id, new WatchPageCacheModel().Id }.ToHashSet(),
                statistics.Items.Where(i => i.RevisionId != Guid.Empty).Select(i => i.ItemId).ToHashSet());

            var cache = container.Resolve<ICacheStrategy>();
            // Sync follows Load, and LocalCacheValid is only asserted after both have run.
            await cache.Load();
            await cache.Sync();
            Assert.True(cache.LocalCacheValid);

            Assert.Equal("Welcome to Ralrevel", cache.GetModel<LandingPageCacheModel>().Title);
            Assert.Equal("*Passwords do not match", cache.GetModel<ValidationMessageCacheModel>().PasswordNotMatchingError);
            Assert.Equal("https://www.portal.example/privacy-policy", cache.GetModel<SettingsPageCacheModel>().PrivacyPolicyUrl);

            var support = cache.GetModel<SupportPageCacheModel>();
            Assert.Equal(("Support Ralrevel", "https://www.portal.example/donate", $"{Url}/~/media/bbd553dfb5ff554e9291a607bddccfa1.ashx"),
                (support.Title, support.DonationUrl, support.BackgroundImageUrl));

            var watch = cache.GetModel<WatchPageCacheModel>();
            Assert.Equal(("We Are Live", $"{Url}/lwc/mobile/share"), (watch.ActiveWelcomeTitle, watch.ShareApplicationUrl));
            Assert.Contains("/sunday-live/", watch.ActiveLiveStream);
            // Only the format of StartTimeUtc is checked, not its value.
            Assert.True(DateTime.TryParse(watch.StartTimeUtc, out _));

            var speakers = cache.GetModel<SpeakersPageCacheModel>().Speakers;
            // Session titles must appear in this exact order for the speaker to match.
            Assert.Contains(speakers, s => s.SpeakerName == "Grace Holt" && s.Times.Select(t => t.Title).SequenceEqual(new[] { "Morning Worship", "Bible Study" }));
            Assert.Contains(speakers, s => s.SpeakerName == "Miriam Vance" && s.SpeakerImageUrl == $"{Url}/~/media/bf019bc81fac5202a461199ebc0ca11d.ashx");

            var featured = cache.GetModel<FeaturedPageCacheModel>();
            Assert.Equal("Explore More", featured.SliderTitle);
            Assert.Equal(new[] { "A Season of Hope", "Speaking This Week", "Hope For Every Season", "Spring Retreat" }, featured.CarouselItems.Select(c => c.Title));
            var hope = featured.CarouselItems[0];
            Assert.Equal(("New Series", "Read More", "https://www.portal.example/series/hope", $"{Url}/~/media/489fa801f0ee530f8bee19416a4f5260.ashx"),
                (hope.LeadInText, hope.LinkText, hope.LinkUrl, hope.BackgroundImageUrl));
            Assert.Equal(("Grace Holt", $"{Url}/~/media/e00b6f7b3bd95b85901c1b24c6900b64.ashx"), (featured.CarouselItems[1].LeadInText, featured.CarouselItems[1].BackgroundImageUrl));
            // The third carousel item differs from the first two in type and carries a tag.
            Assert.Equal((CarouselItemType.ProductSlider, "NEW"), (featured.CarouselItems[2].ItemType, featured.CarouselItems[2].ItemTag));
            Assert.Equal(new[] { "Listen", "Learn More", "Give" }, featured.SliderItems.Select(s => s.LinkText));

            // This container uses the same data folder and calls Load without Sync. A valid cache
            // and the expected SliderTitle therefore show that the models synced above were
            // written where a later start reads them.
            var restarted = _fixture.NewContainer().Resolve<ICacheStrategy>();
            await restarted.Load();
            Assert.True(restarted.LocalCacheValid);
            Assert.Equal("Explore More", restarted.GetModel<FeaturedPageCacheModel>().SliderTitle);
        }
    }
}
