/*
 * Finds the types in an assembly that carry TAttribute directly, not by inheritance, and maps each
 * to a key computed by the selector from the type and attribute. Results are cached per assembly,
 * and the assembly's type list is cached separately, both under locks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Kernel.Game.AttributeFactory
{
	public sealed class AssemblyClassesCache<TKey, TAttribute> where TAttribute : Attribute
	{
		private readonly object _syncRoot = new object();
		private readonly Dictionary<Assembly, Dictionary<TKey, Type>> _cache;
		private readonly Func<Type, TAttribute, TKey> _keySelector;

		public AssemblyClassesCache(Func<Type, TAttribute, TKey> keySelector)
		{
			_cache = new Dictionary<Assembly, Dictionary<TKey, Type>>();
			_keySelector = keySelector;
		}

		public Dictionary<TKey, Type> this[Assembly assembly]
		{
			get
			{
				lock (_syncRoot)
				{
					Dictionary<TKey, Type> result;
					if (_cache.TryGetValue(assembly, out result))
					{
						return result;
					}

					var types = AssemblyClassesCacheBase.Get(assembly)
						.SelectMany(t => t.GetCustomAttributes(typeof (TAttribute), false)
							.Cast<TAttribute>().Select(attribute => new {Type = t, Attribute = attribute}))
						.Where(t => t.Attribute != null);

					// ToDictionary throws on duplicate keys, so the selector must yield a distinct
					// key per type and attribute; a type with several such attributes adds one
					// entry each. Nothing is cached if it throws.
					return (_cache[assembly] = types.ToDictionary(t => _keySelector(t.Type, t.Attribute),
						t => t.Type));
				}
			}
		}

		internal static class AssemblyClassesCacheBase
		{
			private static readonly Dictionary<Assembly, List<Type>> Cache =
				new Dictionary<Assembly, List<Type>>();

			private static readonly object SyncRoot = new object();

			public static IEnumerable<Type> Get(Assembly assembly)
			{
				lock (SyncRoot)
				{
					List<Type> result;
					if (Cache.TryGetValue(assembly, out result))
					{
						return result;
					}

					return Cache[assembly] = assembly.GetTypes().ToList();
				}

			}
		}
	}
}
