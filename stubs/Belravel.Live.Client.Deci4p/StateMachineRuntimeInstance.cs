// Stand-in for the state-machine runtime on the target (a device that can't be had here): one
// running instance that publishes itself on a LiveHost for the state-machine debugger, in the
// layout the debugger reads (Belravel.StateMachine.Debugger's Job/Utils/StateMachineDebugger):
//   StateMachines/<name>/InstanceGuid       4 bytes, the instance id
//   StateMachines/<name>/DefGuid            20 bytes, the definition timestamp then its GUID
//   StateMachines/<name>/CurrentState       the last state update, as 16-bit words
//   StateMachines/<name>/ExternalCommand    4 bytes, run/pause/step commands from the debugger
//   StateMachines/<name>/ActiveBreakpoints  130 bytes, a count then 32 (index, type, action) entries
// The debugger reads the instance id, the command word and the breakpoint table in big-endian
// ("our pipes are big endian") and the timestamp and state update words in the host's order.
// States and transitions are known by their index in the definition's pre-order lists.
using System;
using System.Collections.Generic;

namespace Belravel.Live.Client
{
    /// <summary>A state-machine instance running on a target, visible to the debugger.</summary>
    public class StateMachineRuntimeInstance
    {
        public const int CurrentStateSize = 256;
        public const int BreakpointTableSize = 130;

        private enum Command
        {
            None = 0,
            Run,
            Pause,
            StepFrame,
            StepTransition,
        }

        public StateMachineRuntimeInstance(LiveHost host, string name, uint instanceId, Guid definitionGuid, uint timestamp)
        {
            LiveHostGroup stateMachines = host.Root.GetChild("StateMachines") as LiveHostGroup;
            if (stateMachines == null)
            {
                stateMachines = host.Root.CreateGroup("StateMachines");
            }

            m_group = stateMachines.CreateGroup(name);

            byte[] id = BitConverter.GetBytes(instanceId);
            ToBigEndian(id);
            m_group.CreateItem("InstanceGuid", 4, null).Write(0, id, false);

            byte[] signature = new byte[20];
            BitConverter.GetBytes(timestamp).CopyTo(signature, 0);
            definitionGuid.ToByteArray().CopyTo(signature, 4);
            m_group.CreateItem("DefGuid", 20, null).Write(0, signature, false);

            m_currentState = m_group.CreateItem("CurrentState", CurrentStateSize, null);
            m_command = m_group.CreateItem("ExternalCommand", 4, null);
            m_command.DataReceived += HandleCommand;
            m_breakpoints = m_group.CreateItem("ActiveBreakpoints", BreakpointTableSize, null);
        }

        /// <summary>True while stopped at a breakpoint or by a pause or step command.</summary>
        public bool Paused
        {
            get { lock (m_lock) { return m_paused; } }
        }

        /// <summary>Index of the active state, or -1 before the first state is entered.</summary>
        public int ActiveState
        {
            get { lock (m_lock) { return m_activeState; } }
        }

        /// <summary>Number of breakpoints the debugger has set on this instance.</summary>
        public int BreakpointCount
        {
            get { return ReadBreakpoints().Count; }
        }

        /// <summary>
        /// One frame of the instance: takes the transition (or none, -1) and enters the state. A
        /// paused instance does not move and returns false. Entering a state, leaving one or taking
        /// a transition that has a breakpoint stops the instance, as does the frame after a step.
        /// </summary>
        public bool EnterState(int stateIndex, int transitionIndex)
        {
            lock (m_lock)
            {
                if (m_paused)
                {
                    return false;
                }

                m_frame++;
                int exitedState = m_activeState;
                int exitedAge = m_frame - m_enteredFrame;
                m_activeState = stateIndex;
                m_enteredFrame = m_frame;

                bool hit = m_stepping;
                foreach (int[] entry in ReadBreakpoints())
                {
                    int index = entry[0], type = entry[1], action = entry[2];
                    hit |= (type == 0 && action == 0 && index == stateIndex)
                        || (type == 0 && action == 1 && index == exitedState)
                        || (type == 2 && action == 2 && index == transitionIndex);
                }
                m_stepping = false;
                m_paused = hit;

                List<int> words = new List<int>();
                words.Add(m_paused ? 1 : 0);
                words.Add(1);
                words.Add(stateIndex);
                words.Add(0);
                AddList(words, transitionIndex, -1);
                if (exitedState >= 0)
                {
                    words.AddRange(new int[] { 1, exitedState, exitedAge });
                }
                else
                {
                    words.Add(0);
                }
                words.AddRange(new int[] { 1, stateIndex, 0 });
                Publish(words);
                return true;
            }
        }

        /// <summary>Removes the instance from the target, as when it is destroyed.</summary>
        public void Destroy()
        {
            m_command.DataReceived -= HandleCommand;
            m_group.Parent.Destroy(m_group);
        }

        private void HandleCommand(object sender, LiveItemEventArgs e)
        {
            byte[] word = (byte[])e.Data.Clone();
            ToBigEndian(word);
            Command command = (Command)BitConverter.ToUInt32(word, 0);
            lock (m_lock)
            {
                switch (command)
                {
                    case Command.Run:
                        m_paused = false;
                        break;
                    case Command.Pause:
                        m_paused = true;
                        List<int> words = new List<int>();
                        words.Add(1);
                        AddList(words, m_activeState, m_frame - m_enteredFrame);
                        words.AddRange(new int[] { 0, 0, 0 });
                        Publish(words);
                        break;
                    case Command.StepFrame:
                    case Command.StepTransition:
                        m_paused = false;
                        m_stepping = true;
                        break;
                }
            }
        }

        /// <summary>The breakpoint table's entries: (index, target type, action type).</summary>
        private List<int[]> ReadBreakpoints()
        {
            byte[] table = m_breakpoints.Read();
            List<int[]> entries = new List<int[]>();
            int count = ReadBigEndianUInt16(table, 0);
            for (int i = 0; i < count && i < 32; i++)
            {
                int offset = 2 + i * 4;
                entries.Add(new int[] { ReadBigEndianUInt16(table, offset), table[offset + 2], table[offset + 3] });
            }
            return entries;
        }

        /// <summary>A count and its (index, age) pair, or a zero count when index is negative.</summary>
        private static void AddList(List<int> words, int index, int age)
        {
            if (index < 0)
            {
                words.Add(0);
                return;
            }
            words.Add(1);
            words.Add(index);
            if (age >= 0)
            {
                words.Add(age);
            }
        }

        private void Publish(List<int> words)
        {
            byte[] data = new byte[CurrentStateSize];
            for (int i = 0; i < words.Count; i++)
            {
                BitConverter.GetBytes((ushort)words[i]).CopyTo(data, i * 2);
            }
            m_currentState.Write(0, data, true);
        }

        private static int ReadBigEndianUInt16(byte[] data, int offset)
        {
            return (data[offset] << 8) | data[offset + 1];
        }

        private static void ToBigEndian(byte[] word)
        {
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(word);
            }
        }

        private readonly object m_lock = new object();
        private readonly LiveHostGroup m_group;
        private readonly LiveHostItem m_currentState;
        private readonly LiveHostItem m_command;
        private readonly LiveHostItem m_breakpoints;
        private bool m_paused;
        private bool m_stepping;
        private int m_activeState = -1;
        private int m_frame;
        private int m_enteredFrame;
    }
}
