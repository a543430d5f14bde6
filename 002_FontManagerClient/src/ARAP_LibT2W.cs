/*
 * Declares the native t2w.dll WOFF2 routines and wraps them as a single conversion from WOFF2
 * bytes to a TrueType buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace FontManagerClient
{
    class ARAP_LibT2W
    {
        [DllImport("t2w.dll", SetLastError = true)]
        public static extern uint ArComputeWOFF2FinalSize(byte[] woff2Mem, uint length);

        /// <summary>
        /// Returns zero on failure. fontTypeOut receives a font type value, which the wrapper below
        /// discards.
        /// </summary>
        [DllImport("t2w.dll", SetLastError = true)]
        public static extern uint ArConvertWOFF2ToTTF(byte[] ttfBuffer, uint ttfBufferLength, byte[] woff2Mem, uint woff2MemLength, ref int fontTypeOut);


        /// <summary>
        /// Converts a WOFF2 image to TTF bytes. A size of 0 or a failed conversion throws a
        /// FormatException.
        /// </summary>
        public static byte[] TW_WByteArrayToTByteArray(byte[] woff2Mem)
        {
            uint woff2MemLength = 0;
	        uint ttfBufferLength = 0;
	        int fontType = 0;

            //compute length
            woff2MemLength = (uint)woff2Mem.Length;
	        // This first pass only measures, so the output array can be allocated at exactly the
	        // decompressed size before converting.
	        ttfBufferLength = ArComputeWOFF2FinalSize(woff2Mem, woff2MemLength);
	        if (ttfBufferLength == 0)
	            throw new FormatException("The WOFF2 data could not be read.");

	        //construct Array
	        byte[] bTtfBuffer = new byte[ttfBufferLength];

	        //convert
	        if (ArConvertWOFF2ToTTF(bTtfBuffer, ttfBufferLength, woff2Mem, woff2MemLength, ref fontType) == 0)
	            throw new FormatException("The WOFF2 data could not be converted.");

            return bTtfBuffer;
        }
    }
}
