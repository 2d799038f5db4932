using System.Runtime.InteropServices;

namespace Native
{
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public partial struct RefCountedPointer
    {
        /// <summary>
        /// Address of the referenced object; zero means no object.
        /// </summary>
        private int target;

        /**
         *   Copies the referenced object from source into destination and
         *   increments its reference count.
         **/
        public static unsafe void Assign(RefCountedPointer* destination, RefCountedPointer* source)
        {
            int referenced = source->target;
            destination->target = referenced;
            // A zero target is copied but no count is touched.
            if (referenced != 0)
            {
                // The reference count is the int stored four bytes past the referenced address.
                int* referenceCount = (int*)(referenced + 4);
                *referenceCount = *referenceCount + 1;
            }
        }

        /**
         *   Releases the reference held by the pointer.
         **/
        public static unsafe void Release(RefCountedPointer* pointer)
        {
            releaseReference(pointer);
        }

        /**
         *   Lowers the count of the referenced object, deletes the object when the count reaches
         *   zero, and leaves the pointer empty.
         **/
        private static unsafe void releaseReference(RefCountedPointer* pointer)
        {
            int referenced = pointer->target;
            if (referenced != 0)
            {
                int* referenceCount = (int*)(referenced + 4);
                *referenceCount = *referenceCount - 1;
                if (*referenceCount == 0)
                {
                    Module1.delete((void*)referenced);
                }
            }
            pointer->target = 0;
        }
    }
}
