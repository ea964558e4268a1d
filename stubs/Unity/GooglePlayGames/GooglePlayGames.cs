// Stand-in for the Google Play Games plugin (not available here): sign-in goes through UnityEngine.Social, so these namespaces only have to exist.
namespace GooglePlayGames {
    // Placeholder standing in for the plugin's platform class.
    internal class PlayGamesPlatform {
    }
}

namespace GooglePlayGames.BasicApi {
    // Placeholder standing in for the plugin's client configuration.
    internal class PlayGamesClientConfiguration {
    }
}
