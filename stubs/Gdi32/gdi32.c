/*
 * Stand-in for the gdi32.dll calls of LmVect.LogoConv.TrueTypeVecGenerator.
 * Mono maps gdi32.dll to libgdiplus, which has none of these calls; LmVect.dll.config maps it here.
 * Fonts are drawn by System.Drawing (libgdiplus); this keeps the selected object per device context
 * and reports no kerning pairs. Under Mono a Graphics' HDC is the libgdiplus graphics and a Font's
 * HFONT the libgdiplus font, so ABC widths are the characters' typographic advance measured there
 * (all in B, A and C 0).
 */
#include <dlfcn.h>
#include <stdint.h>

#define API __attribute__((visibility("default")))
#define SLOTS 16
static void *g_dc[SLOTS], *g_obj[SLOTS];

API void *SelectObject(void *hdc, void *obj) {
    int free_slot = -1;
    for (int i = 0; i < SLOTS; i++) {
        if (g_dc[i] == hdc) { void *old = g_obj[i]; g_obj[i] = obj; return old; }
        if (!g_dc[i] && free_slot < 0) free_slot = i;
    }
    if (free_slot >= 0) { g_dc[free_slot] = hdc; g_obj[free_slot] = obj; }
    return 0;
}
API int DeleteObject(void *obj) {
    for (int i = 0; i < SLOTS; i++) if (g_obj[i] == obj) { g_obj[i] = 0; g_dc[i] = 0; }
    return obj != 0;
}
API uint32_t GetKerningPairs(void *hdc, uint32_t n, void *pairs) { (void)hdc; (void)n; (void)pairs; return 0; }

typedef struct { float x, y, w, h; } RectF;
typedef struct { int32_t a; uint32_t b; int32_t c; } ABC;
API int GetCharABCWidthsW(void *hdc, uint32_t first, uint32_t last, ABC *abc) {
    static int (*measure)(void *, const uint16_t *, int, void *, const RectF *, void *, RectF *, int *, int *);
    static void *fmt;
    if (!measure) {
        void *lib = dlopen("libgdiplus.so.0", RTLD_LAZY);
        int (*typographic)(void **) = lib ? (int (*)(void **))dlsym(lib, "GdipStringFormatGetGenericTypographic") : 0;
        int (*clone)(void *, void **) = lib ? (int (*)(void *, void **))dlsym(lib, "GdipCloneStringFormat") : 0;
        int (*set_flags)(void *, int) = lib ? (int (*)(void *, int))dlsym(lib, "GdipSetStringFormatFlags") : 0;
        void *generic = 0;
        /* typographic (no padding) with trailing spaces measured: NoClip | LineLimit | MeasureTrailingSpaces */
        if (!typographic || !clone || !set_flags || typographic(&generic) || clone(generic, &fmt) || set_flags(fmt, 0x4000 | 0x2000 | 0x0800)) return 0;
        measure = (int (*)(void *, const uint16_t *, int, void *, const RectF *, void *, RectF *, int *, int *))dlsym(lib, "GdipMeasureString");
        if (!measure) return 0;
    }
    void *font = 0;
    for (int i = 0; i < SLOTS; i++) if (g_dc[i] == hdc) font = g_obj[i];
    if (!font || last < first) return 0;
    for (uint32_t c = first; c <= last; c++) {
        uint16_t s[1] = { (uint16_t)c }; RectF layout = { 0, 0, 0, 0 }, box;
        if (measure(hdc, s, 1, font, &layout, fmt, &box, 0, 0)) return 0;
        abc[c - first].a = 0; abc[c - first].b = (uint32_t)(box.w + 0.5f); abc[c - first].c = 0;
    }
    return 1;
}
