/*
 * Low-level module access: enter the BIOS, query info and status, reboot, erase or write a
 * BiosSection, and read or write memory.
 */
using System;
using System.ComponentModel;

namespace Lansavik.Hardware
{
    public interface ILansavikRestrictedBios
    {
        void GotoBios();

        BiosInformation Info();

        void Reboot();

        void Erase(BiosSection section);

        /// <summary>
        /// Takes a UInt32 address and an int size and returns a MemoryInformation, the type that
        /// Write accepts.
        /// </summary>
        MemoryInformation Read(UInt32 address, int size);

        void Write(MemoryInformation info);

        BiosStatusInformation Status();

        Boolean WriteToBios(BiosSection section, String fileName);

        event ProgressChangedEventHandler WriteToBiosProgressChanged;
    }
}
