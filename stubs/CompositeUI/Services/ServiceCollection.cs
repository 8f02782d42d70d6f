// Stand-in for the service container of Microsoft.Practices.CompositeUI (Composite UI Application Block): one service instance per type on a WorkItem.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.CompositeUI.Services
{
    public class ServiceCollection
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public TService Add<TService>(TService service)
        {
            services.Add(typeof(TService), service);
            return service;
        }
    }
}
