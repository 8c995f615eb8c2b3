/*
 * Stand-in for KERNEL32.DLL's profile API, which Mono does not have: GetPrivateProfileStringA as
 * IniFile.ReadString calls it. It reads a key of an INI file as Windows does: sections and keys
 * regardless of case, blanks around them ignored, the default when the key is missing; it returns
 * the count of characters copied. Mapped by the <dllmap> in InstallTech.dll.config.
 */
#include <ctype.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>

static char *Trim(char *text)
{
	char *end;
	while (isspace((unsigned char)*text))
		text++;
	end = text + strlen(text);
	while (end > text && isspace((unsigned char)end[-1]))
		*--end = '\0';
	return text;
}

/* Copies as much as fits, always null terminated, and returns the count copied. */
static int CopyValue(const char *value, char *buffer, int size)
{
	int count = (int)strlen(value);
	if (size <= 0)
		return 0;
	if (count > size - 1)
		count = size - 1;
	memcpy(buffer, value, count);
	buffer[count] = '\0';
	return count;
}

int GetPrivateProfileStringA(const char *section, const char *key, const char *defaultValue,
	char *buffer, int size, const char *fileName)
{
	char line[4096];
	int inSection = 0;
	FILE *file = (section != NULL && key != NULL) ? fopen(fileName, "r") : NULL;

	if (file != NULL)
	{
		while (fgets(line, sizeof line, file) != NULL)
		{
			char *text = Trim(line);
			char *separator;
			if (*text == '[')
			{
				char *close = strchr(text, ']');
				if (close != NULL)
					*close = '\0';
				inSection = strcasecmp(Trim(text + 1), section) == 0;
			}
			else if (inSection && (separator = strchr(text, '=')) != NULL)
			{
				*separator = '\0';
				if (strcasecmp(Trim(text), key) == 0)
				{
					fclose(file);
					return CopyValue(Trim(separator + 1), buffer, size);
				}
			}
		}
		fclose(file);
	}
	return CopyValue(defaultValue != NULL ? defaultValue : "", buffer, size);
}
