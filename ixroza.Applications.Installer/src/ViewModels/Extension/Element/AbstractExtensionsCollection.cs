using System;
using System.Collections.Generic;
using System.Configuration;

namespace ixroza.Applications.Installer.ViewModels.Extension.Element
{
    using System.Collections;

    /// <summary>
    /// Defines a collection of configuration elements.
    /// </summary>
    internal abstract class AbstractExtensionsCollection<T> : ConfigurationElementCollection, IEnumerable<T>
        where T : ConfigurationElement, new()
    {
        /// <inheritdoc/>
        protected override ConfigurationElement CreateNewElement()
        {
            // Called by the configuration system for each "extension" entry it reads; the new()
            // constraint on T makes a parameterless instance always available.
            return Activator.CreateInstance<T>();
        }

        /// <summary>
        /// Positional access in file order; an out-of-range index throws from BaseGet rather than
        /// returning null.
        /// </summary>
        internal T this[int index]
        {
            get
            {
                return (T)BaseGet(index);
            }
            set
            {
                // Replacing keeps the slot: the old element is removed first so the new one lands
                // at the same index instead of shifting the rest.
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }

                BaseAdd(index, value);
            }
        }

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <value>The enumerator.</value>
        public new IEnumerator<T> GetEnumerator()
        {
            // The base enumerator is untyped, so each item is cast to T; an element of another
            // type would throw on enumeration.
            var enumerator = base.GetEnumerator();
            while (enumerator.MoveNext())
            {
                yield return (T)enumerator.Current;
            }
        }

        /// <summary>
        /// Adds the specified element to the configuration element collection.
        /// </summary>
        /// <param name="element">The element to add.</param>
        public void Add(T element)
        {
            // In a BasicMap collection, adding an element whose key already exists replaces it
            // instead of adding a second entry.
            BaseAdd(element);
        }

        /// <summary>
        /// Clears the collection.
        /// </summary>
        public new void Clear()
        {
            BaseClear();
        }

        /// <inheritdoc/>
        public override ConfigurationElementCollectionType CollectionType { get { return ConfigurationElementCollectionType.BasicMap; } }
    }
}
