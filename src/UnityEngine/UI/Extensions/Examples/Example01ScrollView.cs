using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.UI.Extensions.Examples
{

    /// <summary>
    /// A ScrollView's specific implementation for Example01.
    /// </summary>
    public class Example01ScrollView : FancyScrollView<Example01CellDto>
    {

        #region MonoBehaviour Functions

        /// <summary>
        /// Called only the first time when the script becomes active.
        /// </summary>
        private new void Awake()
        {
            // Unity calls this Awake, which hides the base one, so the base setup is chained
            // explicitly and runs before the listener is added.
            base.Awake();

            // The position controller drives cell layout through UpdatePosition whenever the
            // scroll moves.
            scrollPositionController.OnUpdatePosition.AddListener(UpdatePosition);
        }

        #endregion

        #region public functions
        /// <summary>
        /// Reflect the data to the view.
        /// </summary>
        public void UpdateData(List<Example01CellDto> data)
        {
            // The data is stored first, because the count and the refresh both read cellData.
            cellData = data;
            scrollPositionController.SetDataCount(cellData.Count);
            UpdateContents();
        }

        #endregion

        #region private variables

        [SerializeField]
        private ScrollPositionController scrollPositionController = null;

        #endregion
    }
}
