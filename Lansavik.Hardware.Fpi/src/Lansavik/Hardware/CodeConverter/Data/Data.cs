namespace Lansavik.Hardware.CodeConverter.Data
{
}
