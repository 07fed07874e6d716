using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml.Serialization;

namespace Lansavik.Hardware.CodeConverter
{
  /// <summary>Object that makes possible to ID a fiber.</summary>
  [Serializable]
  public class FiberModelId : ISerializable, ICloneable
  {
    /// <summary>Schema version.</summary>
    public const int Schema = 1;

    /// <summary>Value of the cladding diameter.</summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double claddingDiameter;

    /// <summary>Value of the core diameter.</summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double coreDiameter;

    /// <summary>Description of the fiber.</summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string description;

    /// <summary>Profile of refraction index.</summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IndexProfile indexProfile;

    /// <summary>Material the fiber is made.</summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FiberMaterial material;

    /// <summary>Name of the fiber.</summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string name;

    /// <summary>Empty constructor.</summary>
    public FiberModelId()
    {
      // NaN marks an unset diameter. NaN.Equals(NaN) is true, so two empty ids still compare equal
      // in Equals.
      this.claddingDiameter = double.NaN;
      this.coreDiameter = double.NaN;
      this.description = string.Empty;
      this.indexProfile = IndexProfile.Unknown;
      this.material = FiberMaterial.Unknown;
      this.name = string.Empty;
    }

    /// <summary>Parameterized constructor.</summary>
    /// <param name="claddingDiameter">Value of the cladding diameter.</param>
    /// <param name="coreDiameter">Value of the core diameter.</param>
    /// <param name="description">Description of the fiber.</param>
    /// <param name="indexProfile">Profile of refraction index.</param>
    /// <param name="material">Material of the fiber.</param>
    public FiberModelId(double claddingDiameter, double coreDiameter, string description,
      IndexProfile indexProfile, FiberMaterial material)
    {
      this.claddingDiameter = claddingDiameter;
      this.coreDiameter = coreDiameter;
      this.description = description;
      this.indexProfile = indexProfile;
      this.material = material;
      this.name = string.Empty;
    }

    /// <summary>Parameterized constructor.</summary>
    /// <param name="claddingDiameter">Value of the cladding diameter.</param>
    /// <param name="coreDiameter">Value of the core diameter.</param>
    /// <param name="description">Description of the fiber.</param>
    /// <param name="indexProfile">Profile of refraction index.</param>
    /// <param name="material">Material of the fiber.</param>
    /// <param name="name">Name of the fiber.</param>
    public FiberModelId(double claddingDiameter, double coreDiameter, string description,
      IndexProfile indexProfile, FiberMaterial material, string name)
    {
      this.claddingDiameter = claddingDiameter;
      this.coreDiameter = coreDiameter;
      this.description = description;
      this.indexProfile = indexProfile;
      this.material = material;
      this.name = name;
    }

    /// <summary>Parameterized constructor.</summary>
    /// <param name="fiber">Fiber.</param>
    public FiberModelId(Fiber fiber)
    {
      // Unlike the other constructors, this one assigns through the properties. They are plain
      // setters, so the result is the same. The fiber's name is not carried over, so it starts
      // empty.
      this.CladdingDiameter = fiber.CladdingDiameter;
      this.CoreDiameter = fiber.CoreDiameter;
      this.Description = fiber.Description;
      this.IndexProfile = fiber.IndexProfile;
      this.Material = fiber.Material;
      this.name = string.Empty;
    }

    /// <summary>Copy constructor.</summary>
    /// <param name="obj">Existing fiber model.</param>
    public FiberModelId(FiberModelId obj)
    {
      this.claddingDiameter = obj.claddingDiameter;
      this.coreDiameter = obj.coreDiameter;
      this.description = obj.description;
      this.indexProfile = obj.indexProfile;
      this.material = obj.material;
      this.name = obj.name;
    }

