/*
 * Declares an empty component with no fields or behaviour.
 */
using UnityEngine;

namespace DalriNor
{
    public class CameraSwitch : MonoBehaviour
    {

    }
}
