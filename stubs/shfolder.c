/*
 * Stand-in for Windows' shfolder.dll off Windows, built with gcc into libshfolder.so beside the
 * program, where ShortcutHelper's DllImport("shfolder.dll") finds it. SHGetFolderPath answers
 * the all-users desktop (CSIDL_COMMON_DESKTOPDIRECTORY) as $PUBLIC/Desktop, PUBLIC being Windows'
 * own variable for the public profile. With PUBLIC unset, or for any other folder, it fails with
 * an empty path.
 */
#include <stdio.h>
#include <stdlib.h>

#define MAX_PATH 260
#define CSIDL_COMMON_DESKTOPDIRECTORY 0x0019
#define S_OK 0
#define E_FAIL ((int)0x80004005)

int SHGetFolderPath(void *hwndOwner, int nFolder, void *hToken, int dwFlags, char *pszPath)
{
    const char *pub = getenv("PUBLIC");
    (void)hwndOwner;
    (void)hToken;
    (void)dwFlags;
    pszPath[0] = '\0';
    if ((nFolder & 0xff) != CSIDL_COMMON_DESKTOPDIRECTORY || pub == NULL || pub[0] == '\0')
        return E_FAIL;
    if (snprintf(pszPath, MAX_PATH, "%s/Desktop", pub) >= MAX_PATH)
    {
        pszPath[0] = '\0';
        return E_FAIL;
    }
    return S_OK;
}
