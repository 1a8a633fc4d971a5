using System;

namespace Home.Dcc.CollisionFilter
{
    // Model: all we have to do here is hold the 32 bit integer
    // we can also provide accessor methods to make this look pretty by e.g. converting the 32 bit number to a bit array
    public interface IFilterInfoModel
    {
        void SetSystemSetup(SystemSetup systemSetup);

        void SetToPreset(SystemPreset defaultPreset);
        /// <summary>
        /// Compares the model's current state with a preset, so the view can show which preset
        /// matches.
        /// </summary>
        bool IsEquivalent(SystemPreset preset);

        int Version { get; set; }
        int LayerId { get; set; }
      
        /// <summary>
        /// Count of toggleable bits; valid indices for GetBitfield and SetBitfield run from 0 to
        /// this value minus 1.
        /// </summary>
        int GetBitfieldLength();
        bool GetBitfield(int index);
        void SetBitfield(int index, bool value);
        void SetBitfield(bool[] bitfield);

        /// <summary>
        /// The packed value holds the layer, bitfield and version in the positions given by
        /// SystemFormat.
        /// </summary>
        uint Get32BitValue();
        void Set32BitValue(uint value);

        // observer
        void AddObserver(IFilterInfoView view);
        void RemoveObserver(IFilterInfoView view);
        void NotifyObservers();
    }
}
