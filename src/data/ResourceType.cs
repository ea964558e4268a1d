namespace meldenex.data {
    public enum ResourceType {
        NULL,
        RawWood,
        CopperOre,
        Coal,
        Water,
        Limestone,
        TinOre,
        Sulfur,
        IronOre,
        CrudeOil,
        Quartz,
        GalenaOre,
        Gold,
        Engineer,
        Passenger,
        Rocket,
        Freighter
    }
}
