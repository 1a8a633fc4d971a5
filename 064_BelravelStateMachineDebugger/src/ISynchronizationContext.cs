/*
 * Mirrors SynchronizationContext's Post and Send, each taking a SendOrPostCallback and its state
 * object.
 */
using System.Threading;

namespace Belravel.StateMachine.Debugger
{
  public interface ISynchronizationContext
  {
    void Post( SendOrPostCallback callback, object state );
    void Send( SendOrPostCallback callback, object state );
  }
}
