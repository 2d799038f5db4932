/*
 * Reaches Module1's native runtime helpers from managed code through raw pointers: the load-time
 * flags, the atexit list, the allocator, the small-string buffer and reference counting. Several
 * tests find out whether a block was freed by asking for the same size again and expecting the
 * same address back.
 */
using System.Collections.Generic;
using Native;
using Xunit;

public unsafe class RuntimeTests
{
    /// <summary>
    /// Filled by the atexit callbacks when _exit_callback runs, in the order they run.
    /// </summary>
    private static readonly List<string> calls = new List<string>();

    private static void registeredFirst()
    {
        calls.Add("first");
    }

    private static void registeredLater()
    {
        calls.Add("later");
    }

    [Fact]
    public void moduleStartedAtLoad()
    {
        Assert.Equal(1, Module1.initialized);
        Assert.Equal(Progress.Finished, Module1.initializedPerProcess);
        Assert.Equal(Progress.Finished, Module1.initializedPerAppDomain);
        Assert.True(Module1.perProcessInitialized && Module1.nativeInitialized);
        Assert.True(Module1.isLockCreated());
    }

    [Fact]
    public void atexitListGrowsAndRunsNewestFirst()
    {
        uint size = Module1.__exit_list_size_m;
        fixed (void*** begin = &Module1.__onexitbegin_m, end = &Module1.__onexitend_m)
        fixed (uint* listSize = &Module1.__exit_list_size_m)
        {
            Assert.Equal(0, Module1._atexit_helper(&registeredFirst, listSize, end, begin));
            for (int i = 0; i < 40; i++)
            {
                Assert.Equal(0, Module1._atexit_helper(&registeredLater, listSize, end, begin));
            }
            Assert.Equal(-1, Module1._atexit_helper(null, listSize, end, begin));
        }
        Assert.True(Module1.__exit_list_size_m > size);

        Module1._exit_callback();
        Assert.Equal(41, calls.Count);
        // Callbacks run newest first: the forty later ones fill calls[0] to calls[39], and the one
        // registered first comes last.
        Assert.Equal("later", calls[0]);
        Assert.Equal("first", calls[40]);
    }

    [Fact]
    public void allocateAlignsLargeBlocksOnly()
    {
        byte* large = (byte*)Module1.allocate(4096u, 1u, true);
        Assert.Equal(0ul, (ulong)large & 31ul);
        // A large block is expected to be aligned to 32 bytes, with the 32-bit word just before it
        // holding an address 4 to 35 bytes lower: that word plus up to 31 bytes of padding.
        long gap = large - (byte*)*(uint*)(large - 4);
        Assert.InRange(gap, 4, 35);
        Module1.deallocate(large, 4096u, 1u);
        // 1024 items of 4 bytes is the same 4096 bytes, so the freed aligned block is expected
        // back.
        Assert.True(large == Module1.allocate(1024u, 4u, true));

        byte* small = (byte*)Module1.allocate(100u, 1u, true);
        Module1.deallocate(small, 100u, 1u);
        Assert.True(small == Module1.@new(100u));
        Module1.deallocate(large, 1024u, 4u);
    }

    [Fact]
    public void assignStoresShortStringsInlineAndLongOnesOnTheHeap()
    {
        std.NativeStringBuffer s;
        assign(&s, "short");
        Assert.Equal("short", read((sbyte*)&s, 5));
        // Five chars fit inline and the capacity word at offset 20 stays 15; at 40 chars the
        // buffer instead holds a heap pointer at offset 0 and the size at offset 16.
        Assert.Equal(15u, *(uint*)((byte*)&s + 20));

        string longer = new string('x', 40);
        assign(&s, longer);
        sbyte* heap = (sbyte*)*(uint*)&s;
        Assert.Equal(longer, read(heap, 40));
        Assert.Equal(40u, *(uint*)((byte*)&s + 16));

        string longest = new string('y', 100);
        assign(&s, longest);
        Assert.Equal(longest, read((sbyte*)*(uint*)&s, 100));
        // Growing to 100 chars frees the 41-byte block (40 chars plus the terminator), which
        // @new(41) then hands back.
        Assert.True(heap == Module1.@new(41u));
        Module1.destroyString(&s, 0u);
    }

    [Fact]
    public void releaseDeletesTheObjectAtZero()
    {
        int* referenced = (int*)Module1.@new(8u);
        referenced[1] = 1;
        RefCountedPointer source;
        RefCountedPointer copy;
        *(uint*)&source = (uint)(ulong)referenced;
        RefCountedPointer.Assign(&copy, &source);
        // The count is the object's second int; Assign copies the pointer and raises the count
        // from 1 to 2.
        Assert.Equal(2, referenced[1]);

        RefCountedPointer.Release(&copy);
        Assert.Equal(1, referenced[1]);
        Assert.Equal(0, *(int*)&copy);

        RefCountedPointer.Release(&source);
        Assert.True(referenced == Module1.@new(8u));
    }

    private static void assign(std.NativeStringBuffer* s, string text)
    {
        sbyte[] chars = (sbyte[])(System.Array)System.Text.Encoding.ASCII.GetBytes(text);
        fixed (sbyte* first = chars)
        {
            std.NativeStringBuffer.assign(s, first, (uint)chars.Length);
        }
    }

    private static string read(sbyte* chars, int length)
    {
        Assert.Equal(0, chars[length]);
        return new string(chars, 0, length);
    }
}
