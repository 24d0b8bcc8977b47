// Stand-in for the HeneGames.DialogueSystem namespace (HeneGames dialogue package): imported by two
// files, nothing of it is used, so one empty type makes the namespace exist.
namespace HeneGames.DialogueSystem
{
    public static class HeneGamesPlaceholder { }
}
