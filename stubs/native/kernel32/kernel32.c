/* Stand-in for the four Windows file functions (kernel32.dll) that DALMELIO.Core's
   XmlHelper.SaveToDiskDirectly calls through Win32API, for Linux/Mono runs: CreateFile, WriteFile,
   GetDiskFreeSpace and CloseHandle, mapped here by DALMELIO.Core.dll.config. Files are opened and
   written for real with POSIX calls; a handle is the file descriptor. Names come in as UTF-16. */
#include <stdint.h>
#include <stdlib.h>
#include <fcntl.h>
#include <unistd.h>
#include <sys/statvfs.h>

#define GENERIC_READ 0x80000000u
#define GENERIC_WRITE 0x40000000u
#define INVALID_HANDLE_VALUE ((intptr_t)-1)

/* UTF-16 to a new UTF-8 string, surrogate pairs joined. */
static char *to_utf8(const uint16_t *w)
{
    size_t n = 0;
    while (w[n]) n++;
    char *s = malloc(n * 3 + 1), *p = s;
    for (size_t i = 0; i < n; i++)
    {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n)
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        if (c < 0x80) *p++ = (char)c;
        else if (c < 0x800) { *p++ = (char)(0xC0 | c >> 6); *p++ = (char)(0x80 | (c & 0x3F)); }
        else if (c < 0x10000) { *p++ = (char)(0xE0 | c >> 12); *p++ = (char)(0x80 | (c >> 6 & 0x3F)); *p++ = (char)(0x80 | (c & 0x3F)); }
        else { *p++ = (char)(0xF0 | c >> 18); *p++ = (char)(0x80 | (c >> 12 & 0x3F)); *p++ = (char)(0x80 | (c >> 6 & 0x3F)); *p++ = (char)(0x80 | (c & 0x3F)); }
    }
    *p = 0;
    return s;
}

/* Dispositions 1 to 5: create new, create always, open existing, open always, truncate existing. */
intptr_t K32_CreateFile(const uint16_t *name, uint32_t access, uint32_t share, void *security,
                        uint32_t disposition, uint32_t flags, void *templateFile)
{
    static const int creation[] = { 0, O_CREAT | O_EXCL, O_CREAT | O_TRUNC, 0, O_CREAT, O_TRUNC };
    (void)share; (void)security; (void)flags; (void)templateFile;
    if (disposition < 1 || disposition > 5) return INVALID_HANDLE_VALUE;
    int mode = (access & GENERIC_WRITE) ? ((access & GENERIC_READ) ? O_RDWR : O_WRONLY) : O_RDONLY;
    char *path = to_utf8(name);
    int fd = open(path, mode | creation[disposition], 0666);
    free(path);
    return fd < 0 ? INVALID_HANDLE_VALUE : fd;
}

int32_t K32_WriteFile(intptr_t file, const uint8_t *buffer, int32_t count, int32_t *written, void *overlapped)
{
    (void)overlapped;
    *written = 0;
    while (*written < count)
    {
        ssize_t n = write((int)file, buffer + *written, (size_t)(count - *written));
        if (n < 0) return 0;
        *written += (int32_t)n;
    }
    return 1;
}

int32_t K32_CloseHandle(intptr_t handle)
{
    return close((int)handle) == 0;
}

/* Sectors of 512 bytes; a cluster is the file system's fragment. */
int32_t K32_GetDiskFreeSpace(const uint16_t *root, int32_t *sectorsPerCluster, int32_t *bytesPerSector,
                             int32_t *freeClusters, int32_t *totalClusters)
{
    struct statvfs st;
    char *path = to_utf8(root);
    int ok = statvfs(path, &st) == 0;
    free(path);
    if (!ok) return 0;
    *bytesPerSector = 512;
    *sectorsPerCluster = (int32_t)(st.f_frsize / 512 ? st.f_frsize / 512 : 1);
    *freeClusters = st.f_bavail > INT32_MAX ? INT32_MAX : (int32_t)st.f_bavail;
    *totalClusters = st.f_blocks > INT32_MAX ? INT32_MAX : (int32_t)st.f_blocks;
    return 1;
}
