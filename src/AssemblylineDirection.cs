/// <summary>
/// Which way a line's blocks ride: Up to higher local y, Down to lower.
/// </summary>
public enum AssemblylineDirection
{
    Up,
    Down
}
