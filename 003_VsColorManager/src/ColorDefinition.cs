namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// A named colour that every theme gives a value to.
    /// </summary>
    public class ColorDefinition
    {
        public ColorDefinition(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
