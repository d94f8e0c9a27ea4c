/*
 * Checks that getStringFromIntPtr reads a native UTF-16 string back as text and returns null for a
 * zero pointer.
 */
using BGR.interop.classes;
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace BGR.Tests
{
    public class BGRBaseTests
    {
        [Fact]
        public void GetStringFromIntPtrCopiesAndHandsBackTheEngineString()
        {
            Assert.Equal("cutout.png", BGRBase.getStringFromIntPtr(Marshal.StringToHGlobalUni("cutout.png")));
            Assert.Null(BGRBase.getStringFromIntPtr(IntPtr.Zero));
        }
    }
}
