/*
 * Builds the Autofac dependency injection container for the app.
 */
using Autofac;

namespace Ralrevel.Shared.Core.DI
{
	public interface IBootstrap
	{
		IContainer CreateContainer();
	}
}
