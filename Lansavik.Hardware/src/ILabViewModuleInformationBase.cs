/*
 * Exposes System.Version values looked up by a String key, plus an array of keys.
 */
using System;
namespace Lansavik.Hardware
{
    public interface ILabViewModuleInformationBase
    {
        System.Version GetVersion(String key);

        String[] GetVersionKeys();
    }
}
