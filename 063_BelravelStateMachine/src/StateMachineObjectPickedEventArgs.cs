/*
 * Event data carrying the HitRecord from a pick, fixed at construction.
 */
using System;
namespace Belravel.StateMachine
{
	public class StateMachineObjectPickedEventArgs : EventArgs
	{
		public readonly HitRecord HitRecord;
		public StateMachineObjectPickedEventArgs(HitRecord hitRecord)
		{
			HitRecord = hitRecord;
		}
	}
}
