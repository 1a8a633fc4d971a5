/*
 * Static entry points that forward each call to a matching Module1.SNPS3 function, naming the
 * target by Target.Id, and return whatever Module1.Deferr makes of the native return code as a
 * Result. Each method that takes a Target rejects null before any native call by throwing
 * TmapiException with code -3, which Result names E_BAD_TARGET. Boolean options are turned into 0
 * or 1 integers for the native side. UnRegisterCustomProtocol also frees the native protocol block
 * held in Target.m_protocol and clears the field, so Target's own disposal will not free it a
 * second time.
 */
using System;

namespace Tmapi
{
    /// <summary>
    /// Holds no state of its own; the only object field it touches is Target.m_protocol, in
    /// UnRegisterCustomProtocol.
    /// </summary>
    public static class Api
    {
        // Methods
        public static Result CancelFileTransfer(Target target, uint txId)
        {
            if (target == null)
            {
                // The null check comes first because target.Id is read on the next line; the
                // ArgumentNullException goes in as the inner exception, so callers get both the -3
                // code and the parameter name.
                throw new TmapiException(-3, new ArgumentNullException("target"));
            }
            return Module1.Deferr(Module1.SNPS3CancelFileTransfer(target.Id, txId));
        }

        public static Result CancelFTPEvents(Target target)
        {
            if (target == null)
            {
                throw new TmapiException(-3, new ArgumentNullException("target"));
            }
            return Module1.Deferr(Module1.SNPS3CancelFTPEvents(target.Id));
        }

        public static Result CancelTargetEvents(Target target)
        {
            if (target == null)
            {
                throw new TmapiException(-3, new ArgumentNullException("target"));
            }
            return Module1.Deferr(Module1.SNPS3CancelTargetEvents(target.Id));
        }

        public static Result CancelTTYEvents(Target target, uint streamId)
        {
            if (target == null)
            {
                throw new TmapiException(-3, new ArgumentNullException("target"));
            }
            return Module1.Deferr(Module1.SNPS3CancelTTYEvents(target.Id, streamId));
        }

        public static Result ClearBreakPoint(Target target, uint unit, uint procId, ulong threadId, ulong addr)
        {
            if (target == null)
            {
                throw new TmapiException(-3, new ArgumentNullException("target"));
            }
            return Module1.Deferr(Module1.SNPS3ClearBreakPoint(target.Id, unit, procId, threadId, addr));
        }

        public static Result ClearSPULoopPoint(Target target, uint procId, ulong threadId, uint addr, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool bCurrentPC)
        {
            if (target == null)
            {
                throw new TmapiException(-3, new ArgumentNullException("target"));
            }
            // A true bCurrentPC becomes 1 and false becomes 0, because the native call takes an
            // int; for example, ClearSPULoopPoint(t, 1, 2, 0x100, true) passes currentPc = 1.
            int currentPc = bCurrentPC ? 1 : 0;
            return Module1.Deferr(Module1.SNPS3ClearSPULoopPoint(target.Id, procId, threadId, addr, currentPc));
        }

        public static Result ClearTTYCache(Target target)
        {
            if (target == null)
            {
                throw new TmapiException(-3, new ArgumentNullException("target"));
            }
            return Module1.Deferr(Module1.SNPS3ClearTTYCache(target.Id));
        }

        public static Result CloseTargetComms()
        {
            return Module1.Deferr(Module1.SNPS3CloseTargetComms());
        }

        public unsafe static Result Connect(Target target, string szApplication)
        {
            if (target == null)
            {
                // Unlike the other null checks, this one throws with no inner
                // ArgumentNullException, so only the -3 code tells the caller the cause.
                throw new TmapiException(-3);
            }
            // The native connect call gets the target id and a null character pointer as its
            // second argument.
            return Module1.Deferr(Module1.SNPS3Connect(target.Id, default(sbyte*)));
        }

        public static Result DeleteTarget(Target target)
        {
            if (target == null)
            {
                throw new TmapiException(-3, new ArgumentNullException("target"));
            }
            return Module1.Deferr(Module1.SNPS3DeleteTarget(target.Id));
        }

        public static Result Disconnect(Target target)
        {
            if (target == null)
            {
                throw new TmapiException(-3, new ArgumentNullException("target"));
            }
            return Module1.Deferr(Module1.SNPS3Disconnect(target.Id));
        }

        public static Result EnableVRAMCapture(Target target)
        {
            if (target == null)
            {
                throw new TmapiException(-3, new ArgumentNullException("target"));
            }
            return Module1.Deferr(Module1.SNPS3EnableVRAMCapture(target.Id));
        }

        public static Result Exit()
        {
            return Module1.Deferr(Module1.SNPS3Exit());
        }

        public static Result FootswitchControl(Target target, uint enabled)
        {
            if (target == null)
            {
                throw new TmapiException(-3, new ArgumentNullException("target"));
            }
            return Module1.Deferr(Module1.SNPS3FootswitchControl(target.Id, enabled));
        }

        public static Result ForceDisconnect(Target target)
        {
            if (target == null)
            {
                throw new TmapiException(-3, new ArgumentNullException("target"));
            }
            return Module1.Deferr(Module1.SNPS3ForceDisconnect(target.Id));
        }

        public static Result InitTargetComms()
        {
            return Module1.Deferr(Module1.SNPS3InitTargetComms());
        }

        public static Result Kick()
        {
            return Module1.Deferr(Module1.SNPS3Kick());
        }

        public static Result PowerOn(Target target)
        {
            if (target == null)
            {
                throw new TmapiException(-3, new ArgumentNullException("target"));
            }
            return Module1.Deferr(Module1.SNPS3PowerOn(target.Id));
        }

        public static Result PowerOff(Target target, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool force)
        {
            if (target == null)
            {
                throw new TmapiException(-3, new ArgumentNullException("target"));
            }
            int forceFlag = force ? 1 : 0;
            // force maps to 1 and no force maps to 0, cast to uint for the native parameter;
            // PowerOff(t, true) passes 1u.
            return Module1.Deferr(Module1.SNPS3PowerOff(target.Id, (uint)forceFlag));
        }

        public static Result SaveSettings()
        {
            return Module1.Deferr(Module1.SNPS3SaveSettings());
        }

        public unsafe static Result UnRegisterCustomProtocol(Target target)
        {
            if (target == null)
            {
                throw new TmapiException(-3, new ArgumentNullException("target"));
            }
            // With no protocol block stored there is nothing to unregister, so the method throws
            // code -21 (E_BAD_PARAM in Result) and never passes a null pointer to the native call.
            if (target.m_protocol == null)
            {
                throw new TmapiException(-21, new ArgumentNullException("target->m_protocol"));
            }
            var res = Module1.Deferr(Module1.SNPS3UnRegisterCustomProtocol(target.Id, target.m_protocol));
            // The block is freed and the field cleared whatever result the unregister call
            // returned, and setting it to null stops Target.ReleaseProtocol from deleting the same
            // block again on disposal.
            if (target.m_protocol != null)
            {
                Module1.delete(target.m_protocol);
                target.m_protocol = null;
            }
            // Returns the unregister result, so a failure code can still come back after the block
            // has already been freed.
            return res;
        }
    }
}
