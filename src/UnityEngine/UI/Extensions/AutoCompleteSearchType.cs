/*
 * Selects between two autocomplete search strategies: array sorting or Linq.
 */
namespace UnityEngine.UI.Extensions
{
    public enum AutoCompleteSearchType
    {
        ArraySort,
        Linq
    }
}
