/*
 * Collects an export's output as string key-value pairs in one dictionary.
 */
using System.Collections.Generic;
namespace Belravel.StateMachine
{
	public class ExportResult
	{
		public readonly Dictionary<string, string> keyValues = new Dictionary<string, string>();
	}
}
