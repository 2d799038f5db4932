using System;
using System.Runtime.InteropServices;
using Sfs2X.Entities.Data;

namespace SmartFoxClient
{
    /// <summary>
    /// Reads native values into managed ones.
    /// </summary>
    public static class ManagedUtilities
    {
        /**
         *   Returns the characters of a native string.
         **/
        public static unsafe string ConvertToManagedString(std.NativeStringBuffer* s)
        {
            int size = *(int*)((byte*)s + 16);
            return new string(std.NativeStringBuffer.data(s), 0, size);
        }

        /**
         *   Returns the object that a wrapper holds, or null for no wrapper.
         **/
        public static unsafe SFSObject ConvertToManagedSFSObject(sfs.SFSObjectWrapper* wrapper)
        {
            if (wrapper == null)
            {
                return null;
            }
            return (SFSObject)GCHandle.FromIntPtr(new IntPtr(*(int*)wrapper)).Target;
        }
    }
}
