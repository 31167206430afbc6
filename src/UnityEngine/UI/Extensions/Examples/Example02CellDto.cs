namespace UnityEngine.UI.Extensions.Examples
{
    /// <summary>
    /// A Cell's sample data for Example02.
    /// </summary>
    public class Example02CellDto
    {
        public string Message;
    }
}
