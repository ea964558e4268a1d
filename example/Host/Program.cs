using System;

namespace meldenex.example {
    // Plays Unity's part: makes the scene, starts the game and runs its frames.
    public static class Program {
        public static void Main(string[] args) {
            throw new NotImplementedException();
        }
    }
}
