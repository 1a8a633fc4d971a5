using System;
using System.Collections.Generic;

namespace Home.Plugin
{
	/// <summary>
	/// The validation result is really just a collection of messages telling about errors, warnings and information
	/// returned by the validation step.
	/// </summary>
	[Serializable]
	public class PluginResult
	{
		#region Enums

		/// <summary>
		/// Ordered by rising severity, from plain message to fatal.
		/// Callers in 014, 021 and 033 spell the levels Info, Warning, Error and Fatal:
		/// each is an alias of the k-name with the same value (Info = kMessage, Warning = kWarning,
		/// Error = kError, Fatal = kFatal).
		/// </summary>
		public enum PluginLevel
		{
			kMessage,
			kWarning,
			kError,
			kFatal,
			Info = kMessage,
			Warning = kWarning,
			Error = kError,
			Fatal = kFatal
		}

		#endregion

		#region Fields

		private List<PluginMessage> m_messages;
		private List<PluginMessage> m_warnings;
		private List<PluginMessage> m_errors;
		private List<PluginMessage> m_fatal;

		#endregion

		public PluginResult()
		{
			m_messages = new List<PluginMessage>();
			m_fatal = new List<PluginMessage>();
			m_warnings = new List<PluginMessage>();
			m_errors = new List<PluginMessage>();
		}

		/// <summary>
		/// Appends the other result's lists by reference, so both results end up sharing the same
		/// message objects.
		/// </summary>
		public void AddResult(PluginResult result)
		{
			Errors.AddRange(result.Errors);
			Warnings.AddRange(result.Warnings);
			Fatals.AddRange(result.Fatals);
			Messages.AddRange(result.Messages);
		}

		/// <summary>
		/// Add a message to the validation result
		/// </summary>
		/// <param name="msg">The message to be added</param>
		public void Message(string msg)
		{
			Message(msg, PluginFramework.CategoryType.kNoCategory);
		}

		public void Message(string msg, PluginFramework.CategoryType cat)
		{
			m_messages.Add(new PluginMessage(msg, PluginLevel.kMessage, PluginFramework.GetCategory(cat)));
		}

		/// <summary>
		/// Each typed overload rejects a message whose level does not match its list, so a list
		/// only ever holds its own level.
		/// </summary>
		public void Message(PluginMessage message)
		{
			if (message.Level != PluginLevel.kMessage)
			{
				throw new Exception("Incorrect plugin level type");
			}
			m_messages.Add(message);
		}

		/// <summary>
		/// Fatal entries are also what the framework records when a plugin throws.
		/// </summary>
		public void Fatal(string msg)
		{
			Fatal(msg, PluginFramework.CategoryType.kNoCategory);
		}
		
		public void Fatal(string msg, PluginFramework.CategoryType cat)
		{
			m_fatal.Add(new PluginMessage(msg, PluginLevel.kFatal, PluginFramework.GetCategory(cat)));
		}

		public void Fatal(PluginMessage message)
		{
			if (message.Level != PluginLevel.kFatal)
			{
				throw new Exception("Incorrect plugin level type");
			}
			m_fatal.Add(message);
		}

		/// <summary>
		/// Add a warning message to the validation result
		/// </summary>
		/// <param name="msg">The message to be added</param>
		public void Warning(string msg)
		{
			Warning(msg, PluginFramework.CategoryType.kNoCategory);
		}

		public void Warning(string msg, PluginFramework.CategoryType cat)
		{
			m_warnings.Add(new PluginMessage(msg, PluginLevel.kWarning, PluginFramework.GetCategory(cat)));
		}

		public void Warning(PluginMessage message)
		{
			if (message.Level != PluginLevel.kWarning)
			{
				throw new Exception("Incorrect plugin level type");
			}
			m_warnings.Add(message);
		}

		/// <summary>
		/// Add an error message to the validation result
		/// </summary>
		/// <param name="msg">The message to be added</param>
		public void Error(string msg)
		{
			Error(msg, PluginFramework.CategoryType.kNoCategory);
		}

		public void Error(string msg, PluginFramework.CategoryType cat)
		{
			m_errors.Add(new PluginMessage(msg, PluginLevel.kError, PluginFramework.GetCategory(cat)));
		}

		public void Error(PluginMessage message)
		{
			if (message.Level != PluginLevel.kError)
			{
				throw new Exception("Incorrect plugin level type");
			}
			m_errors.Add(message);
		}

		/// <summary>
		/// Get messages (messages without a specific type added)
		/// </summary>
		public List<PluginMessage> Messages
		{
			get { return m_messages; }
		}

		/// <summary>
		/// Get fatal messages
		/// </summary>
		public List<PluginMessage> Fatals
		{
			get { return m_fatal; }
		}

		/// <summary>
		/// Get warnings
		/// </summary>
		public List<PluginMessage> Warnings
		{
            get { return m_warnings; }
		}

		/// <summary>
		/// Get errors
		/// </summary>
		public List<PluginMessage> Errors
		{
            get { return m_errors; }
		}

		/// <summary>
		/// Builds a new list on each call, most severe first: fatals, errors, warnings, then
		/// messages. Changing it leaves the stored lists untouched.
		/// </summary>
		public List<PluginMessage> All
		{
			get
			{
				List<PluginMessage> all = new List<PluginMessage>();
				all.AddRange(Fatals);
				all.AddRange(Errors);
				all.AddRange(Warnings);
				all.AddRange(Messages);
				return all;
			}
		}
	}
}
