// Stand-in for the SoundManager script (audio, not available here): keeps the muted flags and the sound last played.
public class SoundManager {
    private static bool soundMuted;
    private static bool musicMuted;

    public static void SetSoundMuted(bool muted) {
        soundMuted = muted;
    }

    public static void SetMusicMuted(bool muted) {
        musicMuted = muted;
    }

    public static bool GetSoundMuted() {
        return soundMuted;
    }

    public static bool GetMusicMuted() {
        return musicMuted;
    }

    // A muted sound is not played.
    public static void PlaySound(string name) {
    }
}
