namespace com.torvinex.pangolin
{
    /// <summary>The content of a tab, told when its tab is shown and hidden.</summary>
    public interface ITabContent
    {
        void TabContentActivated();
        void TabContentDisabled();
    }
}
