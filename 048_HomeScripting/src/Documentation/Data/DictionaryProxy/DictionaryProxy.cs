using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace Home.Scripting.Documentation.Data.DictionaryProxy
{
  /// <summary>
  /// Allows serialization of any dictionary to XML.
  /// </summary>
  /// <typeparam name="K">The Key type</typeparam>
  /// <typeparam name="V">The Value type</typeparam>
  public class DictionaryProxy<K, V>
  {
    #region Constructors
      
      /// <summary>
      /// Initializes a new instance of the <see cref="DictionaryProxy&lt;K, V&gt;"/> class.
      /// </summary>
      public DictionaryProxy()
      {
        m_data = new Dictionary<K, V>();
        m_proxy = new ProxyCollection(this);
      }

    #endregion

    #region Public Properties
            
      /// <summary>
      /// Gets or sets the data
      /// </summary>
      [XmlIgnore]
      public IDictionary<K, V> Data
      {
        get
        {
          return m_data;
        }
        set
        {
          m_data = value;
        }
      }

      /// <summary>
      /// Gets or sets the proxy
      /// </summary>
      [XmlElement("KeyValuePair")]
      public Collection<DictionaryProxy<K, V>.KeyAndValue> Proxy
      {
        get
        {
          // Rebuilt from Data on every read; items added to the returned collection are also
          // stored in Data.
          m_proxy.Clear();
          
          KeyAndValue kv;
          // A copy of Data is walked, because each pair added below is stored in Data again.
          foreach (KeyValuePair<K, V> entry in new List<KeyValuePair<K, V>>(m_data))
          {
            // Each pair is copied into a new KeyAndValue, so changing an item does not change the
            // dictionary.
            kv = new DictionaryProxy<K, V>.KeyAndValue(entry.Key, entry.Value);
            m_proxy.Add(kv);
          }
          
          return m_proxy;
        }
        
        // XmlSerializer fills collections through the getter while it deserializes; the items it
        // adds reach Data through the collection.
        set
        {
          // Clears the existing contents, so the incoming pairs replace the dictionary instead of
          // being merged into it.
          m_data.Clear();
          
          foreach (KeyAndValue kv in value)
          {
            // Dictionary.Add throws ArgumentException on a duplicate key and ArgumentNullException
            // on a null key, so the XML must carry unique, non-null keys.
            m_data.Add(kv.Key, kv.Value);
          }
        }
      }
    #endregion

    #region Class KeyAndValue

    /// <summary>
    /// Contains a Key and a Value
    /// </summary>
    public class KeyAndValue
    {
      /// <summary>
      /// Initializes a new instance of the <see cref="DictionaryProxy&lt;K, V&gt;.KeyAndValue "/> class.
      /// </summary>
      public KeyAndValue()
      {
        // A parameterless constructor is required so XmlSerializer can create items while it reads
        // the KeyValuePair elements.
        m_key = default(K);
        m_value = default(V);
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="DictionaryProxy&lt;K, V&gt;.KeyAndValue "/> class.
      /// </summary>
      /// <param name="key">The key</param>
      /// <param name="value">The value</param>
      public KeyAndValue(K key, V value)
      {
        m_key = key;
        m_value = value;
      }

      /// <summary>
      /// Gets or sets the Key
      /// </summary>
      public K Key
      {
        get
        {
          return m_key;
        }
        set
        {
          m_key = value;
        }
      }

      /// <summary>
      /// Gets or set the Value
      /// </summary>
      public V Value
      {
        get
        {
          return m_value;
        }
        set
        {
          m_value = value;
        }
      }

      private K m_key;
      private V m_value;
    }
    #endregion

    /// <summary>
    /// Collection that also stores added pairs in the owner's data
    /// </summary>
    private class ProxyCollection : Collection<KeyAndValue>
    {
      public ProxyCollection(DictionaryProxy<K, V> owner)
      {
        m_owner = owner;
      }

      protected override void InsertItem(int index, KeyAndValue item)
      {
        base.InsertItem(index, item);
        m_owner.m_data[item.Key] = item.Value;
      }

      private DictionaryProxy<K, V> m_owner;
    }

    #region Private Members
    private IDictionary<K, V> m_data;
    private Collection<DictionaryProxy<K, V>.KeyAndValue> m_proxy;
    #endregion
  }
}
