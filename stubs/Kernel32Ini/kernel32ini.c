/*
 * Stand-in for the one Windows call LmCore.Conversion makes into KERNEL32.DLL:
 * GetPrivateProfileStringA, the INI-file lookup behind IniFileReader. It reads the
 * file on each call and answers from its contents, as the Windows call does:
 *   - section NULL: the section names, each NUL-terminated, then one more NUL;
 *   - key NULL:     the key names of the section, in the same form;
 *   - otherwise:    the value of the key (first match), or the default.
 * Names compare case-insensitively (ASCII); values are trimmed, and one pair of
 * surrounding quotes is removed. Lines starting with ';' are comments.
 * Mono loads it (libkernel32ini.so) through the dllmap in LmCore.Conversion.dll.config.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>

#define API __attribute__((visibility("default")))

typedef unsigned int DWORD;

static char *trim(char *s)
{
    char *e;
    while (*s == ' ' || *s == '\t') s++;
    e = s + strlen(s);
    while (e > s && (e[-1] == ' ' || e[-1] == '\t' || e[-1] == '\r' || e[-1] == '\n')) e--;
    *e = '\0';
    return s;
}

static int same(const char *a, const char *b)
{
    while (*a && *b) {
        if (tolower((unsigned char)*a) != tolower((unsigned char)*b)) return 0;
        a++; b++;
    }
    return *a == *b;
}

/* Appends one name to a NUL-separated list; returns 0 once the buffer is full. */
static int append(char *buf, DWORD size, DWORD *used, const char *name)
{
    size_t len = strlen(name);
    if (size < 2) return 0;
    if (*used + len + 2 > size) {
        size_t room = size - 2 - *used;
        memcpy(buf + *used, name, room);
        *used = size - 2;
        buf[*used] = '\0';
        buf[*used + 1] = '\0';
        return 0;
    }
    memcpy(buf + *used, name, len + 1);
    *used += (DWORD)len + 1;
    return 1;
}

static DWORD copy_value(const char *value, char *buf, DWORD size)
{
    size_t len = strlen(value);
    if (size == 0) return 0;
    if (len > size - 1) len = size - 1;
    memcpy(buf, value, len);
    buf[len] = '\0';
    return (DWORD)len;
}

static int in_list(const char *list, DWORD used, const char *name)
{
    DWORD i = 0;
    while (i < used) {
        if (same(list + i, name)) return 1;
        i += (DWORD)strlen(list + i) + 1;
    }
    return 0;
}

API DWORD GetPrivateProfileStringA(const char *section, const char *key, const char *def,
                               char *buf, DWORD size, const char *path)
{
    FILE *fp;
    char line[4096];
    int in_section = 0, first = 1;
    DWORD used = 0;
    int listing = (section == NULL || key == NULL);

    if (buf == NULL || size == 0) return 0;
    buf[0] = '\0';
    if (listing && size > 1) buf[1] = '\0';

    fp = path ? fopen(path, "rb") : NULL;
    if (fp != NULL) {
        while (fgets(line, sizeof line, fp) != NULL) {
            char *s = line, *eq;
            if (first && (unsigned char)s[0] == 0xEF && (unsigned char)s[1] == 0xBB && (unsigned char)s[2] == 0xBF) s += 3;
            first = 0;
            s = trim(s);
            if (*s == '\0' || *s == ';') continue;
            if (*s == '[') {
                char *end = strchr(s, ']');
                if (end == NULL) continue;
                *end = '\0';
                s = trim(s + 1);
                if (section == NULL) {
                    if (!in_list(buf, used, s) && !append(buf, size, &used, s)) break;
                } else {
                    in_section = same(s, section);
                }
                continue;
            }
            if (section == NULL || !in_section) continue;
            eq = strchr(s, '=');
            if (eq != NULL) *eq = '\0';
            if (key == NULL) {
                s = trim(s);
                if (!in_list(buf, used, s) && !append(buf, size, &used, s)) break;
            } else if (same(trim(s), key)) {
                char *v = eq ? trim(eq + 1) : "";
                size_t n = strlen(v);
                fclose(fp);
                if (n >= 2 && (v[0] == '"' || v[0] == '\'') && v[n - 1] == v[0]) {
                    v[n - 1] = '\0';
                    v++;
                }
                return copy_value(v, buf, size);
            }
        }
        fclose(fp);
    }
    if (listing) {
        if (used < size) buf[used] = '\0';
        return used;
    }
    if (def == NULL) return 0;
    {
        /* Trailing blanks of the default are dropped. */
        char tmp[4096];
        size_t n = strlen(def);
        if (n >= sizeof tmp) n = sizeof tmp - 1;
        memcpy(tmp, def, n);
        tmp[n] = '\0';
        while (n > 0 && tmp[n - 1] == ' ') tmp[--n] = '\0';
        return copy_value(tmp, buf, size);
    }
}