    /// <summary>Explicit conversion to Fiber.</summary>
    /// <param name="fiberModel">Fiber model.</param>
    public static explicit operator Fiber(FiberModelId fiberModel)
    {
      // Name is dropped in the conversion, because the Fiber constructor takes no name.
      return new Fiber(fiberModel.claddingDiameter, fiberModel.coreDiameter, fiberModel.description, fiberModel.indexProfile, fiberModel.material);
    }
    /// <summary>Deserialize constructor.</summary>
    protected FiberModelId(SerializationInfo info, StreamingContext context)
    {
      // The schema value is read but not compared. A missing entry throws SerializationException.
      info.GetInt32("schema");
      // GetDouble keeps NaN for diameters that were never set.
      this.claddingDiameter = info.GetDouble("claddingDiameter");
      this.coreDiameter = info.GetDouble("coreDiameter");
      this.description = info.GetString("description");
      this.indexProfile = (IndexProfile)info.GetValue("indexProfile", typeof(IndexProfile));
      this.material = (FiberMaterial)info.GetValue("material", typeof(FiberMaterial));
      this.name = info.GetString("name");
    }


    /// <summary>Serialize object.</summary>
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // Keys must match the names read in the deserialize constructor. The XML file does not use
      // them, since XmlSerializer works from the public properties.
      info.AddValue("schema", FiberModelId.Schema);
      info.AddValue("claddingDiameter", this.claddingDiameter);
      info.AddValue("coreDiameter", this.coreDiameter);
      info.AddValue("description", this.description);
      info.AddValue("indexProfile", this.indexProfile);
      info.AddValue("material", this.material);
      info.AddValue("name", this.name);
    }


    /// <summary>Test equality.</summary>
    /// <param name="obj">Object to test equality with.</param>
    public override bool Equals(object obj)
    {
      bool equality = true;
      if (obj != null && GetType() == obj.GetType())
      {
        FiberModelId f = (FiberModelId)obj;
        // Equals is used instead of == because NaN == NaN is false. With ==, two ids with unset
        // diameters would never be equal.
        equality &= (f.claddingDiameter.Equals(this.claddingDiameter));
        equality &= (f.coreDiameter.Equals(this.coreDiameter));
        equality &= (f.description == this.description);
        equality &= (f.indexProfile == this.indexProfile);
        // Name is not compared, so ids that differ only by name are equal.
        equality &= (f.material == this.material);
      }
      else
      {
        equality = false;
      }

      return equality;
    }

    /// <summary>Hash code for fiber.</summary>
    public override int GetHashCode()
    {
      // Combines the fields compared in Equals; name is left out, as it is there.
      return claddingDiameter.GetHashCode() ^ coreDiameter.GetHashCode() ^
        (description == null ? 0 : description.GetHashCode()) ^ indexProfile.GetHashCode() ^ material.GetHashCode();
    }

    /// <summary>Shows the fiber in a readable way.</summary>
    public override string ToString()
    {
      // Description is not included in the text.
      return "fiberModelId : Name:" + this.name +
        ", IndexProfile:" + this.indexProfile.ToString() +
        ", Material:" + this.material.ToString() +
        ", CoreDiameter:" + this.coreDiameter.ToString("0.00E-6") +
        ", CladdingDiameter:" + this.claddingDiameter.ToString("0.00E-6")
        ;
    }

    /// <summary>Value of the cladding diameter.</summary>
    public double CladdingDiameter
    {
      set { this.claddingDiameter = value; }
      get { return this.claddingDiameter; }
    }

    /// <summary>Value of the core diameter.</summary>
    public double CoreDiameter
    {
      set { this.coreDiameter = value; }
      get { return this.coreDiameter; }
    }

    /// <summary>Description of the fiber.</summary>
    public string Description
    {
      set { this.description = value; }
      get { return this.description; }
    }

    /// <summary>Profile of refraction index.</summary>
    public IndexProfile IndexProfile
    {
      set { this.indexProfile = value; }
      get { return this.indexProfile; }
    }

    /// <summary>Material the fiber is made.</summary>
    public FiberMaterial Material
    {
      set { this.material = value; }
      get { return this.material; }
    }

    /// <summary>Name of the fiber.</summary>
    public string Name
    {
      set { this.name = value; }
      get { return this.name; }
    }

    /// <summary>Clone object.</summary>
    public object Clone()
    {
      // Every field is a value type or an immutable string, so the copy shares no mutable state
      // with the source.
      return new FiberModelId(this);
    }
  }
}
