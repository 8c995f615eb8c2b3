/*
 * An option's uninstall library, as kit.dll's stand-in calls it: on uninstall (action 2) it runs the
 * option's uninstall.sh beside the library and returns its exit status.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

int OptionAction(int action, const char *newKrc, const char *oldKrc)
{
	Dl_info info;
	char command[4096];

	if (action != 2 || !dladdr((void *)OptionAction, &info))
		return -1;
	snprintf(command, sizeof command, "sh \"%.*s/uninstall.sh\"",
		(int)(strrchr(info.dli_fname, '/') - info.dli_fname), info.dli_fname);
	return system(command);
}
