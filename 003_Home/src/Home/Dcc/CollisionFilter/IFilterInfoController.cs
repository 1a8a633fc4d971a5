/*
 * Declares the controller contract: it is given a model, a view and a SystemSetup, and receives
 * Request calls asking for a preset, a raw 32-bit value, a version, a layer or one bit to change.
 */
namespace Home.Dcc.CollisionFilter
{
    public interface IFilterInfoController
    {
        void InitSystemSetup(SystemSetup systemSetup);

        void RequestSetPreset(SystemPreset preset);
        void RequestSet32BitValue(uint value);
        void RequestSetVersion(int version);
        void RequestSetLayerId(int layerId, bool applyBitfieldDefault);
        void RequestSetBitfield(int index, bool value);

        // Model/View Wireup
        void SetModel(IFilterInfoModel model);
        void SetView(IFilterInfoView view);
    }
}
