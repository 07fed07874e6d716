using System;

namespace Lansavik.Communication
{
    /// <summary>
    /// The address of a module on its port. Each protocol defines its own form; callers only keep
    /// it, compare it and show it.
    /// </summary>
    [Serializable]
    public abstract class AddressBase
    {
        public abstract override bool Equals(object obj);

        public abstract override int GetHashCode();

        public abstract override string ToString();
    }
}
