/* Stand-in for the Windows library urlmon.dll (not the real one): FindMimeFromData tells the MIME
   type from the leading bytes of the data for a few common formats, and otherwise gives the
   proposed type. Strings are UTF-16, as the caller marshals them; the result is allocated with
   malloc and, as with urlmon, left to the caller. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define S_OK 0
#define E_FAIL ((int32_t)0x80004005)

static const struct { const char *magic; size_t length; const char *mime; } known[] = {
    { "%PDF-", 5, "application/pdf" },
    { "\x89PNG\r\n\x1a\n", 8, "image/png" },
    { "GIF87a", 6, "image/gif" },
    { "GIF89a", 6, "image/gif" },
    { "\xff\xd8\xff", 3, "image/pjpeg" },
    { "BM", 2, "image/bmp" },
    { "PK\x03\x04", 4, "application/x-zip-compressed" },
    { "{\\rtf", 5, "text/richtext" },
    { "\xd0\xcf\x11\xe0\xa1\xb1\x1a\xe1", 8, "application/octet-stream" },
};

static uint16_t *to_utf16(const char *text)
{
    size_t n = strlen(text);
    uint16_t *result = malloc((n + 1) * sizeof(uint16_t));
    for (size_t i = 0; i <= n; i++) result[i] = (unsigned char)text[i];
    return result;
}

static uint16_t *copy_utf16(const uint16_t *text)
{
    size_t n = 0;
    while (text[n]) n++;
    uint16_t *result = malloc((n + 1) * sizeof(uint16_t));
    memcpy(result, text, (n + 1) * sizeof(uint16_t));
    return result;
}

int32_t FindMimeFromData(void *pBC, const uint16_t *pwzUrl, const void *pBuffer, uint32_t cbSize,
                         const uint16_t *pwzMimeProposed, uint32_t dwMimeFlags, uint16_t **ppwzMimeOut,
                         uint32_t dwReserved)
{
    (void)pBC; (void)pwzUrl; (void)dwMimeFlags; (void)dwReserved;
    if (ppwzMimeOut == NULL) return E_FAIL;
    *ppwzMimeOut = NULL;
    for (size_t i = 0; pBuffer != NULL && i < sizeof(known) / sizeof(known[0]); i++) {
        if (cbSize >= known[i].length && memcmp(pBuffer, known[i].magic, known[i].length) == 0) {
            *ppwzMimeOut = to_utf16(known[i].mime);
            return S_OK;
        }
    }
    if (pwzMimeProposed != NULL && pwzMimeProposed[0] != 0) {
        *ppwzMimeOut = copy_utf16(pwzMimeProposed);
        return S_OK;
    }
    return E_FAIL;
}
