using System;

namespace Lansavik.Hardware.CodeConverter
{
  /// <summary>Description of measurements.</summary>
  [Serializable]
  public class UnitDescription
  {
    /// <summary>Description format.</summary>
    private string format;

    /// <summary>Name of the measurement.</summary>
    private string name;

    /// <summary>Empty constructor.</summary>
    public UnitDescription()
    {
    }

    /// <summary>Parameterized constructor.</summary>
    /// <param name="name">Name of the measurement.</param>
    /// <param name="format">Description format.</param>
    public UnitDescription(string name, string format)
    {
      // Either argument may be null. ToString then returns null for a null name.
      this.format = format;
      this.name = name;
    }

    /// <summary>Description format.</summary>
    public string Format
    {
      // XmlSerializer fills this object through these public setters after calling the empty
      // constructor, which leaves both fields null until the file supplies them.
      set { this.format = value; }
      get { return this.format; }
    }

    /// <summary>Name of the measurement.</summary>
    public string Name
    {
      set { this.name = value; }
      get { return this.name; }
    }

    /// <summary>Shows the UnitDescription in a readable way.</summary>
    public override string ToString()
    {
      return this.name;
    }
  }
}
