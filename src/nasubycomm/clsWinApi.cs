namespace nasubycomm
{
    /// <summary>
    /// Windows API (no member is called by netSearch).
    /// </summary>
    public class clsWinApi
    {
    }
}
