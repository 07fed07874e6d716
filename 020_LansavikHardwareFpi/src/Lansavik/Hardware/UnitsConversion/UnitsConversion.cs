namespace Lansavik.Hardware.UnitsConversion
{
}
