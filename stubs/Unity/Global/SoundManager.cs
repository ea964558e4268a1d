// Stand-in for the SoundManager script (audio, not available here): keeps the muted flags; a sound has nothing to play on.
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

    // No audio device here: nothing to play.
    public static void PlaySound(string name) {
    }
}
