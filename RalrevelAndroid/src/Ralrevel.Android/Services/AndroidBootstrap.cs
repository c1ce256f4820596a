/*
 * Adds the Android implementations of Facebook login, application closing and orientation control
 * to the shared dependency registrations. The base registrations run first, and each added service
 * is a single instance for the container's lifetime.
 */
using Autofac;
using Ralrevel.Shared.Core.DI;
using Ralrevel.Shared.Core.Pages.Interface;
using Ralrevel.Shared.Services.Authentication.Facebook;
using Ralrevel.Shared.Services.Shared;

// ReSharper disable once CheckNamespace
namespace Ralrevel.Droid.Services
{
    public class AndroidBootstrap : Bootstrap
    {
        protected override void RegisterDependencies(ContainerBuilder cb)
        {
            base.RegisterDependencies(cb);
            cb.RegisterType<FacebookAuthenticationService>().As<IFacebookAuthentication>().SingleInstance();
            cb.RegisterType<ApplicationService>().As<IApplicationService>().SingleInstance();
            cb.RegisterType<OrientationHandler>().As<IOrientationHandler>().SingleInstance();   
        }
    }
}
