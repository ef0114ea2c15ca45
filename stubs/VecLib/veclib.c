/*
 * Stand-in for VecLib.dll, the vector renderer that LmVect P/Invokes (006_LmVect/src/VectorEngine.cs).
 * It is not a renderer: it keeps the settings it is given, copies the fonts it is handed, and answers
 * from its input. Obj2Vec gives simple geometry from each object's position and size (a box per
 * character, bars and modules derived from the barcode data, outlines of logos and figures); the
 * date functions (expiry date, week number, week-based year) and the function-character decoding
 * compute for real. Font data is the stand-in format of LmVect.LogoConv.FonFile; DRA data is the
 * stand-in format written by VecLib_Exec_DXF2DRA below.
 */
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "veclib_types.h"

#define API __attribute__((visibility("default")))
#define VECLIB_VER 3504
#define MAX_FONTS 64
#define MAX_IDS 64
#define TXT 8192

/* ---- stored settings ---- */
static int g_work_area, g_line_width, g_bold_pitch, g_barcode_pitch, g_power, g_speed, g_pulse;
static int g_week_start, g_first_week, g_expiry_mode = 0, g_pulse_char = 1, g_text_capacity = STR_MAX;
static uint32_t g_counter[MAX_IDS];
static TDateTime g_date[MAX_IDS];
static wch *g_lot[MAX_IDS], *g_rank[MAX_IDS], *g_serial[MAX_IDS], *g_lookup[256];
static uint8_t *g_font[MAX_FONTS];
static char g_logo_dir[1024];
static uint8_t *g_dra_out; static int g_dra_max;
static int g_arc_angles[256], g_row_counts[256];
static int g_misc[32];

