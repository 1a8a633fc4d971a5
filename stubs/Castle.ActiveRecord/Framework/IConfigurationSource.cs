// Stand-in for the ActiveRecord configuration source (Castle.ActiveRecord.Framework): hands out the
// settings section for a type. Written from this project's callers.
using System;
using Castle.Core.Configuration;

namespace Castle.ActiveRecord.Framework
{
	public interface IConfigurationSource
	{
		/// <summary>
		/// The settings section for the type, or null when there is none.
		/// </summary>
		IConfiguration GetConfiguration(Type type);
	}
}
