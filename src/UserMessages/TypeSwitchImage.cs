namespace UserMessages
{
    /// <summary>
    /// How a dialog marks its buttons: by trigger sprite, by trigger colour, or both.
    /// </summary>
    public enum TypeSwitchImage
    {
        Sprite,
        Color,
        SpriteAndColor,
    }
}
