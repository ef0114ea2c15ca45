/*
 * Stand-in for MultiCnv.dll, the logo converter behind LmVect.LogoConv.Internals.MultiCnv
 * (DXF, HPGL, bitmap and JPEG files to VEC points). It does not trace drawings: it checks the file it
 * is given and returns the outline of the requested size as VEC points (TMcVect, 5 bytes each:
 * 16-bit x, y in work-area pixels, kind in the low 4 bits of the last byte).
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define API __attribute__((visibility("default")))
enum { SUCCESS = 0, NOTFOUND_FILE = 1101, FILE_ACCESS_ERR = 1102, NOTHING_DATA = 1108, POINT_OVER = 1104,
       RANGE_OVER = 1301, DXF_FORMAT_ERR = 1500 };
enum { KIND_START = 1, KIND_MID = 2, KIND_END = 3 };

#pragma pack(push, 4)
typedef struct {
    uint16_t Filename[260];
    int32_t lineWidth, workSize, workPixel, convertSizeX, convertSizeY, offsetX, offsetY, offsetAng,
        originPoint, aspectRatio, optimizeMode, lang;
} TParmCmn;
typedef struct { TParmCmn common; int32_t hatchWay, hatchPitch, imageType, invert, antialias, resolution, threshold; } TMcParm;
typedef struct { int32_t convertSizeX, convertSizeY, vecNum; } TMcRet;
#pragma pack(pop)

static void put_point(uint8_t *p, int x, int y, int kind) {
    int16_t sx = (int16_t)x, sy = (int16_t)y; memcpy(p, &sx, 2); memcpy(p + 2, &sy, 2); p[4] = (uint8_t)kind;
}

API int MultiCnv_Convert(const TMcParm *parm, TMcRet *ret, uint8_t *vect, int vectMax) {
    char path[1024]; int o = 0;
    memset(ret, 0, sizeof *ret);
    for (const uint16_t *s = parm->common.Filename; *s && o < 1000; s++) path[o++] = (*s == '\\') ? '/' : (char)(*s < 0x80 ? *s : '_');
    path[o] = 0;
    FILE *f = fopen(path, "rb");
    if (!f) return NOTFOUND_FILE;
    char head[4096]; size_t n = fread(head, 1, sizeof head - 1, f); head[n] = 0; fclose(f);
    if (n == 0) return NOTHING_DATA;
    size_t len = strlen(path);
    if (len > 4 && !strcasecmp(path + len - 4, ".dxf") && !strstr(head, "SECTION")) return DXF_FORMAT_ERR;

    int w = parm->common.convertSizeX > 0 ? parm->common.convertSizeX : parm->common.workSize / 2;
    int h = parm->common.convertSizeY > 0 ? parm->common.convertSizeY : parm->common.workSize / 2;
    ret->convertSizeX = w; ret->convertSizeY = h;
    if (parm->common.workSize > 0 && (w > parm->common.workSize || h > parm->common.workSize)) return RANGE_OVER;
    if (vectMax < 5) return POINT_OVER;
    /* um to pixels of the work area */
    double k = (parm->common.workSize > 0 && parm->common.workPixel > 0) ? (double)parm->common.workPixel / parm->common.workSize : 1.0;
    int x0 = (int)((parm->common.offsetX - w / 2) * k), x1 = (int)((parm->common.offsetX + w / 2) * k);
    int y0 = (int)((parm->common.offsetY - h / 2) * k), y1 = (int)((parm->common.offsetY + h / 2) * k);
    put_point(vect + 0, x0, y0, KIND_START); put_point(vect + 5, x1, y0, KIND_MID); put_point(vect + 10, x1, y1, KIND_MID);
    put_point(vect + 15, x0, y1, KIND_MID); put_point(vect + 20, x0, y0, KIND_END);
    ret->vecNum = 5;
    return SUCCESS;
}
