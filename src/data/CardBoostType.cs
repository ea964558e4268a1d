/*
 * Lists the card boost effects, from Production at 0 to AreaProduction at 20; inserting a member
 * in the middle renumbers every member after it.
 */
namespace meldenex.data {
    public enum CardBoostType {
        Production,
        CoinBoost,
        ResourcesIncrease,
        Level,
        Storage,
        DecreaseCost,
        DecreaseTime,
        ResourcesReplenish,
        ResourcesUnlimited,
        TechEarner,
        Speed,
        Teleport,
        Materials,
        UpdateTech,
        Time,
        Colonists,
        QuestReward,
        QuestsXP,
        QuestRequirements,
        AreaCoins,
        AreaProduction
    }
}
