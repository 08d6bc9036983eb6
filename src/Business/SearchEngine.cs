namespace Quest.Tuning.Common.Business
{
    /// <summary>
    /// The search menu names an engine by its first names; the search icons by the second ones,
    /// which stand for the same engines.
    /// </summary>
    public enum SearchEngine
    {
        Google,
        ToadWorld,
        SQLOptimizer,
        Help,
        GoogleSearch = Google,
        CommunityWikis = SQLOptimizer,
        OrcleBook = Help
    }
}
