/*
 * Stand-in for the Windows calls the tool imports from user32.dll, gdi32.dll and MAPI32.DLL,
 * built as libwin32stub.so for App.config's <dllmap> entries. Screen sizes come from the X display,
 * BitBlt copies screen pixels into a libgdiplus Graphics, and MAPISendMail writes the message into
 * the folder named by DIGITIZER_OUTBOX instead of handing it to a mail server.
 */
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>

#define SM_CXSCREEN 0
#define SM_CYSCREEN 1
#define SPI_GETWORKAREA 48

#define SUCCESS_SUCCESS 0
#define MAPI_E_FAILURE 2
#define MAPI_E_NOT_INITIALIZED 0x80040605u

#define PixelFormat32bppARGB 0x0026200A

typedef struct
{
    int32_t left;
    int32_t top;
    int32_t right;
    int32_t bottom;
} RECT;

/* Simple MAPI structures, with Windows' 32-bit ULONG. */
typedef struct
{
    uint32_t ulReserved;
    uint32_t ulRecipClass;
    char *lpszName;
    char *lpszAddress;
    uint32_t ulEIDSize;
    void *lpEntryID;
} MapiRecipDesc;

typedef struct
{
    uint32_t ulReserved;
    uint32_t flFlags;
    uint32_t nPosition;
    char *lpszPathName;
    char *lpszFileName;
    void *lpFileType;
} MapiFileDesc;

typedef struct
{
    uint32_t ulReserved;
    char *lpszSubject;
    char *lpszNoteText;
    char *lpszMessageType;
    char *lpszDateReceived;
    char *lpszConversationID;
    uint32_t flFlags;
    MapiRecipDesc *lpOriginator;
    uint32_t nRecipCount;
    MapiRecipDesc *lpRecips;
    uint32_t nFileCount;
    MapiFileDesc *lpFiles;
} MapiMessage;

/* ---- user32.dll ---- */

int SendMessage(void *hWnd, int msg, int wParam, int lParam)
{
    return 0;
}

int ReleaseCapture(void)
{
    return 1;
}

static int ScreenSize(int *width, int *height)
{
    Display *display = XOpenDisplay(NULL);
    if (display == NULL)
        return 0;
    *width = DisplayWidth(display, DefaultScreen(display));
    *height = DisplayHeight(display, DefaultScreen(display));
    XCloseDisplay(display);
    return 1;
}

int GetSystemMetrics(int index)
{
    int width, height;
    if (!ScreenSize(&width, &height))
        return 0;
    if (index == SM_CXSCREEN)
        return width;
    if (index == SM_CYSCREEN)
        return height;
    return 0;
}

int SystemParametersInfo(int uiAction, int uiParam, RECT *pvParam, int fWinIni)
{
    int width, height;
    if (uiAction != SPI_GETWORKAREA || pvParam == NULL || !ScreenSize(&width, &height))
        return 0;
    pvParam->left = 0;
    pvParam->top = 0;
    pvParam->right = width;
    pvParam->bottom = height;
    return 1;
}

/* ---- gdi32.dll ---- */

typedef int (*CreateBitmapFromScan0Fn)(int, int, int, int, unsigned char *, void **);
typedef int (*DrawImageRectIFn)(void *, void *, int, int, int, int);
typedef int (*DisposeImageFn)(void *);
typedef int (*GetDCFn)(void *, void **);
typedef int (*ReleaseDCFn)(void *, void *);

/*
 * Under libgdiplus an HDC from Graphics.GetHdc() is the GpGraphics itself, so hdcSrc names no
 * window: the source is taken to be the topmost window, whose pixels are read from the screen and
 * drawn into hdcDest.
 */
