/*
 * Exercises small Module1 helpers on raw blocks. They cover a circular byte queue's reserve and
 * free-space arithmetic, _bstr_t holders sharing one reference-counted block, iterator equality,
 * Euler–quaternion round trips, and a segment intersection test with three possible results.
 */
using Xunit;

// ATL's own jobs on blocks laid out as the code reads them, allocated with the heap stand-in.
public unsafe class AtlHostJobsTests
{
    [Fact]
    public void CircularQueueReservesWithWrapAndCountsWhatIsLeft()
    {
        var queue = (CirQueue*)Module1.OperatorNew(20);
        Assert.Equal(1, Module1.InitQueue(queue, 10));
        Assert.NotEqual(0, *(int*)queue);
        // Layout as the queue code reads it: buffer pointer at +0, capacity at +8, end at +12,
        // start at +16.
        Assert.Equal(10, *(int*)((byte*)queue + 8));
        *(int*)((byte*)queue + 12) = 2;  // end
        *(int*)((byte*)queue + 16) = 7;  // start
        // Free space runs from start forward to end, wrapping past the capacity: 7→10 gives 3
        // bytes and 0→2 gives 2, for a total of 5.
        Assert.Equal(5, Module1.GetAvailableBytes(queue));
        // A request larger than the 5 free bytes fails and leaves start unchanged at 7.
        Assert.Equal(0, Module1.TryReserveSpace(queue, 6));
        Assert.Equal(7, *(int*)((byte*)queue + 16));
        // Reserving 4 wraps start to (7 + 4) − 10 = 1, leaving one byte before end 2.
        Assert.Equal(1, Module1.TryReserveSpace(queue, 4));
        Assert.Equal(1, *(int*)((byte*)queue + 16));
        Assert.Equal(1, Module1.GetAvailableBytes(queue));
        Module1.ClearQueue(queue);
        Assert.Equal(0, *(int*)queue);
        // Once the buffer pointer is cleared, even a zero-byte reservation is refused.
        Assert.Equal(0, Module1.TryReserveSpace(queue, 0));
    }

    [Fact]
    public void BstrCopiesShareOneCountedBlockUntilTheLastRelease()
    {
        var first = (_bstr_t*)Module1.OperatorNew(4);
        var second = (_bstr_t*)Module1.OperatorNew(4);
        var third = (_bstr_t*)Module1.OperatorNew(4);
        fixed (char* text = "motion")
            Module1.AssignBstrFromString(first, text);
        // A holder stores only a 32-bit pointer to a data block. In that block, +0 points at the
        // characters and +8 is the reference count.
        byte* data = (byte*)*(uint*)first;
        Assert.Equal("motion", new string((char*)*(uint*)data));
        Assert.Equal(1, *(int*)(data + 8));

        // Copying and assigning both share the same block instead of duplicating the text, so the
        // count reaches 3.
        Module1.CopyBstr(second, first);
        _bstr_t.AssignBstr(third, first);
        Assert.Equal((uint)data, *(uint*)second);
        Assert.Equal((uint)data, *(uint*)third);
        Assert.Equal(3, *(int*)(data + 8));

        // Each release zeroes that holder's pointer and lowers the count. The text stays readable
        // while the first holder still references it.
        _bstr_t.ReleaseBstr(third);
        Assert.Equal(0u, *(uint*)third);
        Module1.ReleaseBstr(second);
        Assert.Equal(0u, *(uint*)second);
        Assert.Equal(1, *(int*)(data + 8));
        Assert.Equal("motion", new string((char*)*(uint*)data));
        Module1.ReleaseBstr(first);
        Assert.Equal(0u, *(uint*)first);
    }

    [Fact]
    public void IteratorsAreEqualOnlyOnTheSameNode()
    {
        int* iterators = stackalloc int[6] { 1, 5, 1, 5, 1, 6 };   // container, node
        // Each pair is (container, node). The first two pairs share node 5 and compare equal; the
        // third pair points at node 6 and does not.
        Assert.True(Module1.IsEqualNodeRef((std.IteratorBase.NodeRef*)iterators, (std.IteratorBase.NodeRef*)(iterators + 2)));
        Assert.False(Module1.IsEqualNodeRef((std.IteratorBase.NodeRef*)iterators, (std.IteratorBase.NodeRef*)(iterators + 4)));
    }

    [Theory]
    [InlineData(30f, 40f, 50f)]
    [InlineData(-20f, 60f, -100f)]
    public void QuaternionFromEulerGivesTheAnglesBack(float x, float y, float z)
    {
        float* euler = stackalloc float[3] { x, y, z };
        float* quaternion = stackalloc float[4];
        Module1.eulerToQuaternion((Vector3*)euler, (Vector4*)quaternion);
        double norm = quaternion[0] * quaternion[0] + quaternion[1] * quaternion[1] + quaternion[2] * quaternion[2] + quaternion[3] * quaternion[3];
        // The quaternion must be unit length to 4 places, and converting back must restore all
        // three angles to 3 places, including the negative set.
        Assert.Equal(1.0, norm, 4);
        float* back = stackalloc float[3];
        Module1.quaternionToEuler((Vector3*)back, (Vector4*)quaternion);
        Assert.Equal(x, back[0], 3);
        Assert.Equal(y, back[1], 3);
        Assert.Equal(z, back[2], 3);
    }

    [Theory]
    [InlineData(0, 0, 4, 4, 0, 4, 4, 0, 1)]    // crossing
    [InlineData(4, 4, 0, 0, 4, 0, 0, 4, 1)]    // crossing, both drawn right to left
    [InlineData(0, 0, 4, 0, 2, 0, 2, 3, 0)]    // C on AB
    [InlineData(0, 0, 2, 2, 2, 2, 4, 0, 0)]    // shared endpoint
    [InlineData(0, 0, 4, 0, 1, 0, 6, 0, 0)]    // collinear overlap
    [InlineData(0, 0, 1, 0, 3, 1, 4, 2, -1)]   // apart
    [InlineData(0, 0, 4, 0, 5, 0, 6, 0, -1)]   // collinear, apart
    [InlineData(0, 0, 4, 0, 2, 1, 2, 3, -1)]   // CD above AB
    [InlineData(0, 0, 0, 4, 0, 6, 3, 9, -1)]   // C on the line of vertical AB, above it
    public void SegmentsIntersectTellsCrossingTouchingAndApart(int ax, int ay, int bx, int by, int cx, int cy, int dx, int dy, int expected)
    {
        // 1 means a proper crossing. 0 means touching: an endpoint on the other segment, a shared
        // endpoint, or a collinear overlap. −1 means apart, including collinear but disjoint
        // segments and a point on the extended line beyond the segment.
        Assert.Equal(expected, Module1.SegmentsIntersect(ax, ay, bx, by, cx, cy, dx, dy));
    }
}
