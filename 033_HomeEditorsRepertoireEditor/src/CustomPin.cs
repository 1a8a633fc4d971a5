using System;
using System.Drawing;
using Belravel.Atf.Controls.Adaptable;
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor
{
  /// <summary>
  /// Helper class for building customised pins
  /// </summary>
  public class CustomPin
  {
    #region members
    /// <summary>
    /// Holds the type information of the pin
    /// </summary>
    private AttributeType m_pinType;

    /// <summary>
    /// Holds the pins color
    /// </summary>
    private Color m_color;
    #endregion

    #region constructors   
    
    /// <summary>
    /// Creates a new pin type
    /// </summary>
    /// <param name="name">The name of teh pin.</param>
    /// <param name="type">The type of the pin</param>
    /// <param name="color">The color of the pin</param>
    public CustomPin(string name, Type type, Color color)
    {
      // The name given here is also the key of the pen registered with the theme, so every pin
      // name has to be unique.
      m_pinType = new AttributeType(name, type);
      m_color = color;
    }
    #endregion

    #region properties

    /// <summary>
    /// Gets the name of the pin.
    /// </summary>
    public string Name
    {
      get { return m_pinType.Name; }
    }

    /// <summary>
    /// Gets the type information associated to the pin.
    /// </summary>
    public AttributeType Type
    {
      get { return m_pinType; }
    }
    #endregion

    #region methods

    /// <summary>
    /// Register the pin with the given theme.
    /// </summary>
    /// <param name="theme">The circuit theme</param>
    /// <returns>The attribute type</returns>
    public AttributeType Register( DiagramTheme theme )
    {
      // Draws the pin's links in its colour with a pen 2 pixels wide; call this before any link of
      // this type is drawn.
      theme.RegisterCustomPen(m_pinType.Name, new Pen(m_color, 2));
      return m_pinType;
    }
    #endregion
  }
}
