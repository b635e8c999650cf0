/*
 * Resolves each service interface to one shared instance that is created on first request. Every
 * Get method forwards to GetService. GetService looks the interface up in the type map and falls
 * back to the optional map of type names. It then caches the created object by its implementation
 * type. All lookups and creation run under one lock, so concurrent callers receive the same
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ObvaTor.Core.Services;
using ObvaTor.Core.Utils;

namespace ObvaTor.Core.Composition
{
    /// <summary>
    /// Implements basic service locator using singleton instances of service objects.
    /// </summary>
    public class SignletonSetServiceLocator : IServiceLocatorImplementation
    {
        /// <summary>
        /// Maps each interface to its implementation type; this map is required.
        /// </summary>
        private readonly Dictionary<Type, Type> ifaceImplMap;
        /// <summary>
        /// Maps each interface to a type name resolved with Type.GetType; this map may be null.
        /// </summary>
        private readonly Dictionary<Type, string> indirIfaceImplMap;

        public SignletonSetServiceLocator(Dictionary<Type, Type> interfaceImplementationMap)
            : this(interfaceImplementationMap, null)
        {
        }

        public SignletonSetServiceLocator(Dictionary<Type, Type> interfaceImplementationMap, Dictionary<Type, string> indirectInterfaceImplementationMap)
        {
            // Only the direct map is required; a null name map just turns off the fallback lookup.
            if (interfaceImplementationMap == null)
            {
                throw new ArgumentNullException();
            }
            ifaceImplMap = interfaceImplementationMap;
            indirIfaceImplMap = indirectInterfaceImplementationMap;
        }

        /// <summary>
        /// Keyed by implementation type, so two interfaces mapped to the same type share one
        /// instance.
        /// </summary>
        private readonly Dictionary<Type, object> instanceMap = new Dictionary<Type, object>();
        private readonly object instanceMapLock = new object();
        public IConfigManager GetConfigManager()
        {
            return GetService<IConfigManager>();
        }

        public ITaxonomyManager GetTaxonomyManager()
        {
            return GetService<ITaxonomyManager>();
        }

        public ITaxonomyManagerEx GetTaxonomyManagerEx()
        {
            return GetService<ITaxonomyManagerEx>();
        }

        public IIndexManager GetIndexManager()
        {
            return GetService<IIndexManager>();
        }

        public IIndexManagerEx GetIndexManagerEx()
        {
            return GetService<IIndexManagerEx>();
        }

        public ITaxonomyAuthoringService GetTaxonomyAuthoringService()
        {
            return GetService<ITaxonomyAuthoringService>();
        }

        public ITaxonomyAuthoringServiceEx GetTaxonomyAuthoringServiceEx()
        {
            return GetService<ITaxonomyAuthoringServiceEx>();
        }

        public IQueryIndex GetIndexQueryService()
        {
            return GetService<IQueryIndex>();
        }

        public ITaxonomyProfiler GetTaxonomyProfiler()
        {
            return GetService<ITaxonomyProfiler>();
        }

        public ILicenceStore GetLicenceStore()
        {
            return GetService<ILicenceStore>();
        }

        public IKnownFSPaths GetFsPaths()
        {
            return GetService<IKnownFSPaths>();
        }

        public ITaxonomyNodeSuggestion GetSuggestionService()
        {
            return GetService<ITaxonomyNodeSuggestion>();
        }

        /// <summary>
        /// Returns null when neither map knows T, or when the type has no public parameterless
        /// constructor. Those failures are not cached, so they repeat on every call.
        /// </summary>
        protected T GetService<T>() where T : class
        {
            object instance;
            Type implType;
            string implTypeName;             
            lock (instanceMapLock)
            {
                if (!ifaceImplMap.TryGetValue(typeof(T), out implType))
                {
                    if (indirIfaceImplMap == null)
                    {
                        return null;
                    }
                    if (!indirIfaceImplMap.TryGetValue(typeof(T), out implTypeName))
                    {
                        return null;
                    }
                    // Passing true makes a name that cannot be resolved throw instead of returning
                    // null.
                    implType = Type.GetType(implTypeName, true);
                }
                if (instanceMap.TryGetValue(implType, out instance))
                {
                    // The cast throws InvalidCastException if the mapped type does not implement
                    // T.
                    return (T)instance;
                }
                ConstructorInfo ci = implType.GetConstructor(Type.EmptyTypes);
                if (ci == null)
                {
                    Trace.Warning("Constructor for type {0} is not found", implType);
                    return null;
                }
                // The constructor runs while the lock is held. Because lock is reentrant, a
                // constructor that asks this locator for other services on the same thread does
                // not deadlock.
                instance = ci.Invoke(null);
                instanceMap.Add(implType, instance);
            }
            return (T)instance;
        }
    }
}
