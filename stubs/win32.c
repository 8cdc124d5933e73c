/* Stand-in for the Windows shell (shell32.dll, user32.dll), so that TTFA.Win32 runs under Mono on Linux.
   Only the calls TTFA.Win32 declares. Built by gcc into libshell32.so and libuser32.so (see README.md). */
#define _GNU_SOURCE
#include <ctype.h>
#include <dirent.h>
#include <errno.h>
#include <fcntl.h>
#include <ftw.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/sendfile.h>
#include <sys/stat.h>
#include <unistd.h>

typedef struct { void *hIcon; int iIcon; unsigned dwAttributes; char szDisplayName[260]; char szTypeName[80]; } SHFILEINFO;
typedef struct { void *hWnd; int wFunc; const char *pFrom; const char *pTo; short fFlags; int fAnyOperationsAborted; void *hNameMappings; const char *lpszProgressTitle; } SHFILEOPSTRUCT;
typedef struct IMalloc { void **lpVtbl; } IMalloc;
enum { SHGFI_PIDL = 0x0008, SHGFI_ICON = 0x0100 };
enum { FO_MOVE = 1, FO_COPY, FO_DELETE, FO_RENAME };

/* システムイメージリストの代わり: ファイルの種類ごとに一つの番号 */
static char **types;
static int typeCount;
/* アイコンハンドルは空いている一番小さい番号 */
static char *icons;
static int iconCount;

void *SHGetFileInfo(const char *path, unsigned attributes, SHFILEINFO *info, unsigned size, unsigned flags)
{
	char type[260] = "";
	if (flags & SHGFI_PIDL)
		snprintf(type, sizeof type, "::%d", *(const int *)path);
	else
	{
		const char *name = path + strlen(path);
		while (name > path && name[-1] != '/' && name[-1] != '\\')
			name--;
		const char *ext = strrchr(name, '.');
		for (int i = 0; ext && ext[i] && i < (int)sizeof type - 1; i++)
			type[i] = tolower((unsigned char)ext[i]);
	}
	for (info->iIcon = 0; info->iIcon < typeCount && strcmp(types[info->iIcon], type) != 0; info->iIcon++)
		;
	if (info->iIcon == typeCount)
	{
		types = realloc(types, (typeCount + 1) * sizeof(char *));
		types[typeCount++] = strdup(type);
	}
	info->hIcon = NULL;
	if (flags & SHGFI_ICON)
	{
		int i = 0;
		while (i < iconCount && icons[i])
			i++;
		if (i == iconCount)
			icons = realloc(icons, ++iconCount);
		icons[i] = 1;
		info->hIcon = (void *)(long)(i + 1);
	}
	return (void *)1;
}

int DestroyIcon(void *icon)
{
	long i = (long)icon - 1;
	if (i < 0 || i >= iconCount || !icons[i])
		return 0;
	icons[i] = 0;
	return 1;
}

/* PIDLはフォルダーの番号を持つメモリ */
int SHGetSpecialFolderLocation(void *owner, int folder, void **pidl)
{
	int *p = malloc(sizeof(int));
	*p = folder;
	*pidl = p;
	return 0;
}

/* IUnknown {00000000-0000-0000-C000-000000000046} と IMalloc {00000002-...} だけ */
static int QueryInterface(IMalloc *self, const unsigned char *iid, void **ppv)
{
	int known = (iid[0] == 0 || iid[0] == 2) && memcmp(iid + 1, "\0\0\0\0\0\0\0\xC0\0\0\0\0\0\0\x46", 15) == 0;
	*ppv = known ? self : NULL;
	return known ? 0 : (int)0x80004002;
}
static unsigned AddRef(IMalloc *self) { return 1; }
static unsigned Release(IMalloc *self) { return 1; }
static void Free(IMalloc *self, void *pv) { free(pv); }
/* Alloc, Reallocは呼ばれない */
static void *mallocVtbl[] = { QueryInterface, AddRef, Release, NULL, NULL, Free };
static IMalloc shellMalloc = { mallocVtbl };

int SHGetMalloc(IMalloc **malloc)
{
	*malloc = &shellMalloc;
	return 0;
}

static int CopyPath(const char *from, const char *to)
{
	struct stat st;
	if (stat(from, &st) != 0)
		return -1;
	if (S_ISDIR(st.st_mode))
	{
		DIR *dir = opendir(from);
		struct dirent *e;
		int ret = (dir && mkdir(to, st.st_mode) == 0) ? 0 : -1;
		while (ret == 0 && (e = readdir(dir)) != NULL)
		{
			char f[4096], t[4096];
			snprintf(f, sizeof f, "%s/%s", from, e->d_name);
			snprintf(t, sizeof t, "%s/%s", to, e->d_name);
			if (strcmp(e->d_name, ".") != 0 && strcmp(e->d_name, "..") != 0)
				ret = CopyPath(f, t);
		}
		if (dir)
			closedir(dir);
		return ret;
	}
	int in = open(from, O_RDONLY), out = open(to, O_WRONLY | O_CREAT | O_TRUNC, st.st_mode);
	ssize_t n = -1;
	while (in >= 0 && out >= 0 && (n = sendfile(out, in, NULL, 1 << 30)) > 0)
		;
	close(in);
	return (close(out) == 0 && n == 0) ? 0 : -1;
}

static int RemoveEntry(const char *path, const struct stat *st, int type, struct FTW *ftw)
{
	return remove(path);
}

/* pFromの各パスをpTo(フォルダーなら、その中)へ */
int SHFileOperation(SHFILEOPSTRUCT *op)
{
	int failed = 0;
	for (const char *from = op->pFrom; *from; from += strlen(from) + 1)
	{
		char to[4096];
		struct stat st;
		const char *name = strrchr(from, '/');
		if (op->pTo && op->wFunc != FO_RENAME && stat(op->pTo, &st) == 0 && S_ISDIR(st.st_mode))
			snprintf(to, sizeof to, "%s/%s", op->pTo, name ? name + 1 : from);
		else
			snprintf(to, sizeof to, "%s", op->pTo ? op->pTo : "");
		int ret = -1;
		if (op->wFunc == FO_COPY)
			ret = CopyPath(from, to);
		else if (op->wFunc == FO_MOVE || op->wFunc == FO_RENAME)
		{
			ret = rename(from, to);
			if (ret != 0 && errno == EXDEV)
				ret = CopyPath(from, to) == 0 ? nftw(from, RemoveEntry, 16, FTW_DEPTH | FTW_PHYS) : -1;
		}
		else if (op->wFunc == FO_DELETE)
			ret = nftw(from, RemoveEntry, 16, FTW_DEPTH | FTW_PHYS);
		failed |= ret != 0;
	}
	return failed;
}

/* Monoのリストビューには受け取るネイティブウィンドウが無い */
int SendMessage(void *hWnd, int msg, int wParam, void *lParam)
{
	return 0;
}