/* ---- UTF-16 helpers ---- */
static int wlen(const wch *s) { int n = 0; if (s) while (s[n]) n++; return n; }
static wch *wdup(const wch *s) {
    int n = wlen(s); wch *d = malloc((n + 1) * sizeof(wch));
    if (s) memcpy(d, s, n * sizeof(wch)); d[n] = 0; return d;
}
static void setw(wch **slot, const wch *s) { free(*slot); *slot = (s && s[0]) ? wdup(s) : NULL; }
static void to_utf8(const wch *s, char *out, int max) {
    int o = 0;
    for (; s && *s && o < max - 4; s++) {
        unsigned c = *s;
        if (c < 0x80) out[o++] = (char)c;
        else if (c < 0x800) { out[o++] = 0xC0 | (c >> 6); out[o++] = 0x80 | (c & 0x3F); }
        else { out[o++] = 0xE0 | (c >> 12); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
    }
    out[o] = 0;
}
/* Joins the logo directory (Windows style, may end in '\') and a file name into a local path. */
static void logo_path(const wch *name, char *out, int max) {
    char file[1024]; to_utf8(name, file, sizeof file);
    snprintf(out, max, "%s%s", g_logo_dir, file);
    for (char *p = out; *p; p++) if (*p == '\\') *p = '/';
}

/* ---- dates ---- */
static int is_leap(int y) { return (y % 4 == 0 && y % 100 != 0) || y % 400 == 0; }
static int days_in_month(int y, int m) {
    static const int d[] = {31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31};
    return (m == 2 && is_leap(y)) ? 29 : d[m - 1];
}
/* days since 1970-01-01 (proleptic Gregorian) */
static long days_from_civil(int y, int m, int d) {
    y -= m <= 2; long era = (y >= 0 ? y : y - 399) / 400; long yoe = y - era * 400;
    long doy = (153 * (m + (m > 2 ? -3 : 9)) + 2) / 5 + d - 1; long doe = yoe * 365 + yoe / 4 - yoe / 100 + doy;
    return era * 146097 + doe - 719468;
}
static void civil_from_days(long z, int *y, int *m, int *d) {
    z += 719468; long era = (z >= 0 ? z : z - 146096) / 146097; long doe = z - era * 146097;
    long yoe = (doe - doe / 1460 + doe / 36524 - doe / 146096) / 365; long yy = yoe + era * 400;
    long doy = doe - (365 * yoe + yoe / 4 - yoe / 100); long mp = (5 * doy + 2) / 153;
    *d = (int)(doy - (153 * mp + 2) / 5 + 1); *m = (int)(mp < 10 ? mp + 3 : mp - 9); *y = (int)(yy + (*m <= 2));
}
static int weekday(long days) { return (int)(((days % 7) + 11) % 7); } /* 0 = Sunday; 1970-01-01 was Thursday */
static int day_of_year(int y, int m, int d) { return (int)(days_from_civil(y, m, d) - days_from_civil(y, 1, 1)) + 1; }

/* Week number and week-based year under the week mode (start day, first-week rule). */
static void calc_week(int y, int m, int d, int *week, int *wyear) {
    long t = days_from_civil(y, m, d);
    int s = g_week_start ? 1 : 0;
    long ws = t - ((weekday(t) - s + 7) % 7);      /* first day of this week */
    if (g_first_week) {
        /* week 1 holds the year's first Thursday: the week's Thursday decides the year */
        long th = ws + ((4 - s + 7) % 7);
        int ty, tm, td; civil_from_days(th, &ty, &tm, &td);
        *wyear = ty; *week = (day_of_year(ty, tm, td) - 1) / 7 + 1;
    } else {
        /* week 1 holds January 1 */
        long j1 = days_from_civil(y, 1, 1);
        long w1 = j1 - ((weekday(j1) - s + 7) % 7);
        *wyear = y; *week = (int)((ws - w1) / 7) + 1;
    }
}

static void add_months(int *y, int *m, int *d, int months) {
    int total = *y * 12 + (*m - 1) + months;
    *y = total / 12; *m = total % 12 + 1;
    int dim = days_in_month(*y, *m); if (*d > dim) *d = dim;
}

API int VecLib_SetWeekMode(int first_day_mode, int first_week_mode) { g_week_start = first_day_mode; g_first_week = first_week_mode; return 0; }
API int VecLib_SetExpiryMode(int mode) { g_expiry_mode = mode; return 0; }
API int VecLib_CalcWeekNumber(TDateTime *date, int *week) { int wy; calc_week(date->year, date->month, date->day, week, &wy); return 0; }
API int VecLib_CalcWeekBasedYear(TDateTime *date, int *year) { int w; calc_week(date->year, date->month, date->day, &w, year); return 0; }

/* unit: 1 day, 2 week, 3 month, 4 season (3 months), 5 year. Counting today shortens the period by a day.
 * Mode 1 counts forward from the base date, mode 0 backward. */
API int VecLib_CalcExpiryDate(TDateTime *result, TDateTime *base, int unit, int offset, int include_today) {
    int y = base->year, m = base->month, d = base->day;
    if (g_expiry_mode == 0) offset = -offset;
    long t;
    switch (unit) {
    case 2: t = days_from_civil(y, m, d) + 7L * offset; break;
    case 3: add_months(&y, &m, &d, offset); t = days_from_civil(y, m, d); break;
    case 4: add_months(&y, &m, &d, 3 * offset); t = days_from_civil(y, m, d); break;
    case 5: add_months(&y, &m, &d, 12 * offset); t = days_from_civil(y, m, d); break;
    default: t = days_from_civil(y, m, d) + offset; break;
    }
    if (include_today && offset != 0) t += (offset > 0) ? -1 : 1;
    int ry, rm, rd; civil_from_days(t, &ry, &rm, &rd);
    *result = *base; result->year = ry; result->month = rm; result->day = rd;
    return 0;
}
API int VecLib_SetDateTime(int id, int year, int month, int day, int hour, int minute, int second) {
    if (id < 0 || id >= MAX_IDS) return VEC_ERR_OTHER;
    TDateTime t = { year, month, day, hour, minute, second }; g_date[id] = t; return 0;
}

/* ---- function characters ---- */
typedef struct { wch *buf; int len, max, over; } Out;
static void put(Out *o, wch c) { if (o->len < o->max) o->buf[o->len++] = c; else o->over = 1; }
static void puts8(Out *o, const char *s) { while (*s) put(o, (unsigned char)*s++); }
static void put_w(Out *o, const wch *s) { for (int i = 0; s && s[i]; i++) put(o, s[i]); }
static int id36(wch c) {
    if (c >= '0' && c <= '9') return c - '0';
    if (c >= 'A' && c <= 'Z') return c - 'A' + 10;
    return -1;
}
static int starts(const wch *s, const char *k) { while (*k) if (*s++ != (unsigned char)*k++) return 0; return 1; }

/* Writes digits of value in radix with the width and alignment of the spec. */
static void put_number(Out *o, unsigned long long v, int radix, int width, char align) {
    char tmp[80]; int n = 0;
    do { int r = (int)(v % radix); tmp[n++] = r < 10 ? '0' + r : 'A' + r - 10; v /= radix; } while (v && n < 70);
    if (width > 0 && n > width) n = width;               /* keeps the lower digits */
    int pad = (width > n) ? width - n : 0;
    if (align == '0') for (int i = 0; i < pad; i++) put(o, '0');
    if (align == 'R') for (int i = 0; i < pad; i++) put(o, ' ');
    for (int i = n - 1; i >= 0; i--) put(o, tmp[i]);
    if (align == 'L') for (int i = 0; i < pad; i++) put(o, ' ');
}

/* Parses "%<spec>:" at s (after '%'): digits with a leading space (right), trailing space (left),
 * trailing '-' (no padding); plain digits fill with zeros. Returns chars consumed or 0. */
static int parse_spec(const wch *s, int *width, char *align) {
    int i = 0, w = 0, digits = 0; *align = '0';
    if (s[i] == ' ') { *align = 'R'; i++; }
    while (s[i] >= '0' && s[i] <= '9') { w = w * 10 + (s[i] - '0'); i++; digits++; }
    if (!digits) return 0;
    if (*align == '0' && s[i] == ' ') { *align = 'L'; i++; }
    else if (*align == '0' && s[i] == '-') { *align = 'N'; i++; }
    if (s[i] != ':') return 0;
    *width = w; return i + 1;
}

/* Decodes one function character starting at '%'. Returns chars consumed (0 = plain '%'). */
static int decode_one(const wch *s, Out *o, unsigned options, int *error) {
    const wch *p = s + 1; int id;
    if (starts(p, "POWER")) { char b[32]; snprintf(b, sizeof b, "%.1f", g_power / 10.0); puts8(o, b); return 6; }
    if (starts(p, "SPEED")) { char b[32]; snprintf(b, sizeof b, "%d", g_speed); puts8(o, b); return 6; }
    if (starts(p, "PULSE")) {
        if (!g_pulse_char) { *error = VEC_ERR_FUNCTION_CHARACTER; return 6; }
        char b[32]; snprintf(b, sizeof b, "%d", g_pulse); puts8(o, b); return 6;
    }
    if (starts(p, "SFT:")) {
        if (!(options & 1)) return 0;
        if ((id = id36(p[4])) < 0) { *error = VEC_ERR_FUNCTION_CHARACTER; return 0; }
        put_w(o, g_lot[id]); return 6;
    }
    if (starts(p, "INP:")) {
        if (!(options & 2)) return 0;
        int n = 0, v = 0; while (p[4 + n] >= '0' && p[4 + n] <= '9') { v = v * 10 + p[4 + n] - '0'; n++; }
        if (!n || v >= MAX_IDS) { *error = VEC_ERR_FUNCTION_CHARACTER; return 0; }
        put_w(o, g_rank[v]); return 5 + n;
    }
    if (starts(p, "OPE:")) { return (id36(p[4]) >= 0) ? 6 : 0; }           /* operator input: given at the marker */
    if (starts(p, "BAR:")) { int n = 0; while (n < 4 && p[4 + n] >= '0' && p[4 + n] <= '9') n++; return n == 4 ? 9 : 0; }
    if (starts(p, "APM:")) {
        if ((id = id36(p[4])) < 0) return 0;
        puts8(o, g_date[id].hour < 12 ? "AM" : "PM"); return 6;
    }
    int width; char align; int n = parse_spec(p, &width, &align);
    if (!n) return 0;
    wch kind = p[n];
    if (kind == 'C') {
        if ((id = id36(p[n + 1])) < 0) { *error = VEC_ERR_FUNCTION_CHARACTER; return 0; }
        int used = 1 + n + 2; long long offset = 0; int radix = 10;
        if (s[used] == '+') { int k = used + 1; long long v = 0; while (s[k] >= '0' && s[k] <= '9') v = v * 10 + s[k++] - '0'; if (k > used + 1) { offset = v; used = k; } }
        if (s[used] == '/' && id36(s[used + 1]) >= 0) { radix = id36(s[used + 1]) + 1; used += 2; }
        if (radix < 2) radix = 2;
        put_number(o, (unsigned long long)g_counter[id] + offset, radix, width, align == 'N' ? 'X' : align);
        return used;
    }
    if (kind == 'S') {
        if ((id = id36(p[n + 1])) < 0 || id >= MAX_IDS) { *error = VEC_ERR_FUNCTION_CHARACTER; return 0; }
        const wch *v = g_serial[id]; for (int i = 0; v && v[i] && i < width; i++) put(o, v[i]);
        return 1 + n + 2;
    }
    if (kind && strchr("YyMDHhmswJi", (int)kind) && (id = id36(p[n + 1])) >= 0) {
        TDateTime t = g_date[id]; long v = 0; int week, wyear;
        switch (kind) {
        case 'Y': v = t.year; break;
        case 'y': v = t.year - 2018; break;                    /* 令和 */
        case 'M': v = t.month; break;
        case 'D': v = t.day; break;
        case 'H': v = t.hour; break;
        case 'h': v = t.hour % 12 == 0 ? 12 : t.hour % 12; break;
        case 'm': v = t.minute; break;
        case 's': v = t.second; break;
        case 'J': v = day_of_year(t.year, t.month, t.day); break;
        case 'w': calc_week(t.year, t.month, t.day, &week, &wyear); v = week; break;
        case 'i': calc_week(t.year, t.month, t.day, &week, &wyear); v = wyear; break;
        }
        put_number(o, (unsigned long long)v, 10, width, align == 'N' ? 'X' : align);
        return 1 + n + 2;
    }
    return 0;
}

/* Decodes src into dest (max characters, no terminator); *len gets the length written. */
static int decode(const wch *src, wch *dest, int max, unsigned options, int *len) {
    Out o = { dest, 0, max, 0 }; int error = 0;
    for (int i = 0; src && src[i];) {
        int used = (src[i] == '%') ? decode_one(src + i, &o, options, &error) : 0;
        if (used) i += used; else put(&o, src[i++]);
    }
    *len = o.len;
    return o.over ? VEC_ERR_DECODE_LENGTH : error;
}

/* n counts the terminator. */
API int VecLib_DecodeFunctionCharacter(wch *dest, const wch *src, int n, unsigned options) {
    int len;
    if (n <= 0) return VEC_ERR_DECODE_LENGTH;
    int r = decode(src, dest, n - 1, options, &len);
    dest[len] = 0;
    return r;
}
/* The stored text already uses the function characters: it is copied as it is. */
API int VecLib_ConvertFunctionCharacterForward(wch *dest, int destMax, const wch *src) {
    int n = wlen(src), m = n < destMax - 1 ? n : destMax - 1;
    if (destMax <= 0) return VEC_ERR_DECODE_LENGTH;
    memcpy(dest, src, m * sizeof(wch)); dest[m] = 0;
    return n > m ? VEC_ERR_DECODE_LENGTH : 0;
}
/* Counter and lot ids referenced by the text, as bit flags. */
API int VecLib_GetReferenceFunctions(const wch *src, uint32_t *cnt, uint32_t *lot) {
    *cnt = 0; *lot = 0;
    for (int i = 0; src && src[i]; i++) {
        if (src[i] != '%') continue;
        const wch *p = src + i + 1; int width; char align, id;
        if (starts(p, "SFT:") && (id = id36(p[4])) >= 0) { *lot |= 1u << id; continue; }
        int n = parse_spec(p, &width, &align);
        if (n && p[n] == 'C' && (id = id36(p[n + 1])) >= 0) *cnt |= 1u << id;
    }
    return 0;
}

/* ---- fonts: u32 size, u32 count, count x u32 character codes, glyph data ---- */
API int VecLib_LoadFont(int fontno, const uint8_t *data) {
    if (fontno < 0 || fontno >= MAX_FONTS) return VEC_ERR_FONT_MEMORY;
    uint32_t size, count; memcpy(&size, data, 4); memcpy(&count, data + 4, 4);
    if (size < 8 || 8ull + 4ull * count > size) return VEC_ERR_FONT_MEMORY;
    free(g_font[fontno]); g_font[fontno] = malloc(size); memcpy(g_font[fontno], data, size);
    return 0;
}
API int VecLib_GetFontCharCount(int fontno, int *ccnt) {
    if (fontno < 0 || fontno >= MAX_FONTS || !g_font[fontno]) return VEC_ERR_FONT_NOT_REGISTERED;
    uint32_t count; memcpy(&count, g_font[fontno] + 4, 4); *ccnt = (int)count; return 0;
}
API int VecLib_GetFontCharList(int fontno, uint32_t *chars, int *ccnt) {
    int n; int r = VecLib_GetFontCharCount(fontno, &n); if (r) return r;
    if (*ccnt < n) n = *ccnt;
    memcpy(chars, g_font[fontno] + 8, 4 * (size_t)n); *ccnt = n; return 0;
}
static int font_has(int fontno, unsigned c) {
    uint32_t count, code; memcpy(&count, g_font[fontno] + 4, 4);
    for (uint32_t i = 0; i < count; i++) { memcpy(&code, g_font[fontno] + 8 + 4 * i, 4); if (code == c) return 1; }
    return 0;
}

/* ---- settings that are only stored ---- */
API int VecLib_Init(void *d, uint32_t size) { (void)d; return size ? 0 : VEC_ERR_FONT_MEMORY; }
API uint32_t VecLib_GetVersion(void) { return VECLIB_VER; }
API int VecLib_Set_WorkArea(int v) { g_work_area = v; return 0; }
API int VecLib_Set_DefaultPlane(int v) { g_misc[0] = v; return 0; }
API int VecLib_SetLineWidth(int v) { g_line_width = v; return 0; }
API int VecLib_SetFillPitch(int bold, int barcode) { g_bold_pitch = bold; g_barcode_pitch = barcode; return 0; }
API int VecLib_SetLaserCondition(int power, int speed, int pulse) { g_power = power; g_speed = speed; g_pulse = pulse; return 0; }
API int VecLib_SetPulseCycleCharEnabled(int v) { g_pulse_char = v; return 0; }
API int VecLib_SetTextCapacity(int v) { g_text_capacity = v > 0 && v < STR_MAX ? v : STR_MAX; return 0; }
API int VecLib_SetCounterValue(int id, uint32_t v) { if (id < 0 || id >= MAX_IDS) return VEC_ERR_OTHER; g_counter[id] = v; return 0; }
API int VecLib_SetLotString(int id, const wch *s) { if (id < 0 || id >= MAX_IDS) return VEC_ERR_OTHER; setw(&g_lot[id], s); return 0; }
API int VecLib_SetRankString(int id, const wch *s) { if (id < 0 || id >= MAX_IDS) return VEC_ERR_OTHER; setw(&g_rank[id], s); return 0; }
API int VecLib_SetSerialDataString(int id, const wch *s) { if (id < 0 || id >= MAX_IDS) return VEC_ERR_OTHER; setw(&g_serial[id], s); return 0; }
API int VecLib_SetLookupListString(int id, const wch *s) { if (id < 1 || id >= 256) return VEC_ERR_OTHER; setw(&g_lookup[id], s); return 0; }
API int VecLib_SetLogoDirectoryPath(const wch *s) {
    to_utf8(s, g_logo_dir, sizeof g_logo_dir);
    for (char *p = g_logo_dir; *p; p++) if (*p == '\\') *p = '/';
    return 0;
}
#define STORE(name, slot) API int name(int v) { g_misc[slot] = v; return 0; }
STORE(VecLib_SetLogoScaleEnable, 2) STORE(VecLib_SetCode128ForceParentheses, 3)
STORE(VecLib_SetOverrideKerning, 4) STORE(VecLib_SetOverrideFillType, 5) STORE(VecLib_SetOverrideCellSkip, 6)
STORE(VecLib_SetSeamlessLoop, 7) STORE(VecLib_SetSystemFontType, 8) STORE(VecLib_SetDMX_Macro_Enable, 9)
STORE(VecLib_SetGS1SeparatorAllowGS, 10) STORE(VecLib_Use_Compat_Offset, 11) STORE(VecLib_SetEnableCompositeCCB, 12)
STORE(VecLib_SetTextDirectionMode, 13) STORE(VecLib_SetSpotUniform, 14) STORE(VecLib_SetEnableDefocusRangeCheck, 15)
STORE(VecLib_SetAdjustCharacterWidth, 16) STORE(VecLib_SetAllowLogoUnspecified, 17) STORE(VecLib_SetDisableHatchPathCheck, 18)
API int VecLib_SetASCIIConfig(int a, int b, int c) { g_misc[19] = a; g_misc[20] = b; g_misc[21] = c; return 0; }
static wch *g_product[3];
API int VecLib_SetProductModelString(const wch *s) { setw(&g_product[0], s); return 0; }
API int VecLib_SetProductSerialNoString(const wch *s) { setw(&g_product[1], s); return 0; }
API int VecLib_SetProductLotNoString(const wch *s) { setw(&g_product[2], s); return 0; }
static TVStepAdjust g_adjust[1000]; static int g_adjust_count;
API int VecLib_SetStepRepeatAdjustTable(const TVStepAdjust *t, int count) {
    g_adjust_count = count < 0 ? 0 : (count > 1000 ? 1000 : count);
    memcpy(g_adjust, t, sizeof(TVStepAdjust) * (size_t)g_adjust_count); return 0;
}
static int g_offset[7];
API int VecLib_Set_Global_Offset(int theta, int x, int y, int z, int mx, int my) {
    int v[7] = { theta, x, y, z, mx, my, 0 }; memcpy(g_offset, v, sizeof v); return 0;
}
static TSurface g_surfaces[32]; static int g_surface_offset;
API int VecLib_Set_Surfaces(const TSurface *sf, int offset) { memcpy(g_surfaces, sf, sizeof g_surfaces); g_surface_offset = offset; return 0; }

/* ---- vector output ---- */
typedef struct { TVVector *v; uint32_t n, max, seg; int full; TOffset off; TVMod mod; int out_of_area; } Sink;
static void xform(Sink *k, double x, double y, TVPoint *p) {
    double a = k->off.angle / 1000.0 * M_PI / 180.0;
    double rx = x * cos(a) - y * sin(a), ry = x * sin(a) + y * cos(a);
    p->x = (int32_t)lround(rx + k->off.x); p->y = (int32_t)lround(ry + k->off.y); p->z = 0;
    if (g_work_area > 0 && (abs(p->x) > g_work_area / 2 || abs(p->y) > g_work_area / 2)) k->out_of_area = 1;
}
static TVVector *emit(Sink *k, uint32_t type) {
    if (k->n >= k->max) { k->full = 1; return NULL; }
    TVVector *v = &k->v[k->n++]; memset(v, 0, sizeof *v); v->type = type; v->mod = k->mod; v->segmentNo = ++k->seg; return v;
}
/* A line that starts where the previous line ended continues its stroke (same segment number). */
static void line(Sink *k, double x0, double y0, double x1, double y1) {
    TVVector *v = emit(k, VV_LINE); if (!v) return;
    xform(k, x0, y0, &v->data.line.p0); xform(k, x1, y1, &v->data.line.p1);
    if (k->n > 1 && v[-1].type == VV_LINE && !memcmp(&v[-1].data.line.p1, &v->data.line.p0, sizeof(TVPoint))) {
        v->segmentNo = v[-1].segmentNo; k->seg--;
    }
}
static void box(Sink *k, double x0, double y0, double x1, double y1) {
    line(k, x0, y0, x1, y0); line(k, x1, y0, x1, y1); line(k, x1, y1, x0, y1); line(k, x0, y1, x0, y0);
}
static void ellipse(Sink *k, double cx, double cy, double rx, double ry, int n) {
    for (int i = 0; i < n; i++) {
        double a0 = 2 * M_PI * i / n, a1 = 2 * M_PI * (i + 1) / n;
        line(k, cx + rx * cos(a0), cy + ry * sin(a0), cx + rx * cos(a1), cy + ry * sin(a1));
    }
}
static void arc(Sink *k, double x0, double y0, double x1, double y1, double r, int ccw, int major) {
    double mx = (x0 + x1) / 2, my = (y0 + y1) / 2, dx = x1 - x0, dy = y1 - y0, c = hypot(dx, dy);
    if (c == 0 || r < c / 2) { line(k, x0, y0, x1, y1); return; }
    double h = sqrt(r * r - c * c / 4), s = ((ccw != 0) != (major != 0)) ? 1 : -1;
    double cx = mx - s * h * dy / c, cy = my + s * h * dx / c;
    double a0 = atan2(y0 - cy, x0 - cx), a1 = atan2(y1 - cy, x1 - cx), sweep = a1 - a0;
    if (ccw) { while (sweep <= 0) sweep += 2 * M_PI; } else { while (sweep >= 0) sweep -= 2 * M_PI; }
    int n = 24; double px = x0, py = y0;
    for (int i = 1; i <= n; i++) {
        double a = a0 + sweep * i / n, qx = cx + r * cos(a), qy = cy + r * sin(a);
        line(k, px, py, qx, qy); px = qx; py = qy;
    }
}

/* ---- text layout: rows of boxes, one per character ---- */
typedef struct { int rows, count[256], width[256], maxw, height; } Layout;
static int text_decode(const TVObject *o, wch *buf) {
    int len; int cap = g_text_capacity < TXT ? g_text_capacity : TXT;
    int r = decode(o->str, buf, cap - 1, 3, &len); buf[len] = 0; return r;
}
static void text_layout(const TText *t, const wch *s, Layout *l) {
    memset(l, 0, sizeof *l); l->rows = 1;
    for (int i = 0; s[i]; i++) {
        if (s[i] == '\r') continue;
        if (s[i] == '\n') { if (l->rows < 256) l->rows++; continue; }
        l->count[l->rows - 1]++;
    }
    for (int r = 0; r < l->rows; r++) {
        int n = l->count[r];
        l->width[r] = n == 0 ? 0 : (t->layout == 2 && n > 1 ? t->text_width : (n - 1) * t->char_interval + t->char_width);
        if (l->width[r] > l->maxw) l->maxw = l->width[r];
    }
    l->height = (l->rows - 1) * t->line_interval + t->char_height;
}
/* Left edge and bottom of the block relative to the object position, from the origins. */
static void text_origin(const TText *t, const Layout *l, double *x0, double *ytop) {
    *x0 = t->h_origin == 1 ? -l->maxw / 2.0 : (t->h_origin == 2 ? -l->maxw : 0);
    switch (t->v_origin) {
    case 1: *ytop = 0; break;                                      /* Top */
    case 2: *ytop = l->height / 2.0; break;                        /* Middle */
    case 3: *ytop = l->height; break;                              /* Bottom */
    default: *ytop = t->char_height; break;                        /* first line's bottom on the position */
    }
}
static int text_vectors(const TVObject *o, Sink *k) {
    const TText *t = &o->tsd.text;
    if (t->fontno >= MAX_FONTS || !g_font[t->fontno]) return VEC_ERR_FONT_NOT_REGISTERED;
    static wch s[TXT]; int r = text_decode(o, s); Layout l; text_layout(t, s, &l);
    double x0, ytop; text_origin(t, &l, &x0, &ytop);
    int row = 0, col = 0, missing = 0;
    for (int i = 0; s[i]; i++) {
        if (s[i] == '\r') continue;
        if (s[i] == '\n') { row++; col = 0; continue; }
        int n = l.count[row];
        double pitch = (t->layout == 2 && n > 1) ? (double)(t->text_width - t->char_width) / (n - 1) : t->char_interval;
        double rowx = x0 + (t->h_origin == 1 ? (l.maxw - l.width[row]) / 2.0 : (t->h_origin == 2 ? l.maxw - l.width[row] : 0));
        double cx = rowx + col * pitch, cy = ytop - row * t->line_interval - t->char_height;
        if (!font_has(t->fontno, s[i])) missing = 1;
        if (s[i] != ' ') box(k, cx, cy, cx + t->char_width, cy + t->char_height);
        col++;
    }
    if (r) return r;
    return missing ? VEC_ERR_FONT_CHARACTER : 0;
}

/* ---- barcodes: 1D bars from the data bits, 2D modules from the data bits ---- */
static int is_2d(int kind) { return kind >= 0x10; }
static int bc_data(const TVObject *o, wch *s) { return text_decode(o, s); }
/* 2D symbol size in cells: the smallest even square holding the data (8 bits a cell pair). */
static void bc_cells(const TBarcode *b, int len, int *rows, int *cols) {
    if (b->dmx_row > 0 && b->dmx_col > 0) { *rows = b->dmx_row; *cols = b->dmx_col; return; }
    if (b->qr_version > 0) { *rows = *cols = 17 + 4 * b->qr_version; return; }
    int n = 10; while (n * n < (len + 4) * 8 * 2) n += 2;
    *rows = *cols = n;
}
static int bc_modules(int len) { return (len + 2) * 11 + 2; }
static void bc_size(const TVObject *o, int *w, int *h, int *w2, int *h2) {
    const TBarcode *b = &o->tsd.barcode; static wch s[TXT]; bc_data(o, s); int len = wlen(s);
    if (is_2d(b->kind)) {
        int rows, cols; bc_cells(b, len, &rows, &cols);
        *w = cols * b->module_pitch_h; *h = rows * b->module_pitch_v;
        *w2 = (cols + 2 * b->quiet_cells) * b->module_pitch_h; *h2 = (rows + 2 * b->quiet_cells) * b->module_pitch_v;
    } else {
        *w = bc_modules(len) * b->narrow_width; *h = b->height;
        *w2 = *w + 2 * b->quiet_ratio * b->narrow_width; *h2 = b->height;
    }
}
static int bit(const wch *s, int len, int i) { return len ? (s[(i / 8) % len] >> (i % 8)) & 1 : 0; }
static int barcode_vectors(const TVObject *o, Sink *k) {
    const TBarcode *b = &o->tsd.barcode; static wch s[TXT]; int r = bc_data(o, s); int len = wlen(s);
    int w, h, w2, h2; bc_size(o, &w, &h, &w2, &h2);
    double x0 = -w / 2.0, y0 = -h / 2.0;
    if (is_2d(b->kind)) {
        int rows, cols; bc_cells(b, len, &rows, &cols);
        double ph = b->module_pitch_h, pv = b->module_pitch_v;
        for (int rr = 0; rr < rows; rr++)
            for (int c = 0; c < cols; c++) {
                int dark = (c == 0 || rr == rows - 1) || bit(s, len, rr * cols + c);
                double y = y0 + (rows - 1 - rr) * pv + pv / 2;
                if (dark) line(k, x0 + c * ph, y, x0 + (c + 1) * ph, y);
            }
    } else {
        int m = bc_modules(len);
        for (int i = 0; i < m; i++) {
            int dark = (i < 2 || i >= m - 2) ? !(i & 1) : bit(s, len, i - 2);
            double x = x0 + (i + 0.5) * b->narrow_width;
            if (dark) line(k, x, y0, x, y0 + h);
        }
    }
    return r;
}
API int VecLib_GetBarcodeSize(TVObject *o, int *w, int *h, int *w2, int *h2) {
    if (o->type != OBJ_BARCODE) return VEC_ERR_UNEXPECTED_TYPE;
    bc_size(o, w, h, w2, h2); return 0;
}
/* The human-readable text is the decoded data; for the composite 2D part, what follows '|'. */
API int VecLib_GetHumanReadable(TVObject *o, wch *dest, int cmp2d) {
    static wch s[TXT]; bc_data(o, s); const wch *p = s; int n = 0;
    if (cmp2d) { while (*p && *p != '|') p++; if (*p) p++; }
    while (p[n] && p[n] != (cmp2d ? 0 : '|') && n < 511) { dest[n] = p[n]; n++; }
    dest[n] = 0; return 0;
}
API int VecLib_CalcTextOffsetXY(TVObject *o, int *x, int *y) {
    int w, h, w2, h2; bc_size(o, &w, &h, &w2, &h2); *x = 0; *y = -(h2 / 2) - o->tsd.barcode.narrow_width * 2; return 0;
}
API int VecLib_CalcTextOffsetXY2D(TVObject *o, int *x, int *y) {
    int w, h, w2, h2; bc_size(o, &w, &h, &w2, &h2); *x = 0; *y = h2 / 2; return 0;
}
API int VecLib_GetBarcodeAutoRowResult(TVObject *o, int *rows) {
    static wch s[TXT]; bc_data(o, s); int cols = o->tsd.barcode.pdf417_col > 0 ? o->tsd.barcode.pdf417_col : 4;
    *rows = o->tsd.barcode.pdf417_row > 0 ? o->tsd.barcode.pdf417_row : (wlen(s) + 2 * cols - 1) / (2 * cols);
    if (*rows < 3) *rows = 3; return 0;
}
API int VecLib_GetGS1DataBarExpandedStackedRowCount(TVObject *o, int *rows) {
    static wch s[TXT]; bc_data(o, s); *rows = (wlen(s) + 21) / 22; return 0;
}

/* ---- text queries ---- */
API int VecLib_GetStraightTextWidth(TVObject *o, int *width) {
    static wch s[TXT]; text_decode(o, s); Layout l; text_layout(&o->tsd.text, s, &l); *width = l.maxw; return 0;
}
API int VecLib_GetArcTextRowOpenAngles(TVObject *o, int *rows, int **angles) {
    static wch s[TXT]; text_decode(o, s); Layout l; text_layout(&o->tsd.text, s, &l);
    for (int r = 0; r < l.rows; r++) {
        int radius = o->tsd.text.arc_radius - r * o->tsd.text.line_interval;
        g_arc_angles[r] = radius > 0 ? (int)lround(l.width[r] / (double)radius * 180000.0 / M_PI) : 0;
        if (o->tsd.text.shape == 3) g_arc_angles[r] = -g_arc_angles[r];   /* inward arcs run the other way */
    }
    *rows = l.rows; *angles = g_arc_angles; return 0;
}
API int VecLib_GetTextCharCountOfEachRow(TVObject *o, int *rows, int **counts) {
    static wch s[TXT]; text_decode(o, s); Layout l; text_layout(&o->tsd.text, s, &l);
    memcpy(g_row_counts, l.count, sizeof(int) * (size_t)l.rows); *rows = l.rows; *counts = g_row_counts; return 0;
}

/* ---- objects ---- */
static int file_exists(const wch *name) {
    char path[1200]; logo_path(name, path, sizeof path); FILE *f = fopen(path, "rb");
    if (f) fclose(f); return f != NULL;
}
static int object_vectors(const TVObject *o, Sink *k) {
    k->off = o->offset; k->mod = o->mod;
    switch (o->type) {
    case OBJ_TEXT: return text_vectors(o, k);
    case OBJ_BARCODE: return barcode_vectors(o, k);
    case OBJ_LOGO: {
        const TLogo *g = &o->tsd.logo;
        if (!file_exists(g->file_name)) return VEC_ERR_LOGO_FILE_TYPE;
        box(k, -g->width / 2.0, -g->height / 2.0, g->width / 2.0, g->height / 2.0); return 0;
    }
    case OBJ_TRUETYPE: {
        const TTrueType *t = &o->tsd.truetype;
        if (!file_exists(t->file_name)) return VEC_ERR_LOGO_FILE_TYPE;
        box(k, -t->text_width / 2.0, -t->char_height / 2.0, t->text_width / 2.0, t->char_height / 2.0); return 0;
    }
    case OBJ_LINE: line(k, o->tsd.line.p0.x, o->tsd.line.p0.y, o->tsd.line.p1.x, o->tsd.line.p1.y); return 0;
    case OBJ_BEZIER: {
        TVVector *v = emit(k, VV_BEZIER); if (!v) return 0;
        const TBezierObj *b = &o->tsd.bezier;
        xform(k, b->p0.x, b->p0.y, &v->data.bezier.p0); xform(k, b->p1.x, b->p1.y, &v->data.bezier.p1);
        xform(k, b->p2.x, b->p2.y, &v->data.bezier.p2); xform(k, b->p3.x, b->p3.y, &v->data.bezier.p3);
        return 0;
    }
    case OBJ_SPOT: {
        TVVector *v = emit(k, VV_SPOT); if (!v) return 0;
        v->data.spot.time = o->tsd.spot.time; xform(k, o->tsd.spot.p.x, o->tsd.spot.p.y, &v->data.spot.p); return 0;
    }
    case OBJ_ARC: {
        const TArcObj *a = &o->tsd.arc;
        if (a->radius <= 0) return VEC_ERR_ARC;
        arc(k, a->p0.x, a->p0.y, a->p1.x, a->p1.y, a->radius, a->direction, a->major_arc); return 0;
    }
    case OBJ_ELLIPSE: ellipse(k, 0, 0, o->tsd.closed.radius_x, o->tsd.closed.radius_y, 48); return 0;
    case OBJ_RECT: box(k, -o->tsd.closed.width / 2.0, -o->tsd.closed.height / 2.0, o->tsd.closed.width / 2.0, o->tsd.closed.height / 2.0); return 0;
    case OBJ_POLYGON: {
        int n = o->tsd.closed.vertex_count; if (n < 3) return VEC_ERR_POLYGON;
        double r = o->tsd.closed.radius; if (!o->tsd.closed.is_inscribed) r /= cos(M_PI / n);
        ellipse(k, 0, 0, r, r, n); return 0;
    }
    case OBJ_KAKOUSPOT:
        for (int i = 0; i < ELEMENT_MAX; i++) {
            const TKakouSpotElement *e = &o->tsd.kakou_spot[i]; if (!e->enabled) continue;
            TVVector *v = emit(k, VV_SPOT); if (!v) break;
            v->data.spot.time = e->time; xform(k, e->x, e->y, &v->data.spot.p);
        }
        return 0;
    case OBJ_ZUKEI:
        for (int i = 0; i < ELEMENT_MAX; i++) {
            const TZukeiElement *e = &o->tsd.zukei[i]; if (!e->enabled) continue;
            if (e->type == 0) line(k, e->zukei.line.start_x, e->zukei.line.start_y, e->zukei.line.end_x, e->zukei.line.end_y);
            else if (e->type == 1) ellipse(k, e->zukei.circle.cent_x, e->zukei.circle.cent_y, e->zukei.circle.radius, e->zukei.circle.radius, 48);
            else arc(k, e->zukei.arc.start_x, e->zukei.arc.start_y, e->zukei.arc.end_x, e->zukei.arc.end_y, e->zukei.arc.radius, e->zukei.arc.mark_direction, e->zukei.arc.open_angle);
        }
        return 0;
    case OBJ_LOOKUPTEXT: case OBJ_GROUP: return 0;
    default: return VEC_ERR_UNEXPECTED_TYPE;
    }
}
static int run(const TVObject *o, uint32_t ocnt, TVVector *v, uint32_t *vcnt, uint32_t vmax) {
    Sink k; memset(&k, 0, sizeof k); k.v = v; k.max = vmax; int first = 0;
    for (uint32_t i = 0; i < ocnt; i++) {
        if (!o[i].enabled) continue;
        int r = object_vectors(&o[i], &k); if (r && !first) first = r;
    }
    *vcnt = k.n;
    if (k.full) return VEC_ERR_VECTOR_MEMORY;
    if (first) return first;
    return k.out_of_area ? VEC_ERR_RANGE_XY : 0;
}
API int VecLib_Obj2Vec(TVObject *o, uint32_t ocnt, TVVector *v, uint32_t *vcnt, uint32_t vmax) { return run(o, ocnt, v, vcnt, vmax); }

/* 3D: the 2D vectors of the objects, checked against the prepared range (z stays 0). */
static int g_range[6];
API int VecLib_Prepare_Obj2Vec_3D(TVVector *v, uint32_t max, int x0, int x1, int y0, int y1, int z0, int z1) {
    (void)v; (void)max; int r[6] = { x0, x1, y0, y1, z0, z1 }; memcpy(g_range, r, sizeof r); return 0;
}
API int VecLib_Obj2Vec_3D(TVObject *o, uint32_t ocnt, TVVector *v, uint32_t *vcnt, uint32_t vmax) { return run(o, ocnt, v, vcnt, vmax); }
/* The frame border is the bounding box of the object's vectors. */
API int VecLib_Obj2Vec_3D_FrameBorder(TVObject *o, uint32_t ocnt, TVVector *v, uint32_t *vcnt, uint32_t vmax) {
    int r = run(o, ocnt, v, vcnt, vmax); if (*vcnt == 0) return r;
    int x0 = v[0].data.line.p0.x, x1 = x0, y0 = v[0].data.line.p0.y, y1 = y0;
    for (uint32_t i = 0; i < *vcnt; i++) {
        TVPoint *p = &v[i].data.line.p0;
        for (int j = 0; j < (v[i].type == VV_LINE ? 2 : (v[i].type == VV_SPOT ? 0 : 4)); j++) {
            if (p[j].x < x0) x0 = p[j].x; if (p[j].x > x1) x1 = p[j].x; if (p[j].y < y0) y0 = p[j].y; if (p[j].y > y1) y1 = p[j].y;
        }
    }
    Sink k; memset(&k, 0, sizeof k); k.v = v; k.max = vmax; k.mod = v[0].mod;
    box(&k, x0, y0, x1, y1); *vcnt = k.n; return r;
}

/* ---- DRA (stand-in format): "DRA2", i32 min x, min y, max x, max y (um, from $LIMMIN/$LIMMAX
 *      or the entities), i32 layer count, then 64-byte UTF-16 layer names ---- */
#define DRA_HEAD 24
static int dxf_to_dra(FILE *f, uint8_t *out, int max, int *size) {
    char code[256], value[1024]; int section = 0, in_layer = 0, nlayers = 0;
    double lim[4] = {0}; int has_lim = 0; double ext[4] = { 1e30, 1e30, -1e30, -1e30 }; char var[64] = "";
    if (max < DRA_HEAD) return VEC_ERR_LOGO_DRA_SIZE;
    memset(out, 0, DRA_HEAD);
    while (fgets(code, sizeof code, f) && fgets(value, sizeof value, f)) {
        int c = atoi(code); value[strcspn(value, "\r\n")] = 0;
        char *v = value; while (*v == ' ') v++;
        if (c == 0) { in_layer = !strcmp(v, "LAYER"); continue; }
        if (c == 2 && !strcmp(v, "ENTITIES")) section = 1;
        if (c == 9) { snprintf(var, sizeof var, "%s", v); continue; }
        if ((c == 10 || c == 20) && (!strcmp(var, "$LIMMIN") || !strcmp(var, "$LIMMAX")) && !section) {
            lim[(var[4] == 'A' ? 2 : 0) + (c == 20)] = atof(v) * 1000; has_lim = 1; continue;
        }
        if (in_layer && c == 2) {
            if (DRA_HEAD + 64 * (nlayers + 1) > max) return VEC_ERR_LOGO_DRA_SIZE;
            uint16_t *dst = (uint16_t *)(out + DRA_HEAD + 64 * nlayers);
            for (int i = 0; i < 31 && v[i]; i++) dst[i] = (unsigned char)v[i];
            nlayers++;
        }
        if (section && (c == 10 || c == 11 || c == 20 || c == 21)) {
            double d = atof(v) * 1000; int axis = (c >= 20);
            if (d < ext[axis]) ext[axis] = d; if (d > ext[2 + axis]) ext[2 + axis] = d;
        }
    }
    double *b = has_lim ? lim : ext;
    if (!has_lim && ext[0] > ext[2]) return VEC_ERR_LOGO_DXF_INVALID;
    int32_t head[6] = { 0, (int32_t)b[0], (int32_t)b[1], (int32_t)b[2], (int32_t)b[3], nlayers };
    memcpy(head, "DRA2", 4); memcpy(out, head, sizeof head);
    *size = DRA_HEAD + 64 * nlayers; return 0;
}
API int VecLib_SetDRA_Output(uint8_t *out, int max) { g_dra_out = out; g_dra_max = max; return out && max > 0 ? 0 : VEC_ERR_OTHER; }
API int VecLib_Exec_DXF2DRA(const wch *name, int *size, uint32_t *status) {
    char path[1200]; logo_path(name, path, sizeof path); *size = 0; *status = 0;
    FILE *f = fopen(path, "rb"); if (!f) return VEC_ERR_LOGO_DXF_INVALID;
    int r = dxf_to_dra(f, g_dra_out, g_dra_max, size); fclose(f); return r;
}
static int dra_check(const uint8_t *d, int size) { return size >= DRA_HEAD && !memcmp(d, "DRA2", 4); }
/* The drawing must fit the work area, centred on the origin. */
API int VecLib_Get_DRA2Size(const uint8_t *d, int size) {
    if (!dra_check(d, size)) return VEC_ERR_LOGO_FILE_TYPE;
    int32_t h[6]; memcpy(h, d, sizeof h);
    if (g_work_area > 0 && (h[3] - h[1] > g_work_area || h[4] - h[2] > g_work_area)) return VEC_ERR_DXF_RANGE_OVER;
    return 0;
}
API int VecLib_Get_DRA2SizeEx(const uint8_t *d, int size, int *w, int *h) {
    *w = *h = 0; if (!dra_check(d, size)) return VEC_ERR_LOGO_FILE_TYPE;
    int32_t v[6]; memcpy(v, d, sizeof v); *w = v[3] - v[1]; *h = v[4] - v[2]; return 0;
}
/* Layer names into 128 slots of 64 bytes; status: layer count, slot count, 0, 0. */
API int VecLib_Get_DRA_LayerInfo_from_Binary(const uint8_t *d, int size, uint8_t *list, uint32_t *status) {
    if (!dra_check(d, size)) return VEC_ERR_LOGO_FILE_TYPE;
    int32_t v[6]; memcpy(v, d, sizeof v); int n = v[5] < 128 ? v[5] : 128;
    if (DRA_HEAD + 64 * n > size) return VEC_ERR_LOGO_FILE_TYPE;
    memset(list, 0, 128 * 64); memcpy(list, d + DRA_HEAD, 64 * (size_t)n);
    status[0] = n; status[1] = 128; status[2] = 0; status[3] = 0; return 0;
}
/* A VEC extended file: 64-byte header, 5-byte points, then the DRA data up to the parameters. */
API int VecLib_Get_DRA_LayerInfo(const wch *name, uint8_t *list, uint32_t *status) {
    char path[1200]; logo_path(name, path, sizeof path);
    FILE *f = fopen(path, "rb"); if (!f) return VEC_ERR_LOGO_FILE_TYPE;
    uint8_t head[64]; int r = VEC_ERR_LOGO_FILE_TYPE;
    if (fread(head, 1, 64, f) == 64) {
        uint32_t count, primary; memcpy(&count, head, 4); memcpy(&primary, head + 44, 4);
        long start = 64 + ((count * 5 + 3) & ~3u), end = primary + 40;
        if (end > start && end - start < (1 << 24)) {
            uint8_t *buf = malloc(end - start);
            fseek(f, start, SEEK_SET);
            if (fread(buf, 1, end - start, f) == (size_t)(end - start)) r = VecLib_Get_DRA_LayerInfo_from_Binary(buf, (int)(end - start), list, status);
            free(buf);
        }
    }
    fclose(f); return r;
}
