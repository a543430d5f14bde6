/*
 * Stand-in for t2w.dll (WOFF2 to TrueType) under Mono on Linux: both calls hand on to Debian's
 * libwoff2dec (package libwoff-dev). The client's App.config maps t2w.dll here with <dllmap>.
 */
#include <stdint.h>
#include <woff2/decode.h>
#include <woff2/output.h>

extern "C" {

/* Size of the TrueType font the WOFF2 data decodes to, 0 when it is not WOFF2. */
uint32_t ArComputeWOFF2FinalSize(const uint8_t *woff2Mem, uint32_t length)
{
    if (woff2Mem == nullptr) return 0;
    return (uint32_t)woff2::ComputeWOFF2FinalSize(woff2Mem, length);
}

/* Decodes into ttfBuffer; returns the bytes written (0 on failure) and sets fontTypeOut to the
 * sfnt flavor the WOFF2 header names (0x00010000 TrueType, 'OTTO' CFF, 'ttcf' collection). */
uint32_t ArConvertWOFF2ToTTF(uint8_t *ttfBuffer, uint32_t ttfBufferLength, const uint8_t *woff2Mem,
                             uint32_t woff2MemLength, int32_t *fontTypeOut)
{
    if (ttfBuffer == nullptr || woff2Mem == nullptr || woff2MemLength < 8) return 0;
    if (fontTypeOut != nullptr)
        *fontTypeOut = (int32_t)(((uint32_t)woff2Mem[4] << 24) | ((uint32_t)woff2Mem[5] << 16) |
                                 ((uint32_t)woff2Mem[6] << 8) | woff2Mem[7]);
    woff2::WOFF2MemoryOut out(ttfBuffer, ttfBufferLength);
    if (!woff2::ConvertWOFF2ToTTF(woff2Mem, woff2MemLength, &out)) return 0;
    return (uint32_t)out.Size();
}

}