int BitBlt(void *hdcDest, int nXDest, int nYDest, int nWidth, int nHeight,
           void *hdcSrc, int nXSrc, int nYSrc, int dwRop)
{
    void *gdiplus = dlopen("libgdiplus.so.0", RTLD_LAZY);
    if (gdiplus == NULL)
        return 0;
    CreateBitmapFromScan0Fn createBitmap = (CreateBitmapFromScan0Fn)dlsym(gdiplus, "GdipCreateBitmapFromScan0");
    DrawImageRectIFn drawImage = (DrawImageRectIFn)dlsym(gdiplus, "GdipDrawImageRectI");
    DisposeImageFn disposeImage = (DisposeImageFn)dlsym(gdiplus, "GdipDisposeImage");
    GetDCFn getDC = (GetDCFn)dlsym(gdiplus, "GdipGetDC");
    ReleaseDCFn releaseDC = (ReleaseDCFn)dlsym(gdiplus, "GdipReleaseDC");
    Display *display = XOpenDisplay(NULL);
    if (createBitmap == NULL || drawImage == NULL || disposeImage == NULL || getDC == NULL
        || releaseDC == NULL || display == NULL)
    {
        if (display != NULL)
            XCloseDisplay(display);
        dlclose(gdiplus);
        return 0;
    }

    /* The source is the topmost top-level window on the screen (the window just clicked). */
    Window root = DefaultRootWindow(display), window = root, parent, *children;
    unsigned int count;
    if (XQueryTree(display, root, &root, &parent, &children, &count))
    {
        for (unsigned int i = count; i-- > 0 && window == root; )
        {
            XWindowAttributes attributes;
            if (XGetWindowAttributes(display, children[i], &attributes)
                && attributes.map_state == IsViewable && !attributes.override_redirect)
                window = children[i];
        }
        if (children != NULL)
            XFree(children);
    }

    /* Read the window's area from the root window, clipped to the screen, so XGetImage cannot fail. */
    int x, y, left, top;
    Window child;
    XTranslateCoordinates(display, window, root, nXSrc, nYSrc, &x, &y, &child);
    left = x < 0 ? 0 : x;
    top = y < 0 ? 0 : y;
    int right = x + nWidth, bottom = y + nHeight;
    int screenWidth = DisplayWidth(display, DefaultScreen(display));
    int screenHeight = DisplayHeight(display, DefaultScreen(display));
    if (right > screenWidth)
        right = screenWidth;
    if (bottom > screenHeight)
        bottom = screenHeight;

    int ok = 0;
    XImage *image = NULL;
    if (right > left && bottom > top)
        image = XGetImage(display, root, left, top, right - left, bottom - top, AllPlanes, ZPixmap);
    if (image != NULL && image->red_mask != 0 && image->green_mask != 0 && image->blue_mask != 0)
    {
        int width = right - left, height = bottom - top;
        uint32_t *pixels = malloc((size_t)width * height * 4);
        if (pixels != NULL)
        {
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    unsigned long pixel = XGetPixel(image, col, row);
                    unsigned long r = (pixel & image->red_mask) * 255 / image->red_mask;
                    unsigned long g = (pixel & image->green_mask) * 255 / image->green_mask;
                    unsigned long b = (pixel & image->blue_mask) * 255 / image->blue_mask;
                    pixels[row * width + col] = 0xFF000000u | (uint32_t)(r << 16 | g << 8 | b);
                }
            }

            /* libgdiplus refuses to draw while the HDC is out, so it is handed back for the
               drawing and taken again for the caller's ReleaseHdc. */
            void *bitmap = NULL, *hdc = NULL;
            if (createBitmap(width, height, width * 4, PixelFormat32bppARGB, (unsigned char *)pixels, &bitmap) == 0)
            {
                releaseDC(hdcDest, hdcDest);
                ok = drawImage(hdcDest, bitmap, nXDest + left - x, nYDest + top - y, width, height) == 0;
                getDC(hdcDest, &hdc);
                disposeImage(bitmap);
            }
            free(pixels);
        }
    }
    if (image != NULL)
        XDestroyImage(image);

    XCloseDisplay(display);
    dlclose(gdiplus);
    return ok;
}

/* ---- MAPI32.DLL ---- */

static const char *Outbox(void)
{
    struct stat info;
    const char *outbox = getenv("DIGITIZER_OUTBOX");
    if (outbox == NULL || *outbox == '\0' || stat(outbox, &info) != 0 || !S_ISDIR(info.st_mode))
        return NULL;
    return outbox;
}

uint32_t MAPIInitialize(void *lpMapiInit)
{
    return Outbox() != NULL ? SUCCESS_SUCCESS : MAPI_E_NOT_INITIALIZED;
}

void MAPIUninitialize(void)
{
}

static const char *Text(const char *s)
{
    return s != NULL ? s : "";
}

uint32_t MAPISendMail(uintptr_t lhSession, uintptr_t ulUIParam, MapiMessage *lpMessage,
                      uint32_t flFlags, uint32_t ulReserved)
{
    const char *outbox = Outbox();
    if (outbox == NULL || lpMessage == NULL)
        return MAPI_E_FAILURE;

    /* A new file for each message: message-<time>.eml, or message-<time>-N.eml when taken. */
    char stamp[32], path[4096];
    time_t now = time(NULL);
    strftime(stamp, sizeof stamp, "%Y%m%d-%H%M%S", localtime(&now));
    int fd = -1;
    for (int n = 1; fd == -1 && n < 1000; n++)
    {
        if (n == 1)
            snprintf(path, sizeof path, "%s/message-%s.eml", outbox, stamp);
        else
            snprintf(path, sizeof path, "%s/message-%s-%d.eml", outbox, stamp, n);
        fd = open(path, O_WRONLY | O_CREAT | O_EXCL, 0644);
        if (fd == -1 && errno != EEXIST)
            return MAPI_E_FAILURE;
    }
    FILE *file = fd != -1 ? fdopen(fd, "w") : NULL;
    if (file == NULL)
        return MAPI_E_FAILURE;

    for (uint32_t i = 0; i < lpMessage->nRecipCount; i++)
    {
        MapiRecipDesc *recip = &lpMessage->lpRecips[i];
        fprintf(file, "To: %s <%s>\n", Text(recip->lpszName), Text(recip->lpszAddress));
    }
    fprintf(file, "Subject: %s\n", Text(lpMessage->lpszSubject));
    for (uint32_t i = 0; i < lpMessage->nFileCount; i++)
        fprintf(file, "Attachment: %s\n", Text(lpMessage->lpFiles[i].lpszPathName));
    fprintf(file, "\n%s\n", Text(lpMessage->lpszNoteText));

    return fclose(file) == 0 ? SUCCESS_SUCCESS : MAPI_E_FAILURE;
}
