/*
 * Fixed description of an exporter: a GUID plus a name and description, all set once in the
 * constructor.
 */
using System;
namespace Belravel.StateMachine
{
	public class StmExporterInfo
	{
		public readonly Guid GUID;
		public readonly string Name;
		public readonly string Description;

		public StmExporterInfo(Guid guid, string name, string description)
		{
			this.GUID = guid;
			this.Name = name;
			this.Description = description;
		}
	}
}
