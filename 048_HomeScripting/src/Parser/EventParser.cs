using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Home.Scripting.Attributes;
using Home.Scripting.Data;
using Home.Scripting.Documentation.Data;
using Home.Scripting.Validation;

namespace Home.Scripting.Parser
{
  #region Event Specialisation
  /// <summary>
  /// Callback shape used by the event handler table.
  /// </summary>
  public delegate void EventAttributeHandler(System.Attribute attribute, EventData eventData);

  #endregion

  /// <summary>
  /// A event parser, responsible for converting event information resident on the .NET <see cref="EventInfo"/>
  /// class into the <see cref="EventData"/> representation used in documentation contexts.
  /// </summary>
  public class EventParser : IValidatable
  {
    #region Member variables
    /// <summary>
    /// Store a reference to the event information
    /// </summary>
    private EventInfo m_event;
    /// <summary>
    /// Store the declaring type information
    /// </summary>
    private Type m_declaringType;
    /// <summary>
    /// Store the required attribute types.
    /// </summary>
    private List<Type> m_requiredTypes;
    /// <summary>
    /// Store a reference to attribute handlers, used to populate the EventData
    /// object.
    /// </summary>
    private Dictionary<Type, EventAttributeHandler> m_attributeHandlers;
    /// <summary>
    /// Store a list of types used to track the attributes found on a .NET event being parsed.
    /// </summary>
    private Dictionary<Type, bool> m_providedTypes;

    #endregion Member variables
    #region Construction
    /// <summary>
    /// Instantiate a new event parser instance
    /// </summary>
    /// <param name="eventInfo">Store a reference to the event data</param>
    public EventParser(Type type, EventInfo eventInfo)
    {
      m_event= eventInfo;
      m_declaringType = type;

      m_attributeHandlers = new Dictionary<Type, EventAttributeHandler>();
      // Events have no access or author handlers; only the doc and remark attributes are read.
      m_attributeHandlers[typeof(LanvalioEventDocAttribute)] = HandleEventAttribute;
      m_attributeHandlers[typeof(LanvalioRemarkAttribute)] = HandleRemarkAttribute;
      
      m_requiredTypes = new List<Type>();
      // Only the event doc attribute is required, so a remark alone leaves the event reported as
      // undocumented.
      m_requiredTypes.Add(typeof(LanvalioEventDocAttribute));
      
      m_providedTypes = new Dictionary<Type, bool>();
    }
    #endregion
    #region Attribute handlers

    public void HandleRemarkAttribute(System.Attribute attribute, EventData eventData)
    {
      var remark = attribute as LanvalioRemarkAttribute;
      var severity = Enum.GetName(remark.Severity.GetType(), remark.Severity);
      eventData.Remarks.Add(new RemarkData(severity, remark.Remark));
   
      m_providedTypes[remark.GetType()] = true;
    }
    /// <summary>
    /// Parses the attribute for use as a detailed description.
    /// <para>Injects into the given <see cref="EventData"/> result.</para>
    /// </summary>
    /// <param name="attribute">A reference to a <see cref="LanvalioEventDocAttribute"/></param>
    /// <param name="eventData">The data representation which the attribute output will be injected into.</param>
    public void HandleEventAttribute(System.Attribute attribute, EventData eventData)
    {
      var eventDoc = attribute as LanvalioEventDocAttribute;
      eventData.Details = eventDoc.Description;

      m_providedTypes[eventDoc.GetType()] = true;
    }
    #endregion
    #region Parser

    /// <summary>
    /// Attempt to parse a event data structure using the given .NET Event data
    /// object, and checking for attributes to complement the generated reflection info.
    /// </summary>
    public EventData Parse(DocumentationValidator documentationValidator)
    {
      documentationValidator.Add(this);
      var data = new EventData();

      data.Name = m_event.Name;
      // ToString of a generic handler type includes arity markers, e.g.
      // "System.EventHandler`1[Foo]".
      data.Type = m_event.EventHandlerType.ToString();
      while (data.Type.Contains("`"))
      {
        // Stops the loop if the marker sits at the very end, where Remove of two characters would
        // throw.
        if (data.Type.Length < data.Type.IndexOf("`") + 1)
          break;

        // Removes the backtick and the single character after it, so "EventHandler`1[Foo]" becomes
        // "EventHandler[Foo]"; an arity of ten or more leaves a digit behind.
        data.Type = data.Type.Remove(data.Type.IndexOf("`"), 2);
      }
      foreach (var attribute in m_event.GetCustomAttributes(typeof(System.Attribute), true))
      {
        if (m_attributeHandlers.ContainsKey(attribute.GetType()))
        {
          m_attributeHandlers[attribute.GetType()](attribute as System.Attribute, data);
        }
      }

      return data;
    }
    #endregion

    /// <summary>
    /// Get the list of required attributes for the event to be valid
    /// </summary>
    public List<Type> RequiredTypes
    {
      get { return m_requiredTypes; }
    }

    /// <summary>
    /// Get the list of provided attributes for the event
    /// </summary>
    public Dictionary<Type, bool> ProvidedTypes
    {
      get { return m_providedTypes; }
    }

    /// <summary>
    /// Get the identifier of this validatable resource.  Used for user feedback.
    /// </summary>
    public string Identifier
    {
      get { return string.Format("Event {0} of type {1}", m_event.Name, m_declaringType.Name); }
    }
  }
}
