/*
 * Links a property definition to the instance object that owns it; the parameterless constructor
 * leaves both null.
 */
namespace Belravel.StateMachine
{
	public class PropertyInstance
	{
		public StateMachineObjectInstance Owner;
		public IPropertyBase PropertyRef;
		public PropertyInstance()
		{
		}
		public PropertyInstance(IPropertyBase propertyRef, StateMachineObjectInstance owner)
		{
			Owner = owner;
			PropertyRef = propertyRef;
		}
	}
}
