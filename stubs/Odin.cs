// Stand-in for Odin Inspector (Sirenix.OdinInspector): its serialized base classes add only editor
// serialization, which this build has no use for.
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public class SerializedMonoBehaviour : MonoBehaviour
    {
    }

    public class SerializedScriptableObject : ScriptableObject
    {
    }
}
