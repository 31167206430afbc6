/*
 * Holds the text for one Example01 entry, filled as "Cell i".
 */
namespace UnityEngine.UI.Extensions.Examples
{
    public class Example01CellDto
    {
        public string Message;
    }
}
