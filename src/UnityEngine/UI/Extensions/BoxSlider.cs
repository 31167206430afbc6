using UnityEngine;
using UnityEngine.Serialization;

namespace UnityEngine.UI.Extensions
{
}
