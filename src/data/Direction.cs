namespace meldenex.data {
    // hex directions, values 0..5 (Map loops over them); the opposite of each is 3 steps away
    public enum Direction : byte {
        N,
        NE,
        E,
        S,
        SW,
        W
    }
}
