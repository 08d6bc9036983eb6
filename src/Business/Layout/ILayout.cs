namespace Quest.Tuning.Common.Business.Layout
{
    /// <summary>
    /// A part of the screen whose layout is saved, loaded and reset.
    /// </summary>
    public interface ILayout
    {
        bool IsLoadedLayout { get; }

        string CustomLayoutName { get; set; }

        bool IsSupportedModule(TBaseCommon.ProductModule aModule);

        void SaveLayout();

        void LoadLayout();

        void RestoreLayout();
    }
}
