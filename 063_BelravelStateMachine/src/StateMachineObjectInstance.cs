/*
 * Shared base for instance objects such as states and transitions, giving each a name, editor path
 * and separate system and user property lists.
 */
using System.Collections.Generic;
namespace Belravel.StateMachine
{
	public abstract class StateMachineObjectInstance
	{
		public string Name;
		public List<PropertyInstance> SystemProperties = new List<PropertyInstance>();
		public List<PropertyInstance> UserProperties = new List<PropertyInstance>();
		public string EditorPath;
	}
}
