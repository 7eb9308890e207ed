/*
 * Gives a 24-byte native structure copy and destroy entry points that delegate to Module1 helpers.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 24)]
[UnsafeValueType]
internal struct NativeBuffer {
    [SpecialName]
    public unsafe static void CopyConstruct(NativeBuffer* target, NativeBuffer* source) {
        *(int*)((byte*)target + 16) = 0;
        *(int*)((byte*)target + 20) = 0;
        // The two int fields at byte offsets 16 and 20 are zeroed before these calls run.
        Module1.ResetBuffer(target, false, 0u);
        Module1.CopyBuffer(target, source, 0u, uint.MaxValue);
    }

    [SpecialName]
    public unsafe static void Destruct(NativeBuffer* target) {
        Module1.ResetBuffer(target, true, 0u);
    }
}
