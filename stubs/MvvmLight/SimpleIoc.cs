// Stand-in for MvvmLightLibs' GalaSoft.MvvmLight.Ioc (GalaSoft.MvvmLight.Extras, not served): SimpleIoc and PreferredConstructorAttribute.
// SimpleIoc.Default is the container; Register<TClass>() makes TClass known, and its first GetInstance creates it through the constructor
// marked [PreferredConstructor] (else its only public one), its parameters taken from the container, and then gives that same instance.
// It is CommonServiceLocator's IServiceLocator, as ViewModelLocator hands it to ServiceLocator.SetLocatorProvider.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CommonServiceLocator;

namespace GalaSoft.MvvmLight.Ioc
{
    [AttributeUsage(AttributeTargets.Constructor)]
    public sealed class PreferredConstructorAttribute : Attribute
    {
    }

    public class SimpleIoc : ServiceLocatorImplBase
    {
        private readonly object _lock = new object();
        private readonly HashSet<Type> _registered = new HashSet<Type>();
        private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public static SimpleIoc Default { get; } = new SimpleIoc();

        public void Register<TClass>() where TClass : class
        {
            lock (_lock)
            {
                if (_registered.Contains(typeof(TClass)))
                    throw new InvalidOperationException($"There is already a class registered for {typeof(TClass).FullName}.");
                _registered.Add(typeof(TClass));
            }
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            lock (_lock)
            {
                if (!_registered.Contains(serviceType))
                    throw new ActivationException($"Type not found in cache: {serviceType.FullName}.");
                if (!_instances.TryGetValue(serviceType, out object instance))
                {
                    ConstructorInfo constructor = PreferredConstructor(serviceType);
                    object[] parameters = constructor.GetParameters().Select(p => DoGetInstance(p.ParameterType, null)).ToArray();
                    instance = constructor.Invoke(parameters);
                    _instances.Add(serviceType, instance);
                }
                return instance;
            }
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            lock (_lock)
            {
                if (!_registered.Contains(serviceType))
                    return new object[0];
            }
            return new[] { DoGetInstance(serviceType, null) };
        }

        private static ConstructorInfo PreferredConstructor(Type serviceType)
        {
            ConstructorInfo[] constructors = serviceType.GetConstructors();
            if (constructors.Length == 1)
                return constructors[0];
            ConstructorInfo preferred = constructors.FirstOrDefault(c => c.GetCustomAttribute<PreferredConstructorAttribute>() != null);
            return preferred ?? throw new ActivationException($"Cannot create {serviceType.Name}: it has no public constructor, or several and none marked with PreferredConstructor.");
        }
    }
}
