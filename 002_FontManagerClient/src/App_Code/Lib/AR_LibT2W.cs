using System;
using System.Runtime.InteropServices;

namespace FontManagerClient.App_Code.Lib
{
    class AR_LibT2W
    {
        [DllImport("t2w.dll", SetLastError = true)]
        public static extern UInt32 ArComputeWOFF2FinalSize(byte[] woff2Mem, UInt32 length);

        [DllImport("t2w.dll", SetLastError = true)]
        public static extern UInt32 ArConvertWOFF2ToTTF(byte[] ttfBuffer, UInt32 ttfBufferLength, byte[] woff2Mem, UInt32 woff2MemLength, ref int fontTypeOut);

        /// <summary>
        /// Two native calls: the first sizes the TrueType output from the WOFF2 bytes, the second
        /// fills a buffer of exactly that size. A size of 0 or a failed conversion throws a
        /// FormatException; fontTypeOut is not inspected.
        /// </summary>
        public static byte[] TW_WByteArrayToTByteArray(byte[] woff2Mem)
        {
            byte[] ttfBuffer;
            UInt32 woff2MemLength = 0;
            UInt32 ttfBufferLength = 0;
            int fontTypeOut = 0;
            // woff2Mem must be non-null; its Length is read before any native call.
            woff2MemLength = (UInt32)woff2Mem.Length;
            ttfBufferLength = ArComputeWOFF2FinalSize(woff2Mem, woff2MemLength);
            if (ttfBufferLength == 0)
                throw new FormatException("The WOFF2 data could not be read.");
            ttfBuffer = new byte[ttfBufferLength];
            if (ArConvertWOFF2ToTTF(ttfBuffer, ttfBufferLength, woff2Mem, woff2MemLength, ref fontTypeOut) == 0)
                throw new FormatException("The WOFF2 data could not be converted.");
            return ttfBuffer;
        }
    }
}
