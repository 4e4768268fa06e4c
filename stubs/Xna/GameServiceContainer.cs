// Stand-in for XNA Game Studio 3.1: GameServiceContainer. Services by type; the graphics device
// manager registers itself as IGraphicsDeviceService.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    public class GameServiceContainer : IServiceProvider
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        internal GameServiceContainer()
        {
        }

        internal void AddService(Type type, object provider)
        {
            services[type] = provider;
        }

        public object GetService(Type serviceType)
        {
            services.TryGetValue(serviceType, out object service);
            return service;
        }
    }
}
