using System;

namespace UnityEngine.UI.Extensions.Examples
{
    /// <summary>
    /// 複数のセルからコンテキストを使用する場合の参考例
    /// 
    /// A sample for Example03.
    /// This class is used to use context from multiple Cells.
    /// </summary>
    public class Example03ScrollViewContext
    {
        /// <summary>
        /// One context is shared by all cells, so a single callback and one selected index serve
        /// the whole list.
        /// </summary>
        public System.Action<Example03ScrollViewCell> OnPressedCell;

        public int SelectedIndex;
    }
}
