namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// The Windows system colours a colour entry can follow. Each value is its COLOR_ index plus
    /// one, so None is zero.
    /// </summary>
    public enum SystemColor
    {
        None = 0,
        ScrollBar = 1,
        Background = 2,
        ActiveCaption = 3,
        InactiveCaption = 4,
        Menu = 5,
        Window = 6,
        WindowFrame = 7,
        MenuText = 8,
        WindowText = 9,
        CaptionText = 10,
        ActiveBorder = 11,
        InactiveBorder = 12,
        AppWorkspace = 13,
        Highlight = 14,
        HighlightText = 15,
        ButtonFace = 16,
        ButtonShadow = 17,
        GrayText = 18,
        ButtonText = 19,
        InactiveCaptionText = 20,
        ButtonHighlight = 21,
        ThreeDDarkShadow = 22,
        ThreeDLight = 23,
        InfoText = 24,
        InfoBackground = 25,
        HotLight = 27,
        GradientActiveCaption = 28,
        GradientInactiveCaption = 29,
        MenuHighlight = 30,
        MenuBar = 31
    }
}
