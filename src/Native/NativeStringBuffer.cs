using System.Runtime.InteropServices;

namespace std
{
    /// <summary>
    /// A native std::string. Characters are inline in bytes 0-15 while the capacity at offset 20
    /// is below 16, else bytes 0-3 hold the address of a heap buffer; the size is at offset 16.
    /// An all-zero buffer is an empty string.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public struct NativeStringBuffer
    {
        /// <summary>
        /// Capacity of the inline storage, not counting the terminator.
        /// </summary>
        private const uint InlineCapacity = 15u;

        /**
         *   Returns the first character of the string.
         **/
        internal static unsafe sbyte* data(NativeStringBuffer* s)
        {
            if (*(uint*)((byte*)s + 20) < 16u)
            {
                return (sbyte*)s;
            }
            return (sbyte*)*(uint*)s;
        }

        /**
         *   Replaces the contents of s with length characters from chars.
         *   A string that does not fit gets a new heap buffer, half again as large as the old
         *   capacity or more, and the old heap buffer is freed once the characters are copied.
         **/
        public static unsafe NativeStringBuffer* assign(NativeStringBuffer* s, sbyte* chars, uint length)
        {
            uint* size = (uint*)((byte*)s + 16);
            uint* capacity = (uint*)((byte*)s + 20);
            uint oldCapacity = *capacity < InlineCapacity ? InlineCapacity : *capacity;
            if (length <= oldCapacity)
            {
                sbyte* target = data(s);
                Module1.memmove(target, chars, length);
                target[length] = 0;
                *size = length;
                *capacity = oldCapacity;
                return s;
            }

            uint newCapacity = length | InlineCapacity;
            if (newCapacity < oldCapacity + oldCapacity / 2u)
            {
                newCapacity = oldCapacity + oldCapacity / 2u;
            }
            sbyte* buffer = (sbyte*)Module1.allocate(newCapacity + 1u, 1u, true);
            Module1.memmove(buffer, chars, length);
            buffer[length] = 0;
            if (oldCapacity >= 16u)
            {
                Module1.deallocate(data(s), oldCapacity + 1u, 1u);
            }
            // Heap buffers come from Module1.allocate, below 2 GB, so the address fits 4 bytes.
            *(uint*)s = (uint)(ulong)buffer;
            *size = length;
            *capacity = newCapacity;
            return s;
        }
    }
}
