/* Stand-in for the Windows kernel32 profile-string calls (GetPrivateProfileStringW,
 * WritePrivateProfileStringW) that Cal2.Util.INIFile imports with CharSet.Unicode. Mono has no
 * kernel32; this library, built as libkernel32.so, reads and writes the INI file itself.
 * Strings come as UTF-16; the file is read and written as UTF-8 (ASCII keys and values stay
 * as they are). Backslashes in the path are taken as slashes. Only the calls with a section and
 * a key are served (no section or key listing). */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <stdint.h>

static char *to_utf8(const uint16_t *w)
{
    if (!w) return NULL;
    size_t n = 0; while (w[n]) n++;
    char *s = malloc(n * 3 + 1), *p = s;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c <= 0xDBFF && i + 1 < n) { c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00); }
        if (c < 0x80) *p++ = (char)c;
        else if (c < 0x800) { *p++ = 0xC0 | (c >> 6); *p++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *p++ = 0xE0 | (c >> 12); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
        else { s = realloc(s, n * 4 + 4); *p++ = 0xF0 | (c >> 18); *p++ = 0x80 | ((c >> 12) & 0x3F); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    return s;
}

/* Copies UTF-8 text into a UTF-16 buffer of size units (truncated, always terminated);
 * returns the units copied, without the terminator. */
static int to_utf16(const char *s, uint16_t *out, int size)
{
    int k = 0;
    if (size <= 0) return 0;
    const unsigned char *p = (const unsigned char *)s;
    while (*p && k < size - 1) {
        uint32_t c = *p++;
        if (c >= 0xF0) { c = ((c & 0x07) << 18) | ((p[0] & 0x3F) << 12) | ((p[1] & 0x3F) << 6) | (p[2] & 0x3F); p += 3; }
        else if (c >= 0xE0) { c = ((c & 0x0F) << 12) | ((p[0] & 0x3F) << 6) | (p[1] & 0x3F); p += 2; }
        else if (c >= 0xC0) { c = ((c & 0x1F) << 6) | (p[0] & 0x3F); p += 1; }
        if (c >= 0x10000) { if (k + 2 > size - 1) break; c -= 0x10000; out[k++] = 0xD800 + (c >> 10); out[k++] = 0xDC00 + (c & 0x3FF); }
        else out[k++] = (uint16_t)c;
    }
    out[k] = 0;
    return k;
}

static char *path_of(const uint16_t *w)
{
    char *s = to_utf8(w);
    for (char *p = s; p && *p; p++) if (*p == '\\') *p = '/';
    return s;
}

static char *trim(char *s)
{
    while (*s == ' ' || *s == '\t') s++;
    char *e = s + strlen(s);
    while (e > s && (e[-1] == ' ' || e[-1] == '\t' || e[-1] == '\r' || e[-1] == '\n')) *--e = 0;
    return s;
}

/* Finds key in section; returns a malloc'd value or NULL. */
static char *lookup(const char *file, const char *section, const char *key)
{
    FILE *f = fopen(file, "r");
    if (!f) return NULL;
    char line[4096], *found = NULL;
    int in = 0;
    while (fgets(line, sizeof line, f)) {
        char *t = trim(line);
        if (*t == '[') {
            char *e = strchr(t, ']');
            if (e) { *e = 0; in = strcasecmp(trim(t + 1), section) == 0; }
            continue;
        }
        if (!in || *t == ';') continue;
        char *eq = strchr(t, '=');
        if (!eq) continue;
        *eq = 0;
        if (strcasecmp(trim(t), key) == 0) { found = strdup(trim(eq + 1)); break; }
    }
    fclose(f);
    return found;
}

int GetPrivateProfileStringW(const uint16_t *section, const uint16_t *key, const uint16_t *def,
                             uint16_t *retVal, int size, const uint16_t *filePath)
{
    char *sec = to_utf8(section), *k = to_utf8(key), *file = path_of(filePath);
    char *value = (sec && k && file) ? lookup(file, sec, k) : NULL;
    int n;
    if (value) n = to_utf16(value, retVal, size);
    else { char *d = to_utf8(def); n = to_utf16(d ? d : "", retVal, size); free(d); }
    free(value); free(sec); free(k); free(file);
    return n;
}

int GetPrivateProfileString(const uint16_t *section, const uint16_t *key, const uint16_t *def,
                            uint16_t *retVal, int size, const uint16_t *filePath)
{
    return GetPrivateProfileStringW(section, key, def, retVal, size, filePath);
}

/* Sets key in section (adding the section or key when missing); a null value removes the key.
 * Returns 1, or 0 when the file cannot be written. */
int WritePrivateProfileStringW(const uint16_t *section, const uint16_t *key, const uint16_t *val,
                               const uint16_t *filePath)
{
    char *sec = to_utf8(section), *k = to_utf8(key), *v = to_utf8(val), *file = path_of(filePath);
    int ok = 0;
    if (!sec || !k || !file) goto done;
    FILE *f = fopen(file, "r");
    size_t cap = 1 << 16, len = 0;
    char *out = malloc(cap), line[4096];
    out[0] = 0;
    int in = 0, done_set = 0, seen = 0;
#define APPEND(str) do { size_t l_ = strlen(str); while (len + l_ + 1 > cap) { cap *= 2; out = realloc(out, cap); } memcpy(out + len, str, l_ + 1); len += l_; } while (0)
    if (f) {
        while (fgets(line, sizeof line, f)) {
            char copy[4096]; strcpy(copy, line);
            char *t = trim(copy);
            if (*t == '[') {
                if (in && !done_set && v) { APPEND(k); APPEND("="); APPEND(v); APPEND("\n"); done_set = 1; }
                char *e = strchr(t, ']');
                in = e && (*e = 0, strcasecmp(trim(t + 1), sec) == 0);
                if (in) seen = 1;
                APPEND(line);
                continue;
            }
            if (in && !done_set) {
                char *eq = strchr(t, '=');
                if (eq) {
                    *eq = 0;
                    if (strcasecmp(trim(t), k) == 0) {
                        if (v) { APPEND(k); APPEND("="); APPEND(v); APPEND("\n"); }
                        done_set = 1;
                        continue;
                    }
                }
            }
            APPEND(line);
            if (len && out[len - 1] != '\n') APPEND("\n");
        }
        fclose(f);
    }
    if (!done_set && v) {
        if (!seen) { APPEND("["); APPEND(sec); APPEND("]\n"); }
        APPEND(k); APPEND("="); APPEND(v); APPEND("\n");
    }
    f = fopen(file, "w");
    if (f) { fputs(out, f); fclose(f); ok = 1; }
    free(out);
done:
    free(sec); free(k); free(v); free(file);
    return ok;
}

int WritePrivateProfileString(const uint16_t *section, const uint16_t *key, const uint16_t *val,
                              const uint16_t *filePath)
{
    return WritePrivateProfileStringW(section, key, val, filePath);
}
