using System.Collections.Generic;

namespace Home.Dcc.CollisionFilter
{
    // View: here we can do all sorts of fun UI stuff AND the on-the-fly error-checking

    public enum UiAccessMode
    {
        Enabled,
        Disabled,
        Hidden,
    }

    /// <summary>
    /// Receives model changes through Update; edits go to the controller, never directly to the
    /// model.
    /// </summary>
    public interface IFilterInfoView
    {
        void PopulatePresets(List<SystemPreset> presets);
        void PopulateLayers(List<SystemLayer> layers);
        void PopulateBitfield(List<KeyValuePair<string, string>> bitField);

        /// <summary>
        /// The index matches the bitfield index used by the model.
        /// </summary>
        void EditBitfieldAccess(int index, UiAccessMode value);
        void EditBitfieldHighlight(int index, bool highlight);

        void EditLayerDescription(string description);

        /// <summary>
        /// Must be called before any user input reaches the controller.
        /// </summary>
        void WireUp(IFilterInfoController controller, IFilterInfoModel model);
        void Update(IFilterInfoModel model);
    }
}
