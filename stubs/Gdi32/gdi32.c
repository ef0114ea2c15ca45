/*
 * Stand-in for the gdi32.dll calls of LmVect.LogoConv.TrueTypeVecGenerator (and 008's DeleteObject).
 * Mono maps gdi32.dll to libgdiplus, which has none of these calls; LmVect.dll.config maps it here.
 * Fonts are drawn by System.Drawing (libgdiplus); this keeps the selected object per device context,
 * reports no kerning pairs and no ABC widths (the caller then adds nothing for the character).
 */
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
API int GetCharABCWidthsW(void *hdc, uint32_t first, uint32_t last, void *abc) { (void)hdc; (void)first; (void)last; (void)abc; return 0; }
