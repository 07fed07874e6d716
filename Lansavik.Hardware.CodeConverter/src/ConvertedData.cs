using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Lansavik.Hardware.CodeConverter
{
  /// <summary>Data that has to be converted so code can be read.</summary>
  [Serializable]
  public class ConvertedData : ICloneable, ISerializable
  {
    /// <summary>Schema version.</summary>
    public const int Schema = 1;

    /// <summary>Id for Algorithm.</summary>
    private SerializableDictionary<AlgorithmType, string> algorithmId;

    /// <summary>Id for Sensor Category.</summary>
    private SerializableDictionary<Phenomenon, string> sensorCategory;

    /// <summary>Id for Connector Model.</summary>
    private SerializableDictionary<int, ConnectorModelId> connectorModelId;
    
    /// <summary>Id for Fiber Model.</summary>
    private SerializableDictionary<int, FiberModelId> fiberModelId;

    /// <summary>Id for Connector Type.</summary>
    private SerializableDictionary<int, ConnectorType> connectorTypeId;

    /// <summary>Id for Phenomenon.</summary>
    private SerializableDictionary<Phenomenon, string> phenomenonId;

    /// <summary>Id for Unit.</summary>
    private SerializableDictionary<Unit, UnitDescription> unitId;

    /// <summary>Serial Numbers List</summary>
    private List<string> serialNumberList;

    /// <summary>Conversion table 
    /// </summary> 
    private SerializableDictionary<Phenomenon, List<Unit>> phenomenonUnit;

    /// <summary>Constructor.</summary>
    public ConvertedData()
    {
      // Every table starts empty rather than null, so a fresh instance can be saved and cloned
      // without null checks.
      this.algorithmId = new SerializableDictionary<AlgorithmType, string>();
      this.sensorCategory = new SerializableDictionary<Phenomenon, string>();
      this.connectorModelId = new SerializableDictionary<int, ConnectorModelId>();
      this.connectorTypeId = new SerializableDictionary<int, ConnectorType>();
      this.fiberModelId = new SerializableDictionary<int, FiberModelId>();
      this.phenomenonId = new SerializableDictionary<Phenomenon, string>();
      this.unitId = new SerializableDictionary<Unit, UnitDescription>();
      this.phenomenonUnit = new SerializableDictionary<Phenomenon, List<Unit>>();
      this.serialNumberList = new List<string>();
    }

    /// <summary>Copy constructor.</summary>
    /// <param name="obj">Object to copy.</param>
    public ConvertedData(ConvertedData obj)
    {
      // Each table is copied through its own Clone. A null table assigned through a setter makes
      // this constructor throw NullReferenceException.
      this.algorithmId = (SerializableDictionary<AlgorithmType, string>)obj.algorithmId.Clone();
      this.sensorCategory = (SerializableDictionary<Phenomenon, string>)obj.sensorCategory.Clone();
      this.connectorModelId = (SerializableDictionary<int, ConnectorModelId>)obj.connectorModelId.Clone();
      this.connectorTypeId = (SerializableDictionary<int, ConnectorType>)obj.connectorTypeId.Clone();
      this.fiberModelId = (SerializableDictionary<int, FiberModelId>)obj.fiberModelId.Clone();
      this.phenomenonId = (SerializableDictionary<Phenomenon, string>)obj.phenomenonId.Clone();
      this.unitId = (SerializableDictionary<Unit, UnitDescription>)obj.unitId.Clone();
      this.phenomenonUnit = (SerializableDictionary<Phenomenon, List<Unit>>)obj.phenomenonUnit.Clone();
      // This makes a new list with the same string references. Strings are immutable, so later
      // edits to either list do not affect the other.
      this.serialNumberList = new List<string>(obj.serialNumberList);
    }

    /// <summary>Deserialize constructor.</summary>
    protected ConvertedData(SerializationInfo info, StreamingContext context)
    {
      // The schema value is read and discarded, so no version check happens when loading.
      info.GetInt32("schema");
      // Keys such as "algorithm" and "connectorModel" differ from the field names. They must stay
      // identical to those written in GetObjectData.
      this.algorithmId = (SerializableDictionary<AlgorithmType, string>)info.GetValue("algorithm", typeof(SerializableDictionary<AlgorithmType, string>));
      this.sensorCategory = (SerializableDictionary<Phenomenon, string>)info.GetValue("sensorCategory", typeof(SerializableDictionary<Phenomenon, string>));
      this.connectorModelId = (SerializableDictionary<int, ConnectorModelId>)info.GetValue("connectorModel", typeof(SerializableDictionary<int, ConnectorModelId>));
      this.connectorTypeId = (SerializableDictionary<int, ConnectorType>)info.GetValue("connectorType", typeof(SerializableDictionary<int, ConnectorType>));
      this.fiberModelId = (SerializableDictionary<int, FiberModelId>)info.GetValue("fiberModel", typeof(SerializableDictionary<int, FiberModelId>));
      // GetValue looks entries up by name, so this order need not match the write order.
      this.phenomenonUnit = (SerializableDictionary<Phenomenon, List<Unit>>)info.GetValue("phenomenonUnit", typeof(SerializableDictionary<Phenomenon, List<Unit>>));
      this.phenomenonId = (SerializableDictionary<Phenomenon, string>)info.GetValue("phenomenon", typeof(SerializableDictionary<Phenomenon, string>));
      this.unitId = (SerializableDictionary<Unit, UnitDescription>)info.GetValue("unit", typeof(SerializableDictionary<Unit, UnitDescription>));
      this.serialNumberList = (List<string>)info.GetValue("serialNumberList", typeof(List<string>));
      
    }

    /// <summary>Serialize object.</summary>
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // These keys are used only by ISerializable formatters. The XML file is produced by
      // XmlSerializer from the public properties, so renaming a property changes the XML element
      // names and breaks reading of existing files.
      info.AddValue("schema", ConvertedData.Schema);
      info.AddValue("algorithm", this.algorithmId);
      info.AddValue("sensorCategory", this.sensorCategory);
      info.AddValue("connectorModel", this.connectorModelId);
      info.AddValue("connectorType", this.connectorTypeId);
      info.AddValue("fiberModel", this.fiberModelId);
      info.AddValue("phenomenonUnit", this.phenomenonUnit);
      info.AddValue("phenomenon", this.phenomenonId);
      info.AddValue("unit", this.unitId);
      info.AddValue("serialNumberList", this.serialNumberList);
    }

    /// <summary>Gets a tabel which contains the data to convert algorithms Code.</summary>
    public SerializableDictionary<AlgorithmType, string> Algorithm
    {
      // The setters exist so XmlSerializer and callers can replace a whole table. They accept
      // null, which later makes Clone fail.
      set { this.algorithmId = value; }
      get { return this.algorithmId; }
    }

    /// <summary>Gets a tabel which contains the data to convert sensor categories Code.</summary>
    public SerializableDictionary<Phenomenon, string> SensorCategory
    {
      set { this.sensorCategory = value; }
      get { return this.sensorCategory; }
    }

    /// <summary>Gets a tabel which contains the data to convert connector models.</summary>
    public SerializableDictionary<int, ConnectorModelId> ConnectorModel
    {
      set { this.connectorModelId = value; }
      get { return this.connectorModelId; }
    }

    /// <summary>Gets a tabel which contains the data to convert connector types.</summary>
    public SerializableDictionary<int, ConnectorType> ConnectorType
    {
      set { this.connectorTypeId = value; }
      get { return this.connectorTypeId; }
    }

    /// <summary>Gets a tabel which contains the data to convert fibertypes models.</summary>
    public SerializableDictionary<int, FiberModelId> FiberModel
    {
      set { this.fiberModelId = value; }
      get { return this.fiberModelId; }
    }

    /// <summary>Table for converting units.</summary>
    public SerializableDictionary<Phenomenon, List<Unit>> PhenomenonUnit
    {
      // Each phenomenon maps to a list of units. The lists are reference types, so how deep a copy
      // is depends on the dictionary's Clone.
      set { this.phenomenonUnit = value; }
      get { return this.phenomenonUnit; }
    }

    /// <summary>Gets a tabel which contains the data to convert phenomenons Code.</summary>
    public SerializableDictionary<Phenomenon, string> Phenomenon
    {
      set { this.phenomenonId = value; }
      get { return this.phenomenonId; }
    }

    /// <summary>Gets a tabel which contains the data to convert units Code.</summary>
    public SerializableDictionary<Unit, UnitDescription> Unit
    {
      set { this.unitId = value; }
      get { return this.unitId; }
    }

    /// <summary>Gets a tabel which contains the data of the SerialNumbers</summary>
    public List<string> SerialNumberList
    {
      set { this.serialNumberList = value; }
      get { return this.serialNumberList; }
    }

    /// <summary>Clone object.</summary>
    /// <returns>ConvertedData</returns>
    public object Clone()
    {
      // Returns a separate ConvertedData built by the copy constructor.
      return new ConvertedData(this);
    }
  }
}
