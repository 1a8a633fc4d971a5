using System.Collections.Generic;
using Home.Editors.RepertoireEditor.Validation;
using Home.Editors.RepertoireEditor.Editors.TypeConvertors;
using Home.Editors.RepertoireEditor.Editors.TypeEditors;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Plugin;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor.Repertoire.SubCircuits
{
  /// <summary>
  /// Holds the data for locomotion state
  /// </summary>
  public class LocomotionStateSubCircuit : SubCircuitModuleType, IValidatable
  {
    #region constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public LocomotionStateSubCircuit()
      : base("locomotionFacadeType", "LocomotionState", "LocomotionState", PaletteCategory.Repertoire)
    {
    }
    #endregion

    #region properties
    /// <summary>
    /// Gets or sets the Locomotion input pin
    /// </summary>
    public static ElementType.Pin InPin
    {
      get { return Metadata.s_inPin; }
      set { Metadata.s_inPin = value; }
    }
    #endregion

    /// <summary>
    /// Register the locomotion node type
    /// </summary>
    /// <param name="loader">Schema loader</param>
    /// <param name="paletteService">Palette service</param>
    /// <param name="client">Palette client</param>
    /// <param name="extensionType">Extension type</param>
    /// <param name="internalBuild">Whether this is an internal build</param>
    /// <returns>DomNodeType created</returns>
    public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
    {
      // The input pin has an empty name, so it shows no label.
      Metadata.s_inPin = RegisterInputPin(string.Empty, new StatePin(), 0, false, true);
      // LocomotionListModule.RegisterType has to run first, or the root type given here is still
      // null.
      RegisterRoot(LocomotionListModule.Metadata.s_type, "Locomotion");
      RegisterImage(Resources.LocomotionImage);

      // Pins, root and image must be set before the base builds the type.
      Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

      return Metadata.s_type;
    }


    #region IValidatable
    PluginResult IValidatable.Validate()
    {
      var result = new PluginResult();

      // Name uniqueness is only checked when the state sits inside a sub circuit; a state with no
      // parent skips this check.
      var parentNode = DomNode.Parent;

      if (parentNode != null && parentNode.Is<SubCircuit>())
      {
        var parent = parentNode.As<SubCircuit>();

        // A null result means the name clashes with no other locomotion state.
        var validate = parent.CheckModulesForUniqueNames<LocomotionStateSubCircuit>(Name);

        if (validate != null)
        {
          result.AddResult(validate);
        }
      }

      // Check if threshold set for single locomotions
      var subCircuit = GetSubCircuit();
      // Only links that leave the root list module are looked at.
      var connectionsToState = ConnectionListHelper.GetOutBoundConnectionsFor(subCircuit.Root, subCircuit.Connections);

      var locomotions = new List<LocomotionModule>();

      foreach (var connection in connectionsToState)
      {
        // Targets that are not locomotion modules are ignored and do not add to the count.
        if (connection.InputModule.Is<LocomotionModule>())
        {
          locomotions.Add(connection.InputModule.As<LocomotionModule>());
        }
      }

      // Exactly one linked locomotion needs a threshold of 0; with none, or with two or more, no
      // threshold is checked.
      if (locomotions.Count == 1 && locomotions[0].Threshold != 0)
      {
        var fatal = new PluginMessage("Singular locomotions must have a threshold value of zero.", PluginResult.PluginLevel.Fatal);
        fatal.SetTag(subCircuit);
        fatal.SetTag(locomotions[0].As<Module>());
        result.Fatals.Add(fatal);
      }

      // Calls the base validation of the sub circuit and merges it when it is not null.
      var subCircuitResult = Validate();

      if (subCircuitResult != null)
      {
        result.AddResult(subCircuitResult);
      }
      
      return result;
    }
    #endregion

    /// <summary>
    /// Gets the locomotion module type held by the locomotion state
    /// </summary>
    /// <returns>The LocomotionList module</returns>
    public LocomotionListModule GetLocomotionModule()
    {
      var subCircuit = GetSubCircuit();
      // Gives null when there is no sub circuit, or when the root is not a LocomotionListModule.
      return subCircuit != null ? subCircuit.Root.As<LocomotionListModule>() : null;
    }

    #region MetadataHelper
    /// <summary>
    /// Metadata helper setup for locomotion state dom type.
    /// </summary>
    public static new class Metadata
    {
      /// <summary>
      /// Dom type
      /// </summary>
      public static DomNodeType s_type;
      
      /// <summary>
      /// Input pin
      /// </summary>
      public static ElementType.Pin s_inPin;
    }
    #endregion
  }
}
