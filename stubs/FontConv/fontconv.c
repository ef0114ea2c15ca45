/*
 * Stand-in for FontConv.dll (004 LmCore.Utility.FontConverter): converts between .fon/.fonm and .fonx.
 * In the stand-in font format (see LmVect.LogoConv.FonFile: u32 size, u32 character count, character
 * codes, glyph data) both files hold the same bytes, so a conversion checks the header and copies the
 * file; converting a file onto itself only checks it. Returns 0, or a negative number on failure.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define API __attribute__((visibility("default")))

static void to_path(const uint16_t *s, char *out, int max) {
    int o = 0;
    for (; s && *s && o < max - 4; s++) {
        unsigned c = *s == '\\' ? '/' : *s;
        if (c < 0x80) out[o++] = (char)c;
        else if (c < 0x800) { out[o++] = 0xC0 | (c >> 6); out[o++] = 0x80 | (c & 0x3F); }
        else { out[o++] = 0xE0 | (c >> 12); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
    }
    out[o] = 0;
}

static int convert(const uint16_t *ifile, const uint16_t *ofile) {
    char in[2048], out[2048]; to_path(ifile, in, sizeof in); to_path(ofile, out, sizeof out);
    FILE *f = fopen(in, "rb"); if (!f) return -1;
    fseek(f, 0, SEEK_END); long size = ftell(f); fseek(f, 0, SEEK_SET);
    uint8_t *buf = size > 0 ? malloc(size) : NULL;
    int ok = buf && fread(buf, 1, size, f) == (size_t)size; fclose(f);
    uint32_t hsize = 0, count = 0;
    if (ok && size >= 8) { memcpy(&hsize, buf, 4); memcpy(&count, buf + 4, 4); }
    if (!ok || size < 8 || hsize != (uint32_t)size || count == 0 || 8ull + 4ull * count > (uint64_t)size) { free(buf); return -2; }
    if (strcmp(in, out) != 0) {
        FILE *g = fopen(out, "wb"); if (!g) { free(buf); return -3; }
        ok = fwrite(buf, 1, size, g) == (size_t)size; fclose(g);
    }
    free(buf);
    return ok ? 0 : -3;
}

API int FontConv_Fon2FonxW(const uint16_t *ifile, const uint16_t *ofile, int mode, int encoding) { (void)mode; (void)encoding; return convert(ifile, ofile); }
API int FontConv_Fonx2FonW(const uint16_t *ifile, const uint16_t *ofile, int mode, int encoding) { (void)mode; (void)encoding; return convert(ifile, ofile); }
