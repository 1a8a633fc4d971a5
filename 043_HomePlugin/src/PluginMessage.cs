/*
 * Holds one message's text, severity and category, plus tag slots for attaching objects. Tags are
 * keyed by the generic type argument, so each type holds at most one object and a second SetTag
 * replaces the first.
 */
using System;
using System.Collections.Generic;

namespace Home.Plugin
{
	[Serializable]
	public class PluginMessage
	{
		#region Fields

		private Dictionary<Type, object> m_tags;
		private string m_message;
		private PluginResult.PluginLevel m_level;
		private PluginCategory m_category;

		#endregion

		public PluginMessage(string msg, PluginResult.PluginLevel level, PluginCategory cat)
		{
			m_message = msg;
			m_category = cat;
			m_level = level;
			m_tags = new Dictionary<Type, object>();
		}

		/// <summary>
		/// The category defaults to the registered "None" entry in PluginFramework's static table.
		/// </summary>
		public PluginMessage(string msg, PluginResult.PluginLevel level)
		{
			m_message = msg;
			m_category = PluginFramework.GetCategory(PluginFramework.CategoryType.kNoCategory);
			m_level = level;
			m_tags = new Dictionary<Type, object>();
		}

		public override string ToString()
		{
			return m_message;
		}

		public string Message
		{
			get { return m_message; }
			set { m_message = value; }
		}

		public PluginCategory Category
		{
			get { return m_category; }
			set { m_category = value; }
		}

		public PluginResult.PluginLevel Level
		{
			get { return m_level; }
			set { m_level = value; }
		}

		public void SetTag<T>(T obj)
		{
			m_tags[typeof(T)] = obj;
		}

		/// <summary>
		/// The lookup needs the exact type argument: a value set with SetTag&lt;string&gt; is not
		/// found by GetTag&lt;object&gt;. A missing tag returns default(T), such as null or 0.
		/// </summary>
		public T GetTag<T>()
		{
			if (m_tags.ContainsKey(typeof(T)))
			{
				return (T)m_tags[typeof(T)];
			}
			return default(T);
		}
	}
}
