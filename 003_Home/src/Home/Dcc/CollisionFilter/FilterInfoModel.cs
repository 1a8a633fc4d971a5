/*
 * Keeps a layer id, a version and a bit array sized by the format's B length, and packs them into
 * or out of one 32-bit value at the L, B and V offsets and lengths of the setup's format.
 * SetSystemSetup must run first: it sizes the bits and sets the version, and the preset and 32-bit
 * methods read the stored setup. No setter here notifies; observers added with AddObserver get
 * Update(this) only when NotifyObservers is called, which the controller does after each change.
 */
using System;
using System.Collections.Generic;

namespace Home.Dcc.CollisionFilter
{
    /// <summary>
    /// Holds the layer, bitfield and version that pack into the 32-bit value, at the offsets and
    /// lengths SystemFormat gives.
    /// </summary>
    public class FilterInfoModel : IFilterInfoModel
    {
        SystemSetup m_systemSetup;
        int m_version;
        int m_layerId;
        bool[] m_bitfield = new bool[0];
        List<IFilterInfoView> m_observers = new List<IFilterInfoView>();

        public void SetSystemSetup(SystemSetup systemSetup)
        {
            m_systemSetup = systemSetup;
            // Any earlier bits are dropped; the new array starts all clear.
            m_bitfield = new bool[systemSetup.Format.GetLengthB()];
            m_version = systemSetup.Format.Version;
        }

        /// <summary>
        /// Takes the preset's layer and bits, and the version of the current format.
        /// </summary>
        public void SetToPreset(SystemPreset preset)
        {
            m_layerId = preset.LayerId;
            SetBitfield(preset.GetBitfield());
            m_version = m_systemSetup.Format.Version;
        }

        /// <summary>
        /// Layer and bits must match; bits the preset's string leaves out count as clear. The
        /// version is not compared.
        /// </summary>
        public bool IsEquivalent(SystemPreset preset)
        {
            if (preset == null)
                return false;
            if (preset.LayerId != m_layerId)
                return false;

            bool[] presetBits = preset.GetBitfield();
            for (int i = 0; i < m_bitfield.Length; i++)
            {
                // Preset bits missing at the end count as clear, so model bits {true,false,false}
                // match preset bits {true}.
                bool presetBit = i < presetBits.Length && presetBits[i];
                if (presetBit != m_bitfield[i])
                    return false;
            }
            return true;
        }

        public int Version
        {
            get { return m_version; }
            set { m_version = value; }
        }

        public int LayerId
        {
            get { return m_layerId; }
            set { m_layerId = value; }
        }

        public int GetBitfieldLength()
        {
            return m_bitfield.Length;
        }

        public bool GetBitfield(int index)
        {
            return m_bitfield[index];
        }

        public void SetBitfield(int index, bool value)
        {
            m_bitfield[index] = value;
        }

        /// <summary>
        /// Extra entries are dropped; missing ones are cleared.
        /// </summary>
        public void SetBitfield(bool[] bitfield)
        {
            for (int i = 0; i < m_bitfield.Length; i++)
            {
                // With four model bits, {true,true} gives {true,true,false,false} and
                // {true,false,true,true,true} gives {true,false,true,true}.
                m_bitfield[i] = i < bitfield.Length && bitfield[i];
            }
        }

        public uint Get32BitValue()
        {
            SystemFormat format = m_systemSetup.Format;
            uint bits = 0;
            // Bitfield entry i becomes bit i here, before the B offset is applied in Pack.
            for (int i = 0; i < m_bitfield.Length; i++)
            {
                if (m_bitfield[i])
                    bits |= 1u << i;
            }
            // Each field is masked to its length before the shift, so high bits that don't fit are
            // dropped; with L at offset 0 length 4, B at 4 length 3 and V at 28 length 4, layer 5,
            // bits {true,false,true} and version 2 give 0x5 | 0x50 | 0x20000000 = 0x20000055.
            return Pack((uint)m_layerId, format.GetOffsetL(), format.GetLengthL())
                | Pack(bits, format.GetOffsetB(), format.GetLengthB())
                | Pack((uint)m_version, format.GetOffsetV(), format.GetLengthV());
        }

        public void Set32BitValue(uint value)
        {
            SystemFormat format = m_systemSetup.Format;
            // Unpacking 0x20000055 with that same format gives back layer 5, version 2 and bits
            // {true,false,true}; unpacked bits above the bitfield length are ignored.
            m_layerId = (int)Unpack(value, format.GetOffsetL(), format.GetLengthL());
            m_version = (int)Unpack(value, format.GetOffsetV(), format.GetLengthV());
            uint bits = Unpack(value, format.GetOffsetB(), format.GetLengthB());
            for (int i = 0; i < m_bitfield.Length; i++)
            {
                m_bitfield[i] = (bits & (1u << i)) != 0;
            }
        }

        static uint Mask(int length)
        {
            // Lengths of 32 or more are handled apart because C# masks a uint shift count to five
            // bits, so 1u << 32 would give 1 and a mask of 0; length 4 gives 15 and length 0 gives
            // 0.
            return length >= 32 ? uint.MaxValue : (1u << length) - 1;
        }

        static uint Pack(uint field, int offset, int length)
        {
            return (field & Mask(length)) << offset;
        }

        static uint Unpack(uint value, int offset, int length)
        {
            return (value >> offset) & Mask(length);
        }

        public void AddObserver(IFilterInfoView view)
        {
            // Adding a view twice leaves one entry, so it is updated once per notify.
            if (!m_observers.Contains(view))
                m_observers.Add(view);
        }

        public void RemoveObserver(IFilterInfoView view)
        {
            m_observers.Remove(view);
        }

        public void NotifyObservers()
        {
            // Iterates a copy so an observer may add or remove observers during its own Update.
            foreach (IFilterInfoView view in m_observers.ToArray())
            {
                view.Update(this);
            }
        }
    }
}
