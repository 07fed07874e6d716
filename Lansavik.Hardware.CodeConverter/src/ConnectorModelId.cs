using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml.Serialization;

namespace Lansavik.Hardware.CodeConverter
{
  /// <summary>Object that makes possible to ID a connector.</summary>
  [Serializable]
  public class ConnectorModelId : ISerializable, ICloneable
  {
    /// <summary>Schema version.</summary>
    public const int Schema = 1;

    /// <summary>Description of the connector.</summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string description;

    /// <summary>Material the connector is made.</summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ConnectorMaterial material;

    /// <summary>Model of the connector.</summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string model;

    /// <summary>Name of the connector.</summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string name;

    /// <summary>Polishing of the connector.</summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Polishing polishing;

    /// <summary>Empty constructor.</summary>
    public ConnectorModelId()
    {
      // Defaults are empty strings and Unknown values rather than null, so ToString and Equals work
      // on a new instance. XmlSerializer also needs this parameterless constructor to build the
      // object before it fills the public properties.
      description = string.Empty;
      material = ConnectorMaterial.Unknown;
      model = string.Empty;
      name = string.Empty;
      polishing = Polishing.Unknown;
    }

    /// <summary>Parameterized constructor.</summary>
    /// <param name="description">Description of the connector.</param>
    /// <param name="material">Material of the connector.</param>
    /// <param name="model">Model of the connector.</param>
    /// <param name="polishing">Polishing of the connector.</param>
    public ConnectorModelId(string description, ConnectorMaterial material, string model, Polishing polishing)
    {
      this.description = description;
      this.material = material;
      this.model = model;
      this.name = string.Empty;
      this.polishing = polishing;
    }

    /// <summary>Parameterized constructor.</summary>
    /// <param name="description">Description of the connector.</param>
    /// <param name="material">Material of the connector.</param>
    /// <param name="model">Model of the connector.</param>
    /// <param name="name">Name of the connector.</param>
    /// <param name="polishing">Polishing of the connector.</param>
    public ConnectorModelId(string description, ConnectorMaterial material, string model, string name, Polishing polishing)
    {
      this.description = description;
      this.material = material;
      this.model = model;
      this.name = name;
      this.polishing = polishing;
    }

    /// <summary>Parameterized constructor.</summary>
    /// <param name="connector">Connector.</param>
    public ConnectorModelId(Connector connector)
    {
      this.description = connector.Description;
      this.material = connector.Material;
      this.model = connector.Model;
      this.polishing = connector.Polishing;
      // The Connector carries no name, so a converted id always starts with an empty name. A null
      // connector throws NullReferenceException on the first read.
      this.name = string.Empty;
    }


    /// <summary>Copy constructor.</summary>
    /// <param name="obj">Existing connector model.</param>
    public ConnectorModelId(ConnectorModelId obj)
    {
      this.description = obj.description;
      this.material = obj.material;
      this.model = obj.model;
      this.name = obj.name;
      this.polishing = obj.polishing;
    }

    /// <summary>Explicit conversion to Connector.</summary>
    /// <param name="connectorModel">Connector Model.</param>
    public static explicit operator Connector(ConnectorModelId connectorModel)
    {
      // Name is not passed on and the type is always Jumper, whatever the original connector was.
      // A round trip Connector to id to Connector can therefore change the connector type.
      return new Connector(
        connectorModel.description,
        connectorModel.material,
        connectorModel.model,
        connectorModel.polishing,
        ConnectorType.Jumper
        );
    }
    /// <summary>Deserialize constructor.</summary>
    protected ConnectorModelId(SerializationInfo info, StreamingContext context)
    {
      // The schema number is read but not compared, so a stream with any schema value loads the
      // same way. A stream with no "schema" entry throws SerializationException.
      info.GetInt32("schema");
      // Entry keys must match the ones written in GetObjectData exactly. Renaming a key on one
      // side breaks reading of streams written by the other.
      this.description = info.GetString("description");
      this.material = (ConnectorMaterial)info.GetValue("material", typeof(ConnectorMaterial));
      this.model = info.GetString("model");
      this.name = info.GetString("name");
      this.polishing = (Polishing)info.GetValue("polishing", typeof(Polishing));
      
    }

    /// <summary>Serialize object.</summary>
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // This is used only by formatters that honour ISerializable. The XML file is written by
      // XmlSerializer through the public properties, so these keys do not appear in it.
      info.AddValue("schema", ConnectorModelId.Schema);
      info.AddValue("description", this.description);
      info.AddValue("material", this.material);
      info.AddValue("model", this.model);
      info.AddValue("name", this.name);
      info.AddValue("polishing", this.polishing);
    }


    /// <summary>Test equality.</summary>
    /// <param name="obj">Object to test equality with.</param>
    public override bool Equals(object obj)
    {
      // Name is not compared, so two ids that differ only by name are equal. A subclass instance
      // never equals a base instance, because the exact runtime types must match.
      bool equality = true;
      if (obj != null && GetType() == obj.GetType())
      {
        ConnectorModelId c = (ConnectorModelId)obj;
        equality &= (c.description == this.description);
        equality &= (c.material == this.material);
        equality &= (c.model == this.model);
        equality &= (c.polishing == this.polishing);
      }
      else
      {
        equality = false;
      }

      return equality;
    }

    /// <summary>Hash code for connectors.</summary>
    public override int GetHashCode()
    {
      // Combines the fields compared in Equals; name is left out, as it is there.
      return (description == null ? 0 : description.GetHashCode()) ^ material.GetHashCode() ^
        (model == null ? 0 : model.GetHashCode()) ^ polishing.GetHashCode();
    }

    /// <summary>Shows the Connector in a readable way.</summary>
    public override string ToString()
    {
      // Description is left out of the text even though Equals compares it.
      return "ConnectorModelId : Name:" + this.name +
        ", Model:" + this.model +
        ", Polishing:" + this.polishing.ToString() +
        ", Material:" + this.material.ToString()
        ;
    }

    /// <summary>Description of the connector.</summary>
    public string Description
    {
      set { this.description = value; }
      get { return this.description; }
    }

    /// <summary>Material the connector is made.</summary>
    public ConnectorMaterial Material
    {
      set { this.material = value; }
      get { return this.material; }
    }

    /// <summary>Model of the connector.</summary>
    public string Model
    {
      set { this.model = value; }
      get { return this.model; }
    }

    /// <summary>Name of the connector.</summary>
    public string Name
    {
      set { this.name = value; }
      get { return this.name; }
    }

    /// <summary>Polishing of the connector.</summary>
    public Polishing Polishing
    {
      set { this.polishing = value; }
      get { return this.polishing; }
    }

    /// <summary>Clone object.</summary>
    public object Clone()
    {
      // Strings and enums are immutable, so the field-by-field copy is fully independent of the
      // source.
      return new ConnectorModelId(this);
    }
  }
}
