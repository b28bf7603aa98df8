/*
 * Stand-in for the Windows profile functions of kernel32, GetPrivateProfileString and
 * WritePrivateProfileString, so that TIni (src/TIniFile/TIni.cs) reads and writes ini files under
 * Mono. Built as libkernel32.so by src/dorronor.csproj; Mono loads it from the folder of the
 * assembly that imports "kernel32".
 *
 * The file is plain text of "[section]" and "key=value" lines; names match whatever their case,
 * blanks around names and values don't count, and other lines are kept as they are. Each call
 * reads the file afresh; a missing file reads as empty.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* One line of the file, with the section or key name and the value it holds. */
typedef struct
{
    const char *text;   /* the line without its line break */
    int isSection;      /* 1 for a "[section]" line */
    const char *name;   /* section or key name; NULL for any other line */
    size_t nameLen;
    const char *value;  /* value of a key line */
    size_t valueLen;
} IniLine;

typedef struct
{
    char *data;
    IniLine *lines;
    int count;
} IniFile;

/* Cuts the blanks off both ends of pText..pText+*prLen. */
static const char *Trim(const char *pText, size_t *prLen)
{
    while (*prLen > 0 && isspace((unsigned char)pText[0]))
    {
        pText++;
        (*prLen)--;
    }
    while (*prLen > 0 && isspace((unsigned char)pText[*prLen - 1]))
        (*prLen)--;
    return pText;
}

static void ParseLine(IniLine *pLine)
{
    size_t len = strlen(pLine->text);
    const char *text = Trim(pLine->text, &len);
    const char *close = len > 0 && text[0] == '[' ? memchr(text, ']', len) : NULL;
    const char *equal = memchr(text, '=', len);

    pLine->isSection = close != NULL;
    pLine->name = NULL;
    if (close != NULL)
    {
        pLine->nameLen = close - text - 1;
        pLine->name = Trim(text + 1, &pLine->nameLen);
    }
    else if (equal != NULL && equal > text && text[0] != ';')
    {
        pLine->nameLen = equal - text;
        pLine->name = Trim(text, &pLine->nameLen);
        pLine->valueLen = text + len - equal - 1;
        pLine->value = Trim(equal + 1, &pLine->valueLen);
    }
}

/* Reads the file into lines; a file that can't be opened gives none. */
static void ReadIni(const char *pFile, IniFile *prIni)
{
    FILE *f = pFile != NULL ? fopen(pFile, "rb") : NULL;
    long size = 0;
    char *next;

    prIni->count = 0;
    if (f != NULL && fseek(f, 0, SEEK_END) == 0)
        size = ftell(f);
    if (size < 0)
        size = 0;
    prIni->data = malloc(size + 1);
    if (f != NULL)
    {
        rewind(f);
        size = fread(prIni->data, 1, size, f);
        fclose(f);
    }
    prIni->data[size] = '\0';
    for (next = prIni->data; (next = strchr(next, '\n')) != NULL; next++)
        prIni->count++;
    prIni->lines = malloc((prIni->count + 1) * sizeof(IniLine));
    prIni->count = 0;
    for (next = prIni->data; *next != '\0'; )
    {
        char *end = strchr(next, '\n');
        if (end != NULL)
            *end = '\0';
        if (end != NULL && end > next && end[-1] == '\r')
            end[-1] = '\0';
        prIni->lines[prIni->count].text = next;
        ParseLine(&prIni->lines[prIni->count++]);
        next = end != NULL ? end + 1 : next + strlen(next);
    }
}

static void FreeIni(IniFile *pIni)
{
    free(pIni->lines);
    free(pIni->data);
}

static int NameIs(const IniLine *pLine, const char *pName)
{
    return pLine->name != NULL && strlen(pName) == pLine->nameLen
        && strncasecmp(pLine->name, pName, pLine->nameLen) == 0;
}

/* Index of the section's "[section]" line, or -1. */
static int FindSection(const IniFile *pIni, const char *pSection)
{
    int i;
    for (i = 0; i < pIni->count; i++)
        if (pIni->lines[i].isSection && NameIs(&pIni->lines[i], pSection))
            return i;
    return -1;
}

/* Index after the last line of the section that starts at pSection. */
static int SectionEnd(const IniFile *pIni, int pSection)
{
    int i = pSection + 1;
    if (pSection < 0)
        return -1;
    while (i < pIni->count && !pIni->lines[i].isSection)
        i++;
    return i;
}

