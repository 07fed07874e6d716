/*
 * Defines an internal status enum with one value, OK, equal to zero.
 */
namespace Lansavik.Communication.Protocols
{
	internal enum GenericModuleStatus {
		OK = 0,
	}
}
