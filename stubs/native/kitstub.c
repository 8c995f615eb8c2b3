/*
 * Stand-in for kit.dll, the controller's piece that has an option's own library act on itself.
 * CallOptionDll loads the library named by dll and calls its exported entry
 *     int OptionAction(int action, const char *newKrc, const char *oldKrc)
 * with the action code (2 = uninstall); it returns the entry's result, or -1 when the library or
 * the entry cannot be loaded. Mapped by the <dllmap> in InstallTech.dll.config.
 */
#include <dlfcn.h>
#include <stddef.h>

typedef int (*OptionActionEntry)(int action, const char *newKrc, const char *oldKrc);

int CallOptionDll(const char *dll, int action, const char *newKrc, const char *oldKrc)
{
	void *library = dlopen(dll, RTLD_NOW | RTLD_LOCAL);
	OptionActionEntry entry;
	int result = -1;

	if (library == NULL)
		return -1;
	entry = (OptionActionEntry)dlsym(library, "OptionAction");
	if (entry != NULL)
		result = entry(action, newKrc, oldKrc);
	dlclose(library);
	return result;
}
