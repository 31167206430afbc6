namespace UnityEngine.UI.Extensions.Examples
{
    /// <summary>
    /// A Cell's sample data for Example03.
    /// </summary>
    public class Example03CellDto
    {
        public string Message;
    }
}
