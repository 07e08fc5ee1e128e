namespace nasubycomm
{
    /// <summary>
    /// Width and height.
    /// </summary>
    public class clsWh
    {
        public int w = 0;
        public int h = 0;
    }
}
