namespace Quest.Tuning.Common.Business
{
    /// <summary>
    /// Shows context help; the program that uses the library hands it in.
    /// </summary>
    public interface IHelpExecuter
    {
        string GetHelpFilePath();

        void ShowContextHelp(string aFile, string aTopicId);
    }
}
