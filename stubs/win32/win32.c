/* Stand-in for the Windows libraries the program calls (shell32, user32, winmm, powrprof,
 * advapi32, kernel32), mapped by the <dllmap> lines in src/App.config and built by
 * src/App.Ui.csproj into the output folder as libwin32stand.so.
 * Only the called entry points. Sound, flash and power requests are printed to stderr and
 * change nothing on the machine; SHGetFileInfo gives the type name from the extension and no icon. */
#include <stdio.h>
#include <string.h>
#include <ctype.h>
#include <stdint.h>

#define SHGFI_TYPENAME 0x400

typedef struct {
	void *icon;
	int icon_index;
	unsigned attributes;
	char display_name[260];
	char type_name[80];
} shell_file_info;

/* Like Windows for a type with no registered name: "ZIP File", or "File" with no extension. */
void *SHGetFileInfo(const char *path, unsigned attributes, shell_file_info *info, unsigned size, unsigned flags)
{
	const char *dot = path ? strrchr(path, '.') : NULL;
	const char *slash = path ? strrchr(path, '/') : NULL;
	size_t i, n = 0;
	memset(info, 0, sizeof *info);
	if (!(flags & SHGFI_TYPENAME))
		return (void *)1;
	if (dot && (!slash || dot > slash) && dot[1]) {
		for (i = 1; dot[i] && n < sizeof info->type_name - 6; i++)
			info->type_name[n++] = (char)toupper((unsigned char)dot[i]);
		info->type_name[n++] = ' ';
	}
	strcpy(info->type_name + n, "File");
	return (void *)1;
}

int DestroyIcon(void *icon) { return 1; }

int PlaySound(const char *sound, void *module, unsigned flags)
{
	fprintf(stderr, "win32 stand-in: PlaySound(\"%s\", flags 0x%x): not played\n", sound ? sound : "", flags);
	return 1;
}

int FlashWindow(intptr_t window, int invert)
{
	fprintf(stderr, "win32 stand-in: FlashWindow(window 0x%lx, invert %d)\n", (long)window, invert);
	return 1;
}

int ExitWindowsEx(unsigned flags, unsigned reason)
{
	const char *what = (flags & 2) ? "reboot" : (flags & 1) ? "shut down" : "log off";
	fprintf(stderr, "win32 stand-in: ExitWindowsEx(flags 0x%x = %s%s): nothing done\n", flags, what, (flags & 4) ? ", forced" : "");
	return 1;
}

int LockWorkStation(void)
{
	fprintf(stderr, "win32 stand-in: LockWorkStation(): nothing done\n");
	return 1;
}

int SetSuspendState(int hibernate, int force, int disable_wake)
{
	fprintf(stderr, "win32 stand-in: SetSuspendState(%s%s): nothing done\n", hibernate ? "hibernate" : "standby", force ? ", forced" : "");
	return 1;
}

int OpenProcessToken(void *process, unsigned access, void **token) { *token = (void *)1; return 1; }
int LookupPrivilegeValue(const char *system, const char *name, int64_t *luid) { *luid = 0; return 1; }
int AdjustTokenPrivileges(void *token, int disable_all, void *state, unsigned length, void *previous, void *return_length) { return 1; }
int CloseHandle(void *handle) { return 1; }
