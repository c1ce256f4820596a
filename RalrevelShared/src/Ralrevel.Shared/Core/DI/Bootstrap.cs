/*
 * Builds the Autofac container the app resolves services, view models and cache objects from.
 * Subclasses can override RegisterDependencies to add registrations or replace earlier ones before
 * Build. Cache objects are registered with a priority and an update flag and are all handed to
 * CacheStrategy as one collection.
 */
using System.Net.Http;
using Autofac;
using Ralrevel.Shared.Core.ApplicationState;
using Ralrevel.Shared.Core.Authentication.Interface;
using Ralrevel.Shared.Core.Caching;
using Ralrevel.Shared.Core.Caching.Interface;
using Ralrevel.Shared.Core.Caching.Models;
using Ralrevel.Shared.Core.Renderers.Video;
using Ralrevel.Shared.Core.Renderers.Video.Interface;
using Ralrevel.Shared.Core.ViewModel.Interface;
using Ralrevel.Shared.Models.Account;
using Ralrevel.Shared.Models.Common;
using Ralrevel.Shared.Models.Featured;
using Ralrevel.Shared.Models.Settings;
using Ralrevel.Shared.Models.Speakers;
using Ralrevel.Shared.Models.Support;
using Ralrevel.Shared.Models.Watch;
using Ralrevel.Shared.Services.API;
using Ralrevel.Shared.Services.AppLink;
using Ralrevel.Shared.Services.Authentication;
using Ralrevel.Shared.Services.Authentication.Email;
using Ralrevel.Shared.Services.Cache;
using Ralrevel.Shared.Services.Config;
using Ralrevel.Shared.Services.Featured;
using Ralrevel.Shared.Services.Notifications;
using Ralrevel.Shared.Services.Shared;
using Ralrevel.Shared.Services.Sitecore;
using Ralrevel.Shared.Services.Streaming;
using Ralrevel.Shared.Services.Streaming.Interface;
using Ralrevel.Shared.Services.Tracking;
using Ralrevel.Shared.Services.User;

namespace Ralrevel.Shared.Core.DI
{
    public class Bootstrap : IBootstrap
    {
        public IContainer CreateContainer()
        {
            var cb = new ContainerBuilder();
            RegisterDependencies(cb);
            return cb.Build();
        }

        protected virtual void RegisterDependencies(ContainerBuilder cb)
        {
            // The shared assembly is scanned below for view models and cache services.
            var assembly = typeof(Bootstrap).Assembly;

            // SingleInstance registrations share one object across the app. Those without it get a
            // new instance on each resolve, which is Autofac's default.
            cb.RegisterType<ConfigurationService>().As<IConfigurationService>().SingleInstance();
            cb.RegisterType<NotificationService>().As<INotificationService>().SingleInstance();
            cb.RegisterType<ApplicationState.ApplicationState>().As<IApplicationState>().SingleInstance();
            cb.RegisterType<StreamingProcessor>().As<IStreamingProcessor>().SingleInstance();
            cb.RegisterType<UserService>().As<IUserService>().SingleInstance();
            cb.RegisterType<FormControls>().As<IFormControls>().SingleInstance();
            cb.RegisterType<PlayerState>().As<IPlayerState>().SingleInstance();
            cb.RegisterType<AnalyticsService>().As<IAnalyticsService>().SingleInstance();
            cb.RegisterType<SecureStorageService>().As<ISecureStorageService>().SingleInstance();
            cb.RegisterType<SubscriptionService>().As<ISubscriptionService>();
            cb.RegisterType<CrmMetadataService>().As<ICrmMetadataService>();
            cb.RegisterType<ProductService>().As<IProductService>();
            cb.RegisterType<SitecoreSync>().As<ISitecoreSync>();
            cb.RegisterType<SitecoreDynamicDataSync>().As<ISitecoreDynamicDataSync>().SingleInstance();
            cb.RegisterType<CacheSyncService>().As<ICacheSyncService>();
            cb.RegisterType<ApplicationLinkingService>().As<ILinkService>();
            cb.RegisterType<EmailAuthentication>().As<IEmailAuthentication>();
            cb.RegisterType<AuthenticationFactory>().As<IAuthenticationFactory>();
            // Open generic registration, so IApiService<X> resolves to ApiService<X> for any X.
            cb.RegisterGeneric(typeof(ApiService<>)).As(typeof(IApiService<>));
            // One HttpClient instance is shared by every consumer that asks for it.
            cb.Register(c => new HttpClient()).SingleInstance();

            // Every view model is resolvable by its concrete type, which is how BaseContentPage
            // obtains its TViewModel.
            cb.RegisterAssemblyTypes(assembly).Where(t => typeof(IViewModel).IsAssignableFrom(t)).AsSelf();
            // Registers each concrete ICacheService<T> implementation under its closed interface;
            // CacheObject<T> needs these.
            cb.RegisterAssemblyTypes(assembly).AsClosedTypesOf(typeof(ICacheService<>));

            // The repository is not built by the container; each resolve returns whatever
            // App.Repository holds at that moment.
            cb.Register(c => App.Repository).As<ICacheRepository>();
            // CacheStrategy receives every ICacheObject registered below as an IEnumerable.
            // Because it is a single instance, that set of cache objects is built once.
            cb.RegisterType<CacheStrategy>().As<ICacheStrategy>().SingleInstance();
            // Lower priorities load and sync first. Passing true, as for the watch and speakers
            // models, makes that object sync every time regardless of revision.
            RegisterCacheObject<ValidationMessageCacheModel>(cb, 0);
            RegisterCacheObject<LandingPageCacheModel>(cb, 1);
            RegisterCacheObject<SettingsPageCacheModel>(cb, 2);
            RegisterCacheObject<WatchPageCacheModel>(cb, 3, true);
            RegisterCacheObject<FeaturedPageCacheModel>(cb, 4);
            RegisterCacheObject<SupportPageCacheModel>(cb, 5);
            RegisterCacheObject<SpeakersPageCacheModel>(cb, 6, true);
        }

        /// <summary>
        /// A lambda registration is used because priority and alwaysUpdate are plain values, not
        /// services the container could supply.
        /// </summary>
        private static void RegisterCacheObject<T>(ContainerBuilder cb, int priority, bool alwaysUpdate = false) where T : BaseCacheModel, new()
        {
            cb.Register(c => new CacheObject<T>(c.Resolve<ICacheRepository>(), c.Resolve<ICacheService<T>>(), priority, alwaysUpdate))
                .As<ICacheObject>();
        }
    }
}
