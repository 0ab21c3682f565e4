namespace RenmeRa.Forms
{
    /// <summary>
    /// How OrientedTextLabel lays out its text: along an arc, around a circle, or rotated.
    /// Declared here so that it wins over System.Windows.Forms.Orientation.
    /// </summary>
    public enum Orientation
    {
        Circle = 0,
        Arc,
        Rotate,
    }

    /// <summary>
    /// Direction in which OrientedTextLabel draws along an arc or a circle.
    /// </summary>
    public enum Direction
    {
        Clockwise = 0,
        AntiClockwise,
    }
}
