/*
 * Native stand-in for ImportDlls/apsimage.dll, an image library that can't be had: the two
 * functions ImportDllApiUtil declares, done with Debian's stb (stb_image, stb_image_resize,
 * stb_image_write). Both return nonzero (true) on success and 0 (false) on failure.
 */
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define STB_IMAGE_IMPLEMENTATION
#define STB_IMAGE_RESIZE_IMPLEMENTATION
#define STB_IMAGE_WRITE_IMPLEMENTATION
#include <stb/stb_image.h>
#include <stb/stb_image_resize.h>
#include <stb/stb_image_write.h>

int GetImageSize(const char *path, unsigned int *width, unsigned int *height)
{
    int w, h, channels;
    if (!stbi_info(path, &w, &h, &channels))
        return 0;
    *width = (unsigned int)w;
    *height = (unsigned int)h;
    return 1;
}

/* Writes the destination in the format its extension names: png, jpg (or jpeg) or bmp. */
int Resample(const char *src, const char *dest, int newWidth, int newHeight)
{
    int w, h, channels, ok = 0;
    const char *ext = strrchr(dest, '.');
    unsigned char *in, *out;

    if (ext == NULL || newWidth <= 0 || newHeight <= 0)
        return 0;
    in = stbi_load(src, &w, &h, &channels, 0);
    if (in == NULL)
        return 0;
    out = malloc((size_t)newWidth * newHeight * channels);
    if (out != NULL && stbir_resize_uint8(in, w, h, 0, out, newWidth, newHeight, 0, channels))
    {
        if (strcasecmp(ext, ".png") == 0)
            ok = stbi_write_png(dest, newWidth, newHeight, channels, out, 0);
        else if (strcasecmp(ext, ".jpg") == 0 || strcasecmp(ext, ".jpeg") == 0)
            ok = stbi_write_jpg(dest, newWidth, newHeight, channels, out, 90);
        else if (strcasecmp(ext, ".bmp") == 0)
            ok = stbi_write_bmp(dest, newWidth, newHeight, channels, out);
    }
    free(out);
    stbi_image_free(in);
    return ok != 0;
}
