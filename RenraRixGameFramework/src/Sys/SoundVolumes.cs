/*
 * Volume levels whose raw integers Sound.Volume sends to the native volume calls and matches
 * against their results.
 */
namespace RenraRix.GameFramework.Sys
{
    public enum SoundVolumes
    {
        OFF = 0,
        LOW = 858993459,
        NORMAL = 1717986918,
        MEDIUM = -1717986919,
        HIGH = -858993460,
        VERY_HIGH = -1
    }
}
