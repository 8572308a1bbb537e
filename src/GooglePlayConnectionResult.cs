/// <summary>
/// Wraps a connection result code and a resolution flag; IsSuccess is true only for SUCCESS.
/// </summary>
public class GooglePlayConnectionResult
{
    public GooglePlayConnectionResultCode code;

    public bool HasResolution;

    //
    // Properties
    //
    public bool IsSuccess
    {
        get
        {
            return this.code == GooglePlayConnectionResultCode.SUCCESS;
        }
    }

}
