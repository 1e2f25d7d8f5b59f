namespace BrinoRen.Controls
{
    /// <summary>
    /// Side of a picker on which its image is drawn.
    /// </summary>
    public enum ImageAlignment
    {
        Left,
        Right
    }
}
