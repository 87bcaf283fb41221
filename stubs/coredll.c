/*
 * Stand-in for the phone's coredll.dll (Windows Mobile), which cannot be had on this machine.
 * It covers only the calls the framework makes through DllImport (Sys/Sound.cs and
 * Sys/DeviceControl.cs). Each call prints one line to stderr naming itself and its argument.
 * The build compiles it with gcc into libcoredll.so beside the framework assembly.
 */
#include <stdio.h>
#include <string.h>
#include <unistd.h>

/* waveOut volume: low word left channel, high word right; full volume at first. */
static int volume = -1;

/* The display orientation that ChangeDisplaySettingsEx sets and, with CDS_TEST, gives back. */
static int orientation = 0;

#define DM_DISPLAYORIENTATION 0x800000
#define CDS_TEST 2

/* DEVMODE as Sys/DeviceControl.cs marshals it: both names as 32 one-byte characters. */
struct devmode
{
    char deviceName[32];
    short specVersion, driverVersion, size, driverExtra;
    int fields;
    short printerFields[13];
    char formName[32];
    short logPixels;
    int bitsPerPel, pelsWidth, pelsHeight, displayFlags, displayFrequency, displayOrientation;
};

/* TRUE when the named sound file exists; the phone's backslashes are read as slashes. */
int PlaySound(const char *sound, void *module, int flags)
{
    char path[4096];
    size_t i;
    if (sound == NULL)
    {
        fprintf(stderr, "coredll: PlaySound (null)\n");
        return 0;
    }
    strncpy(path, sound, sizeof(path) - 1);
    path[sizeof(path) - 1] = '\0';
    for (i = 0; path[i] != '\0'; i++)
        if (path[i] == '\\')
            path[i] = '/';
    fprintf(stderr, "coredll: PlaySound %s\n", path);
    return access(path, F_OK) == 0;
}

int waveOutSetVolume(void *device, int value)
{
    fprintf(stderr, "coredll: waveOutSetVolume %d\n", value);
    volume = value;
    return 0;
}

int waveOutGetVolume(void *device, int *value)
{
    fprintf(stderr, "coredll: waveOutGetVolume %d\n", volume);
    if (value != NULL)
        *value = volume;
    return 0;
}

void SystemIdleTimerReset(void)
{
    fprintf(stderr, "coredll: SystemIdleTimerReset\n");
}

int ChangeDisplaySettingsEx(const char *device, struct devmode *devmode, void *window, int flags, void *param)
{
    fprintf(stderr, "coredll: ChangeDisplaySettingsEx %d\n", flags);
    if (devmode != NULL && (devmode->fields & DM_DISPLAYORIENTATION))
    {
        if (flags & CDS_TEST)
            devmode->displayOrientation = orientation;
        else
            orientation = devmode->displayOrientation;
    }
    return 0;
}

int SetSystemPowerState(const char *state, int flags, int options)
{
    fprintf(stderr, "coredll: SetSystemPowerState %d\n", flags);
    return 0;
}
