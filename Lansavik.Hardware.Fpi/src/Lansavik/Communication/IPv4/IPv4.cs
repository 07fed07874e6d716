namespace Lansavik.Communication.IPv4
{
}
