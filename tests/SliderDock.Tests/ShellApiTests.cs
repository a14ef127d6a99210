namespace SliderDock.Tests {
    using System;
    using System.Runtime.InteropServices;
    using Xunit;

    public class ShellApiTests {
        [Fact]
        public void ShellFileInfoIsTheSizeOfTheWideNativeRecord() {
            // The wide function writes an icon handle, two 32-bit fields, then 260 and 80 wide
            // characters; the size that the icon providers pass as cbFileInfo must hold them.
            int nativeSize = IntPtr.Size + 4 + 4 + 2 * (260 + 80);
            Assert.Equal(nativeSize, Marshal.SizeOf(new ShellApi.ShellFileInfo()));
        }
    }
}
