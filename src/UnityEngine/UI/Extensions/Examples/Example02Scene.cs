using System;
using System.Linq;
using UnityEngine;

namespace UnityEngine.UI.Extensions.Examples
{
    /// <summary>
    /// A sample scene for Example02.
    /// </summary>
    public class Example02Scene : MonoBehaviour
    {
        #region MonoBehaviour Functions

        /// <summary>
        /// Initial processing when starting the game.
        /// </summary>
        private void Start()
        {
            // Initialize the data
            var dataList = Enumerable.Range(0, 20)
                .Select(i => new Example02CellDto
                {
                    Message = $"Cell {i}",
                })
                .ToList();

            // Reflect the data to the view
            scrollView.UpdateData(dataList);
        }

        #endregion

        #region private variables

        /// <summary>
        /// Assigned in the inspector. Start passes the data here, so it must be set before play.
        /// </summary>
        [SerializeField]
        private Example02ScrollView scrollView = null;

        #endregion
    }
}
