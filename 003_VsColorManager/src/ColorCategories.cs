namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// The categories of stock themes; a stock theme's qualified name starts with its category.
    /// </summary>
    public enum ColorCategories
    {
        Standard2010
    }
}
