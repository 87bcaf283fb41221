/*
 * Stand-in for the phone's aygshell.dll (Windows Mobile): the vibrator, which this machine does
 * not have. Sys/Vibration.cs calls it through DllImport; the build compiles it with gcc into
 * libaygshell.so beside the framework assembly. The call prints one line to stderr.
 */
#include <stdio.h>

int Vibrate(unsigned int notes, void *pattern, unsigned int repeat, unsigned int timeout)
{
    fprintf(stderr, "aygshell: Vibrate %u\n", timeout);
    return 0;
}
