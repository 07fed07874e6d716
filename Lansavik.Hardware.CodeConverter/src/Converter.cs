using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace Lansavik.Hardware.CodeConverter
{
  //Singelton class.
  /// <summary>Object that keeps conversion tables from old Code to New Code.</summary>
  public class Converter
  {
    /// <summary>
    /// Name of the file.
    /// </summary>
    private const string filename = "Converter.xml";

    /// <summary>
    /// Static single Instance.
    /// </summary>
    private static Converter converter = new Converter();

    /// <summary>
    /// Data Object for serialization.
    /// </summary>
    private ConvertedData data;

    /// <summary>
    /// Default constructor.
    /// </summary>
    private Converter()
    {
      // This runs from the static field initializer. If the file is missing or unreadable, the
      // first access to Converter fails with TypeInitializationException wrapping the exception
      // thrown here, and later accesses fail the same way.
      this.ReadConfiguration();
    }

    ///<summary>
    /// Conversion data.
    ///</summary>
    public ConvertedData Data
    {
      get { return this.data; }
    }

    /// <summary>
    /// Gets the single instance.
    /// </summary>
    /// <returns>Converter instance</returns>
    public static Converter GetServer()
    {
      return converter;
    }

    /// <summary>
    /// Reads from XML file.
    /// </summary>
    public void ReadConfiguration()
    {
      // EscapedCodeBase is a file URI. LocalPath turns it back into a plain path, so escaped
      // characters such as spaces are restored, and the file name is joined to its directory.
      string path = Path.Combine(Path.GetDirectoryName(
          new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath), Converter.filename);
      if (File.Exists(path))
      {
        try
        {
          using (TextReader tr = new StreamReader(path))
          {
            XmlSerializer serializer = new XmlSerializer(typeof(ConvertedData));
            // This replaces the whole table set. Callers that still hold the old Data object keep
            // the old tables.
            this.data = (ConvertedData)serializer.Deserialize(tr);
          }
        }
        catch (Exception exc)
        {
          throw new Exception("Conversion file corrupted.", exc);
        }
      }
      else
      {
        // A missing file throws here rather than producing empty tables.
        throw new Exception("Conversion file not found in path ." + path);
      }
    }

    /// <summary>
    /// Write the current state.
    /// </summary>
    public void WriteConfiguration()
    {
      string path = Path.Combine(Path.GetDirectoryName(
          new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath), Converter.filename);
      try
      {
        // StreamWriter overwrites the existing file. If serialization fails partway, the file may
        // be left truncated.
        using (TextWriter tw = new StreamWriter(path))
        {
          XmlSerializer serializer = new XmlSerializer(typeof(ConvertedData));
          serializer.Serialize(tw, this.data);
        }
      }
      catch (Exception exc)
      {
        throw new Exception("Impossible saving conversion file.", exc);
      }
    }
  }
}