/* Index of the key's line within the section, or -1. */
static int FindKey(const IniFile *pIni, int pSection, const char *pKey)
{
    int i, end = SectionEnd(pIni, pSection);
    for (i = pSection + 1; i < end; i++)
        if (NameIs(&pIni->lines[i], pKey))
            return i;
    return -1;
}

/*
 * Copies the value of pKey in pSection, or pDefault where there is none. A null pKey copies the
 * key names of the section, and a null pSection the section names, each followed by '\0' and the
 * list by one more '\0'. What doesn't fit pBufferLen is cut. Returns the bytes copied, without
 * the final '\0'.
 */
int GetPrivateProfileString(const char *pSection, const char *pKey, const char *pDefault,
    char *prReturn, int pBufferLen, const char *pFile)
{
    IniFile ini;
    int count = 0;
    int section, i, end;

    if (prReturn == NULL || pBufferLen < 1)
        return 0;
    ReadIni(pFile, &ini);
    section = pSection != NULL ? FindSection(&ini, pSection) : -1;
    if (pSection == NULL || pKey == NULL)
    {
        int cut = 0;
        end = pSection == NULL ? ini.count : SectionEnd(&ini, section);
        for (i = pSection == NULL ? 0 : section + 1; i < end && !cut; i++)
        {
            const IniLine *line = &ini.lines[i];
            int room = pBufferLen - 2 - count;
            if (line->name == NULL || line->isSection != (pSection == NULL))
                continue;
            /* each name with its '\0' must leave room for the list's final '\0' */
            cut = (int)line->nameLen > room;
            if (cut && room > 0)
                memcpy(prReturn + count, line->name, room);
            else if (!cut)
            {
                memcpy(prReturn + count, line->name, line->nameLen);
                count += line->nameLen;
                prReturn[count++] = '\0';
            }
        }
        if (cut && pBufferLen >= 2)
        {
            /* a cut list ends in two '\0' at the end of the buffer */
            count = pBufferLen - 2;
            prReturn[count + 1] = '\0';
        }
        prReturn[count] = '\0';
    }
    else
    {
        const char *value = pDefault != NULL ? pDefault : "";
        size_t len = strlen(value);
        int key = section >= 0 ? FindKey(&ini, section, pKey) : -1;
        if (key >= 0)
        {
            value = ini.lines[key].value;
            len = ini.lines[key].valueLen;
        }
        count = (int)len < pBufferLen - 1 ? (int)len : pBufferLen - 1;
        memcpy(prReturn, value, count);
        prReturn[count] = '\0';
    }
    FreeIni(&ini);
    return count;
}

/*
 * Sets pKey in pSection to pValue, adding the key, the section and the file where they are
 * missing. A null pValue removes the key; a null pKey removes the section with its keys.
 * Returns non-zero on success, 0 where the file can't be written.
 */
int WritePrivateProfileString(const char *pSection, const char *pKey, const char *pValue,
    const char *pFile)
{
    IniFile ini;
    FILE *f;
    int section, end, key = -1, last, i, ok;

    if (pSection == NULL || pFile == NULL)
        return 0;
    ReadIni(pFile, &ini);
    section = FindSection(&ini, pSection);
    end = SectionEnd(&ini, section);
    if (section >= 0 && pKey != NULL)
        key = FindKey(&ini, section, pKey);
    if ((pKey == NULL || pValue == NULL) && (section < 0 || (pKey != NULL && key < 0)))
    {
        /* nothing to remove */
        FreeIni(&ini);
        return 1;
    }
    /* a new key goes after the last line of its section that isn't blank */
    for (last = end - 1; last > section && ini.lines[last].text[strspn(ini.lines[last].text, " \t")] == '\0'; last--)
        ;
    f = fopen(pFile, "w");
    if (f == NULL)
    {
        FreeIni(&ini);
        return 0;
    }
    for (i = 0; i < ini.count; i++)
    {
        if (pKey == NULL && i >= section && i < end)
            continue;
        if (i != key)
            fprintf(f, "%s\n", ini.lines[i].text);
        else if (pValue != NULL)
            fprintf(f, "%s=%s\n", pKey, pValue);
        if (i == last && key < 0 && pKey != NULL)
            fprintf(f, "%s=%s\n", pKey, pValue);
    }
    if (section < 0)
        fprintf(f, "[%s]\n%s=%s\n", pSection, pKey, pValue);
    ok = fclose(f) == 0;
    FreeIni(&ini);
    return ok;
}
