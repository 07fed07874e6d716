namespace RenbeTra.SmartFieldPackEditor.LatitudeLongitude
{
	/// <summary>
	/// A latitude of -90 to 90 degrees, south negative.
	/// </summary>
	public class LatitudeFieldPack : AngleFieldPack
	{
		public LatitudeFieldPack(LatLongEditor.VisibleFieldsMode visibleFields, int precision)
		: base(90, "N", "S", visibleFields, precision)
		{
		}
	}

	/// <summary>
	/// A longitude of -180 to 180 degrees, west negative.
	/// </summary>
	public class LongitudeFieldPack : AngleFieldPack
	{
		public LongitudeFieldPack(LatLongEditor.VisibleFieldsMode visibleFields, int precision)
		: base(180, "E", "W", visibleFields, precision)
		{
		}
	}
}
