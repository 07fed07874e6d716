namespace Lansavik.Common
{
}
