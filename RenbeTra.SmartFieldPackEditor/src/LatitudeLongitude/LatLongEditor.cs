/*
 * Shows an optional latitude field pack and an optional longitude field pack side by side in a
 * field-pack editor. Settings are cached in fields and pushed into a pack only if that pack
 * exists. RecreateFieldPacks rebuilds the packs from the cached values when visibility changes or
 * initialization ends. The Latitude and Longitude setters turn incoming values into a decimal or
 * null before storing them. Each pack's ValueChanged event refreshes Text and raises the matching
 * public event. LatLongConverter lets the property grid round-trip an empty entry as null.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace RenbeTra.SmartFieldPackEditor.LatitudeLongitude
{
  public class LatLongEditor : FieldPackEditor, ISupportInitialize
  {
    /// <summary>
    /// Cached values used when the matching pack is absent; a boxed decimal zero matches the
    /// DefaultValue attribute on Latitude and Longitude.
    /// </summary>
    private object _latitude = (decimal)0;
    private object _longitude = (decimal)0;
    private string _latitudeNullString = "";
    private string _longitudeNullString = "";
    private LatitudeFieldPack _latFieldPack = null;
    private LongitudeFieldPack _longFieldPack = null;
    /// <summary>
    /// Re-entrancy flags: while a setter is running, a nested assignment to the same property
    /// returns at once.
    /// </summary>
    private bool _isInsideLatitudeSet = false;
    private bool _isInsideLongitudeSet = false;
    private int _latitudePrecision = 0;
    private int _longitudePrecision = 0;
    public event EventHandler LatitudeChanged;
    public event EventHandler LongitudeChanged;

    public override void BeginInit()
    {
      // While this flag is set, RecreateFieldPacks returns early, so property assignments made
      // during designer initialization build no packs.
      _initializing = true;
      base.BeginInit();
    }

    public override void EndInit()
    {
      // The flag is cleared before the rebuild, otherwise RecreateFieldPacks would still return
      // early and no packs would be created.
      _initializing = false;
      RecreateFieldPacks();
      base.EndInit();
    }

    [DefaultValue(false)]
    [Category("Appearance")]
    public bool LatitudeVisibility
    {
      get
      {
        return _latitudeVisibility;
      }
      set
      {
        // This tests whether the pack exists, not the cached flag, so the packs are only rebuilt
        // when the requested visibility differs from what is actually shown.
        if ((_latFieldPack == null && value == false) ||
            (_latFieldPack != null && value == true))
          return;
        _latitudeVisibility = value;
        RecreateFieldPacks();
        // Reassigns the cached value through the setter so the new pack gets the same null
        // handling as any other assignment.
        Latitude = _latitude;
      }
    }

    [DefaultValue("")]
    [Category("Appearance")]
    public string LatitudeNullString
    {
      get
      {
        return _latitudeNullString;
      }
      set
      {
        if (_latFieldPack != null) _latFieldPack.NullString = value;
        _latitudeNullString = value;
        Refresh();
      }
    }

    [DefaultValue(false)]
    [Category("Behavior")]
    public bool LatitudeAcceptsDeleteKey
    {
      get
      {
        return _latitudeAcceptsDeleteKey;
      }
      set
      {
        _latitudeAcceptsDeleteKey = value;
        if (_latFieldPack != null)
          _latFieldPack.AcceptsDeleteKey = _latitudeAcceptsDeleteKey;
      }
    }

    [DefaultValue(0)]
    [Category("Appearance")]
    public int LatitudePrecision
    {
      get
      {
        return _latitudePrecision;
      }

      set
      {
        // Valid range is 0 to 4 inclusive; for example, 5 or -1 throws and leaves the stored
        // precision unchanged.
        if (value > 4 || value < 0)
          throw new ArgumentException("Precision must be positive and lower or equal to 4");

        _latitudePrecision = value;
        if (_latFieldPack != null)
          _latFieldPack.Precision = _latitudePrecision;
      }
    }

    [DefaultValue(false)]
    [Category("Appearance")]
    public bool LongitudeVisibility
    {
      get
      {
        return _longitudeVisibility;
      }
      set
      {
        if ((_longFieldPack == null && value == false) ||
            (_longFieldPack != null && value == true))
          return;
        _longitudeVisibility = value;
        RecreateFieldPacks();
        Longitude = _longitude;
      }
    }

    [DefaultValue("")]
    [Category("Appearance")]
    public string LongitudeNullString
    {
      get
      {
        return _longitudeNullString;
      }
      set
      {
        if (_longFieldPack != null) _longFieldPack.NullString = value;
        _longitudeNullString = value;
        Refresh();
      }
    }

    [DefaultValue(false)]
    [Category("Behavior")]
    public bool LongitudeAcceptsDeleteKey
    {
      get
      {
        return _longitudeAcceptsDeleteKey;
      }
      set
      {
        _longitudeAcceptsDeleteKey = value;
        if (_longFieldPack != null)
          _longFieldPack.AcceptsDeleteKey = _longitudeAcceptsDeleteKey;
      }
    }

    [DefaultValue(0)]
    [Category("Appearance")]
    public int LongitudePrecision
    {
      get
      {
        return _longitudePrecision;
      }
      set
      {
        if (value > 4 || value < 0)
          throw new ArgumentException("Precision must be positive and lower or equal to 4");

        _longitudePrecision = value;
        if (_longFieldPack != null)
          _longFieldPack.Precision = _longitudePrecision;
      }
    }

    [DefaultValue(VisibleFieldsMode.DegMinSec)]
    [Category("Appearance")]
    public VisibleFieldsMode VisibleFields
    {
      get
      {
        return _visibleFields;
      }
      set
      {
        // Unlike the visibility properties, a mode change updates the existing packs in place and
        // does not rebuild them.
        if (_visibleFields != value)
        {
          _visibleFields = value;
          if (_longFieldPack != null)
            _longFieldPack.VisibleFields = _visibleFields;
          if (_latFieldPack != null)
            _latFieldPack.VisibleFields = _visibleFields;
        }
      }
    }

    public enum VisibleFieldsMode
    {
      DegMinSec, DegMin, Deg
    }
    private bool _latitudeVisibility = false;
    private bool _longitudeVisibility = false;
    private bool _initializing = false;
    private bool _latitudeAcceptsDeleteKey = false;
    private bool _longitudeAcceptsDeleteKey = false;
    private VisibleFieldsMode _visibleFields = VisibleFieldsMode.DegMinSec;
    private void RecreateFieldPacks()
    {
      if (_initializing)
        return;

      // With ShowUpDown set, the pack at index 0 is kept. Removing at index start repeatedly
      // shifts later packs down until only the kept pack remains.
      int start = ShowUpDown ? 1 : 0;
      while (this.Count > start)
        this.RemoveFieldPack(start);

      _latFieldPack = null;
      _longFieldPack = null;
      // Latitude is added before longitude, so it appears first. Its value, null text and
      // delete-key setting come from the cached fields.
      if (_latitudeVisibility)
      {
        _latFieldPack = new LatitudeFieldPack(_visibleFields, _latitudePrecision);
        AddFieldPack(_latFieldPack);
        _latFieldPack.ValueChanged += new EventHandler(OnLatitudeChanged);
        _latFieldPack.FixedWidth = false;
        _latFieldPack.Value = _latitude;
        _latFieldPack.NullString = LatitudeNullString;
        _latFieldPack.AcceptsDeleteKey = _latitudeAcceptsDeleteKey;
        _latFieldPack.SeparatorWidth = 0;
      }

      if (_longitudeVisibility)
      {
        // A spacer pack goes between the two packs only when both are visible. It holds three
        // spaces and is neither valued nor null.
        if (_latitudeVisibility)
        {
          FieldPack f = new FieldPack();
          AddFieldPack(f);
          f.IsValued = false;
          f.IsNull = false;
          f.AddField(new StaticField("   "));
          f.SeparatorWidth = 0;
          f.FieldSeparatorWidth = 0;
        }
        _longFieldPack = new LongitudeFieldPack(_visibleFields, _longitudePrecision);
        AddFieldPack(_longFieldPack);
        _longFieldPack.ValueChanged += new EventHandler(OnLongitudeChanged);
        _longFieldPack.FixedWidth = false;
        _longFieldPack.Value = _longitude;
        _longFieldPack.NullString = LongitudeNullString;
        _longFieldPack.AcceptsDeleteKey = _longitudeAcceptsDeleteKey;
      }
    }
    /// <summary>
    /// These adapters are subscribed only to field pack events, so the sender cast matches what
    /// they receive.
    /// </summary>
    private void OnLongitudeChanged(object sender, EventArgs e)
    {
      OnLongitudeChanged((FieldPack)sender, e);
    }
    protected virtual void OnLongitudeChanged(FieldPack fieldPack, EventArgs eventargs)
    {
      // Text is recomputed before the event is raised, so handlers read text that already reflects
      // the new value.
      base.Text = this.GetText();
      if (LongitudeChanged != null)
        LongitudeChanged(fieldPack, eventargs);
    }
    private void OnLatitudeChanged(object sender, EventArgs e)
    {
      OnLatitudeChanged((FieldPack)sender, e);
    }
    protected virtual void OnLatitudeChanged(FieldPack fieldPack, EventArgs eventargs)
    {
      base.Text = this.GetText();
      if (LatitudeChanged != null)
        LatitudeChanged(fieldPack, eventargs);
    }
    /// <summary>
    /// Text is derived from the packs, so it is read-only in the designer and never serialized.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [ReadOnly(true)]
    [Category("Data")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override string Text
    {
      get
      {
      	return base.Text;
      }
      set
      {
      	base.Text = value;
      }
    }

    [Category("Data")]
    [DefaultValue(typeof(decimal), "0")]
    [TypeConverter(typeof(LatLongConverter))]
    public object Latitude
    {
      get
      {
        // When no pack is shown, this returns the value last assigned, after normalization.
        if (_latFieldPack == null)
          return _latitude;
        return _latFieldPack.Value;
      }
      set
      {
        if (_isInsideLatitudeSet)
          return;

        _isInsideLatitudeSet = true;

        // Values that are not IConvertible go through their TypeDescriptor converter. If that
        // converter cannot produce a decimal, the value is passed on unchanged.
        if (value != null)
        {
          if (!(value is IConvertible))
          {
            TypeConverter conv = TypeDescriptor.GetConverter(value);
            if (conv.CanConvertTo(typeof(decimal)))
              value = conv.ConvertTo(value, typeof(decimal));
          }
        }

        // Because && binds tighter than ||, this reads as a string that equals the pack's
        // NullString or is empty, or else DBNull. For example, with NullString "--", both "--" and
        // "" become null.
        if ((value is string) && ((_latFieldPack != null && _latFieldPack.NullString.Equals(value)) ||
            (value as string).Length == 0) ||
            (value == DBNull.Value))
          value = null;

        // The value is cached even without a pack, so it can be applied when the pack is later
        // created.
        _latitude = value;
        if (_latFieldPack != null)
        {
          // The pack is written only when nullness differs or the value is not equal. Assigning a
          // decimal equal to the current one does nothing.
          if (((value == null && !(_latFieldPack.IsNull)) ||
              (value != null && _latFieldPack.IsNull) || 
              (value != null && !value.Equals(_latFieldPack.Value))))
          {
            bool oldNull = _latFieldPack.IsNull ;
            _latFieldPack.Value = value;
            // A switch between null and non-null in either direction moves selection back to the
            // first editable field.
            if ((oldNull && !(_latFieldPack.IsNull)) || (!oldNull && (_latFieldPack.IsNull)))
              SelectFirstEditableField();
          }
        }

        _isInsideLatitudeSet = false;
      }
    }

    [DefaultValue(typeof(decimal), "0")]
    [Category("Data")]
    [TypeConverter(typeof(LatLongConverter))]
    public object Longitude
    {
      get
      {
        if (_longFieldPack == null)
          return _longitude;
        return _longFieldPack.Value;
      }
      set
      {
        // Mirrors the Latitude setter, using the longitude pack, cache and guard.
        if (_isInsideLongitudeSet)
          return;

        _isInsideLongitudeSet = true;

        if (value != null)
        {
          if (!(value is IConvertible))
          {
            TypeConverter conv = TypeDescriptor.GetConverter(value);
            if (conv.CanConvertTo(typeof(decimal)))
              value = conv.ConvertTo(value, typeof(decimal));
          }
        }

        // Same normalization as for latitude: an empty string, the longitude NullString, or DBNull
        // becomes null.
        if ((value is string) && ((_longFieldPack != null && _longFieldPack.NullString.Equals(value)) ||
            (value as string).Length == 0) ||
            (value == DBNull.Value))
          value = null;

        _longitude = value;
        if (_longFieldPack != null)
        {
          // The pack is written only when its nullness or value would change; a change in null
          // state then reselects the first editable field.
          if (((value == null && !(_longFieldPack.IsNull)) ||
              (value != null && _longFieldPack.IsNull) || 
              (value != null && !value.Equals(_longFieldPack.Value))))
          {
            bool oldNull = _longFieldPack.IsNull ;
            _longFieldPack.Value = value;
            if ((oldNull && !(_longFieldPack.IsNull)) || (!oldNull && (_longFieldPack.IsNull)))
              SelectFirstEditableField();
          }
        }

        _isInsideLongitudeSet = false;
      }
    }
  }

  /// <summary>
  /// Extends DecimalConverter so the Latitude and Longitude properties can be edited as decimals,
  /// with empty text standing for null.
  /// </summary>
  public class LatLongConverter : DecimalConverter
  {
    public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
    {
      // An empty string becomes null instead of going to the decimal parser.
      if ((value is string) && (value as string).Length == 0)
        return null;
      else
        return base.ConvertFrom(context, culture, value);
    }
    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      // Null is shown as an empty string, the reverse of ConvertFrom, so a cleared value
      // round-trips through the property grid.
      if (value == null)
        return "";
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
