// Stand-in for the Android Native Audio plug-in.
public static class AndroidNativeAudio
{
    // Plays a sound on the device's own audio; there is no device here, so it does nothing.
    public static void play(int fileID, float leftVolume, float rightVolume, int priority, int loop, float rate)
    {
    }
}
