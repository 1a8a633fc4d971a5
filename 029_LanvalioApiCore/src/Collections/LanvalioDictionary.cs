/*
 * Wraps a private Dictionary and exposes it to scripts, with every change taking one path. The
 * indexer setter and Add first call CheckChange (the read-only check, then ValidateValue). They
 * then change m_items and raise ItemAdded or ValueChanged. Remove and Clear only check read-only
 * before changing m_items and raising ItemRemoved or ItemsCleared. Reads and enumeration go
 * straight to m_items and raise nothing. Events fire after the change, so a handler sees the new
 * contents, and an exception thrown by a handler leaves the change in place.
 */
using Home.Scripting.Attributes;
using System;
using System.Collections;
using System.Collections.Generic;

namespace LanvalioApi.Core.Collections
{
    /// <summary>
    /// A dictionary handed to scripts which tells its owner about every change made through it, so
    /// the owner can write the change back to the data the dictionary was built from.
    /// </summary>
    [LanvalioClassDoc("LanvalioDictionary", "A dictionary which reports changes made to it back to the object it belongs to.")]
    [LANVALIOLibrary("Collections")]
    [LanvalioVersion("1.60")]
    [LanvalioAuthor("author_one@devteam.example")]
    [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
    public class LanvalioDictionary<K, V> : IDictionary<K, V>
    {
        /// <summary>
        /// Raised after the value of an existing key is changed, and (as ItemAdded) after a new key is added.
        /// </summary>
        public delegate void ValueChangedDel(K key, V newValue, LanvalioDictionary<K, V> dictionary);

        /// <summary>
        /// Raised after a key is removed.
        /// </summary>
        public delegate void ItemRemovedDel(K key, LanvalioDictionary<K, V> dictionary);

        /// <summary>
        /// Raised after all keys are removed.
        /// </summary>
        public delegate void ItemsClearedDel(LanvalioDictionary<K, V> dictionary);

        /// <summary>
        /// Asked before a value is stored; returns null to accept it or the reason it is refused.
        /// </summary>
        public delegate string ValidateValueDel(K key, V value, LanvalioDictionary<K, V> dictionary);

        /// <summary>
        /// Fires only from the indexer setter when the key was already present. It fires even when
        /// the new value equals the old one, since no comparison is made.
        /// </summary>
        [LanvalioEventDoc("ValueChanged", "Raised when the value of an existing key is changed")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        public event ValueChangedDel ValueChanged;

        /// <summary>
        /// Fires from Add, and from the indexer setter when the key was absent, with the value just
        /// stored.
        /// </summary>
        [LanvalioEventDoc("ItemAdded", "Raised when a new key is added")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        public event ValueChangedDel ItemAdded;

        /// <summary>
        /// Fires only when Remove actually removed a key; a miss raises nothing.
        /// </summary>
        [LanvalioEventDoc("ItemRemoved", "Raised when a key is removed")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        public event ItemRemovedDel ItemRemoved;

        /// <summary>
        /// Fires on every Clear, including one on an already empty dictionary.
        /// </summary>
        [LanvalioEventDoc("ItemsCleared", "Raised when all keys are removed")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        public event ItemsClearedDel ItemsCleared;

        /// <summary>
        /// With several subscribers, the delegate call returns only the last handler's result, so a
        /// refusal from an earlier handler can be overridden by a later null.
        /// </summary>
        [LanvalioEventDoc("ValidateValue", "Asked before a value is stored; a message refuses the value")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        public event ValidateValueDel ValidateValue;

        /// <summary>
        /// The real storage; every read and write of the class goes through it.
        /// </summary>
        private Dictionary<K, V> m_items;

        /// <summary>
        /// Set only by a constructor and false for the parameterless one; no member changes it
        /// afterwards.
        /// </summary>
        private bool m_readOnly;

        [LanvalioVersion("1.60")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioConstructorDoc("LanvalioDictionary", "Creates a new empty LanvalioDictionary")]
        public LanvalioDictionary()
        {
            m_items = new Dictionary<K, V>();
        }

        /// <summary>
        /// Copies the given items; a read-only dictionary refuses every change.
        /// </summary>
        [LanvalioVersion("1.60")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioConstructorDoc("LanvalioDictionary", "Creates a new LanvalioDictionary holding the given items")]
        public LanvalioDictionary(
            [LanvalioParameterDoc("readOnly", "True if the dictionary may not be changed")] bool readOnly,
            [LanvalioParameterDoc("items", "The items to copy into the dictionary")] IDictionary<K, V> items)
        {
            // This is a copy, so later changes to the passed dictionary do not show here, and no
            // events fire for the initial items. A null items argument throws
            // ArgumentNullException from the Dictionary constructor.
            m_items = new Dictionary<K, V>(items);
            m_readOnly = readOnly;
        }

        [LanvalioPropertyDoc("Item", "Gets or sets the value of a key")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        public V this[K key]
        {
            get
            {
                // A missing key throws KeyNotFoundException rather than returning a default.
                return m_items[key];
            }
            set
            {
                // Runs before any change, so a refused or read-only write leaves m_items
                // untouched.
                CheckChange(key, value);

                // Read before storing, because after the store the key always exists. Example: on
                // an empty dictionary d["a"] = 1 raises ItemAdded, then d["a"] = 2 raises
                // ValueChanged.
                bool exists = m_items.ContainsKey(key);
                m_items[key] = value;

                ValueChangedDel handler = exists ? ValueChanged : ItemAdded;
                if (handler != null)
                {
                    handler(key, value, this);
                }
            }
        }

        [LanvalioPropertyDoc("Keys", "The keys of the dictionary")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        public ICollection<K> Keys
        {
            // A live view of m_items that reflects later changes. Adding through it throws, so it
            // cannot bypass the validation or the events.
            get { return m_items.Keys; }
        }

        [LanvalioPropertyDoc("Values", "The values of the dictionary")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        public ICollection<V> Values
        {
            // The same live, read-only kind of view as Keys, for the values.
            get { return m_items.Values; }
        }

        [LanvalioPropertyDoc("Count", "The number of keys in the dictionary")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        public int Count
        {
            get { return m_items.Count; }
        }

        [LanvalioPropertyDoc("IsReadOnly", "True if the dictionary may not be changed")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        public bool IsReadOnly
        {
            get { return m_readOnly; }
        }

        [LanvalioMethodDoc("Add", "Adds a new key and value")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        public void Add(
            [LanvalioParameterDoc("key", "The new key")] K key,
            [LanvalioParameterDoc("value", "Its value")] V value)
        {
            // Validation runs before the duplicate check. Adding an existing key first asks
            // ValidateValue, then m_items.Add throws ArgumentException and no event fires.
            CheckChange(key, value);

            m_items.Add(key, value);
            if (ItemAdded != null)
            {
                ItemAdded(key, value, this);
            }
        }

        [LanvalioMethodDoc("Remove", "Removes a key")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [return: LanvalioReturnValueDoc("bool", "True if the key was found and removed")]
        public bool Remove(
            [LanvalioParameterDoc("key", "The key to remove")] K key)
        {
            // A read-only dictionary throws here even when the key is absent. Removals are never
            // passed to ValidateValue.
            CheckReadOnly();

            bool removed = m_items.Remove(key);
            if (removed && ItemRemoved != null)
            {
                ItemRemoved(key, this);
            }
            return removed;
        }

        [LanvalioMethodDoc("Clear", "Removes every key")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        public void Clear()
        {
            // Refused on a read-only dictionary like Remove. No per-key ItemRemoved events are
            // raised, only ItemsCleared.
            CheckReadOnly();

            m_items.Clear();
            if (ItemsCleared != null)
            {
                ItemsCleared(this);
            }
        }

        [LanvalioMethodDoc("ContainsKey", "Tells whether the dictionary holds a key")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [return: LanvalioReturnValueDoc("bool", "True if the key is held")]
        public bool ContainsKey(
            [LanvalioParameterDoc("key", "The key to look for")] K key)
        {
            return m_items.ContainsKey(key);
        }

        [LanvalioMethodDoc("TryGetValue", "Gets the value of a key if the dictionary holds it")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [return: LanvalioReturnValueDoc("bool", "True if the key is held")]
        public bool TryGetValue(
            [LanvalioParameterDoc("key", "The key to look for")] K key,
            [LanvalioParameterDoc("value", "Its value")] out V value)
        {
            return m_items.TryGetValue(key, out value);
        }

        [LanvalioMethodDoc("GetEnumerator", "Enumerates the key and value pairs")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [return: LanvalioReturnValueDoc("IEnumerator", "The pairs")]
        public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
        {
            // Enumerates m_items directly, so changing the dictionary during enumeration makes the
            // Dictionary enumerator throw InvalidOperationException.
            return m_items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        void ICollection<KeyValuePair<K, V>>.Add(KeyValuePair<K, V> item)
        {
            // Routed through Add so that pair-based adds get the same validation and ItemAdded
            // event.
            Add(item.Key, item.Value);
        }

        bool ICollection<KeyValuePair<K, V>>.Contains(KeyValuePair<K, V> item)
        {
            // Matches both key and value, the value by the default equality comparer of V.
            return ((ICollection<KeyValuePair<K, V>>)m_items).Contains(item);
        }

        void ICollection<KeyValuePair<K, V>>.CopyTo(KeyValuePair<K, V>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<K, V>>)m_items).CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<K, V>>.Remove(KeyValuePair<K, V> item)
        {
            // Removes only when the exact pair is present. Because && stops early, a read-only
            // dictionary returns false instead of throwing when the pair is absent.
            return ((ICollection<KeyValuePair<K, V>>)m_items).Contains(item) && Remove(item.Key);
        }

        private void CheckReadOnly()
        {
            if (m_readOnly)
            {
                // NotSupportedException is the exception IDictionary callers expect from a
                // read-only collection.
                throw new NotSupportedException("The dictionary is read only");
            }
        }

        /// <summary>
        /// Refuses a change to a read-only dictionary, or a value the owner's validation turns down.
        /// </summary>
        private void CheckChange(K key, V value)
        {
            // The read-only check comes first, so ValidateValue handlers are never asked about a
            // write that would be refused anyway.
            CheckReadOnly();

            if (ValidateValue != null)
            {
                string message = ValidateValue(key, value, this);
                if (message != null)
                {
                    // The handler's message becomes the exception message, and the value is not
                    // stored.
                    throw new ArgumentException(message);
                }
            }
        }
    }
}
