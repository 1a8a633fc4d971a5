using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Home.Editors.RepertoireEditor.Validation;
using Home.Editors.RepertoireEditor.Editors.TypeConvertors;
using Home.Editors.RepertoireEditor.Editors.TypeEditors;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules.Animation;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Plugin;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using PropertyDescriptor = Belravel.Atf.Dom.PropertyDescriptor;

namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
  /// <summary>
  /// Module holding a list of locomotions
  /// </summary>
  public class LocomotionListModule : ModuleType, IValidatable
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public LocomotionListModule()
      : base("LocomotionListType", "LocomotionState", "LocomotionState")
    {
    }

    /// <summary>
    /// Gets or sets the duration of the locomotion list
    /// </summary>
    public DomNode Duration
    {
      // Reads the optional Duration child; this gives null when no duration override is set.
      get { return DomNode.GetChild(Metadata.s_durationChild); }
      set { DomNode.SetChild(Metadata.s_durationChild, value); }
    }

    /// <summary>
    /// Gets or sets the easein of the locomotion list
    /// </summary>
    public DomNode EaseIn
    {
      get { return DomNode.GetChild(Metadata.s_easeIn); }
      set { DomNode.SetChild(Metadata.s_easeIn, value); }
    }

    /// <summary>
    /// Gets or sets the easeout of the locomotion list
    /// </summary>
    public DomNode EaseOut
    {
      get { return DomNode.GetChild(Metadata.s_easeOut); }
      set { DomNode.SetChild(Metadata.s_easeOut, value); }
    }
    
    /// <summary>
    /// Gets or sets the LocomotionOutputType output pin
    /// </summary>
    public static ElementType.Pin OutputPin
    {
      // The pin setters write to shared static metadata, so assigning one affects every instance
      // of the type.
      get { return Metadata.s_outputPin; }
      set { Metadata.s_outputPin = value; }
    }

    /// <summary>
    /// Gets or sets the Locomotion Animation output pin
    /// </summary>
    public static ElementType.Pin AnimationPin
    {
      get { return Metadata.s_animationPin; }
      set { Metadata.s_animationPin = value; }
    }
    
    /// <summary>
    /// Gets or sets the Locomotions output pin
    /// </summary>
    public static ElementType.Pin OutPin
    {
      get { return Metadata.s_outPin; }
      set { Metadata.s_outPin = value; }
    }
    
    /// <summary>
    /// Register the locomotion type
    /// </summary>
    /// <param name="loader">Schema loader</param>
    /// <param name="paletteService">Palette service</param>
    /// <param name="client">Palette client</param>
    /// <param name="extensionType">Extension type</param>
    /// <param name="internalBuild">Whether this is an internal build</param>
    /// <returns>Registered type</returns>
    public override DomNodeType RegisterType( XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild )
    {
      // Pins are registered before base.RegisterType so they exist when the type is built; layers
      // 0 to 2 fix their order on the node.
      Metadata.s_animationPin = RegisterOutputPin("Animation", new AnimationPin(), 0);
      Metadata.s_outPin = RegisterOutputPin("Locomotions", new LocomotionPin(), 1);
      Metadata.s_outputPin = RegisterOutputPin("Output", new OutputTypePin(), 2);

      // Copy, delete and rename are turned off before base registration, so the node keeps its
      // place as the fixed root of its locomotion state.
      RegisterImage(Resources.LocomotionImage);
      AllowCopy = false;
      AllowDelete = false;
      AllowRename = false;

      // Children can only be defined once the base has created the type, and the ChildInfo lookups
      // below depend on these definitions.
      Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
      Metadata.s_type.Define(new ChildInfo("Duration", Schema.repertoireValueType.Type, false));
      Metadata.s_type.Define(new ChildInfo("EaseIn", Schema.easeInOutType.Type, false));
      Metadata.s_type.Define(new ChildInfo("EaseOut", Schema.easeInOutType.Type, false));

      // The ChildInfo objects are cached once, so the Duration, EaseIn and EaseOut properties rely
      // on RegisterType having run first.
      Metadata.s_durationChild = Metadata.s_type.GetChildInfo("Duration");
      Metadata.s_easeIn = Metadata.s_type.GetChildInfo("EaseIn");
      Metadata.s_easeOut = Metadata.s_type.GetChildInfo("EaseOut");

      // Duration may only be set to a single number or a number range.
      var allowedValueTypes = new List<DomNodeType>
      {
        Schema.numberValueType.Type,
        Schema.numberRangeValueType.Type
      };

      var properties = new List<Belravel.Atf.Dom.PropertyDescriptor>
      {
        CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "The name of the module"),
        CreateChildPropertyDescriptor(
          "EaseIn", Metadata.s_easeIn, "Details", "Blend into animation", typeEditor: new EaseInOutTypeEditor("ease_in"), converter: new EaseInOutTypeConverter()),
        CreateChildPropertyDescriptor(
          "EaseOut", Metadata.s_easeOut, "Details", "Blend out of animation", typeEditor: new EaseInOutTypeEditor("ease_out"), converter: new EaseInOutTypeConverter()),
        CreateChildPropertyDescriptor("Duration", Metadata.s_durationChild, "Details", "Set to override the duration of the animation", typeEditor: new GenericValueSelectTypeEditor(allowedValueTypes), converter: new RepertoireValueTypeConverter(true)),
      };
      
      // The descriptor collection is stored as a tag on the type, so every node of this type
      // shares the same property grid entries.
      Metadata.s_type.SetTag<PropertyDescriptorCollection>(new PropertyDescriptorCollection(properties.ToArray()));

      return Metadata.s_type;
    }

    #region IValidatable Implementation
    /// <summary>
    /// Gathers fatal messages for the node, then adds the results of the base validation.
    /// </summary>
    PluginResult IValidatable.Validate()
    {
      var result = new PluginResult();
      // Assumes the node sits inside a circuit, because its Connections are read without a null
      // check.
      var subCircuit = GetParentAs<Circuit>();

      // Check if connected to animation pin
      var animationPinConnections = ConnectionListHelper.GetOutBoundConnectionsFor(As<Module>(), Metadata.s_animationPin, subCircuit.Connections);

      // Any skeletal animation on the older animation pin is fatal, and each such link is reported
      // on its own.
      foreach (var connection in animationPinConnections)
      {
        if (connection.InputModule.Is<SkeletalAnimationModule>())
        {
          var fatal = new PluginMessage("The locomotion animation pin is for backwards compatibility only, please delete and use the animation pin of a locomotion node", PluginResult.PluginLevel.Fatal);
          // Both tags are attached so the message can find the sub circuit and the module at
          // fault.
          fatal.SetTag(subCircuit.As<SubCircuit>());
          fatal.SetTag(connection.InputModule);
          result.Fatals.Add(fatal);
        }
      }

      // Calls the base Validate; the explicit interface method does not call itself.
      var baseValidateResult = Validate();

      // A null base result is skipped.
      if (baseValidateResult != null)
      {
        result.AddResult(baseValidateResult);
      }

      return result;
    }

    #endregion

    #region MetadataHelper
    /// <summary>
    /// Metadata helper setup for locomotion list dom type.
    /// </summary>
    public static class Metadata
    {
      /// <summary>
      /// Dom type
      /// </summary>
      public static DomNodeType s_type;

      /// <summary>
      /// Output pin
      /// </summary>
      public static ElementType.Pin s_outPin;

      /// <summary>
      /// Animation output pin
      /// </summary>
      public static ElementType.Pin s_animationPin;

      /// <summary>
      /// Output of locomotion
      /// </summary>
      public static ElementType.Pin s_outputPin;

      /// <summary>
      /// Duration child
      /// </summary>
      public static ChildInfo s_durationChild;

      /// <summary>
      /// Easein child
      /// </summary>
      public static ChildInfo s_easeIn;
    
      /// <summary>
      /// Easeout child
      /// </summary>
      public static ChildInfo s_easeOut;
    }
    #endregion
  }
}
