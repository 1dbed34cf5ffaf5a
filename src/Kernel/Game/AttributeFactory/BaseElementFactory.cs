/*
 * Creates an object of the class in one assembly whose TAttribute carries the given Code, passing
 * args to its constructor and casting it to T.
 */
using System;
using System.Reflection;

namespace Kernel.Game.AttributeFactory
{
    /// <summary>
    /// Creates the class of an assembly that carries TAttribute with the given code.
    /// </summary>
    public class BaseElementFactory<TKey, TAttribute, TBase> where TAttribute : Attribute, IFactoryAttribute<TKey>
    {
        /// <summary>
        /// Static, so every factory with the same type arguments shares this cache, keyed by each
        /// attribute's Code.
        /// </summary>
        private static readonly AssemblyClassesCache<TKey, TAttribute> Cache =
            new AssemblyClassesCache<TKey, TAttribute>((type, attribute) => attribute.Code);

        private readonly Assembly _assembly;

        public BaseElementFactory(Assembly assembly)
        {
            _assembly = assembly;
        }

        public T GetFactoryElement<T>(TKey code, params object[] args) where T : TBase
        {
            return (T)Activator.CreateInstance(Cache[_assembly][code], args);
        }
    }
}
