using UnityEngine;
using UnityEngine.UI;

namespace DalriNor
{
    /// <summary>
    /// A sign that HitMe shows where the camera looks.
    /// </summary>
    public interface IShowOnRayCast
    {
        void ShowMe(Vector3 point, string message);
        void HideMe();
        bool IsActive();
    }

    /// <summary>
    /// A wall's panel, named like its wall: a UI Text shown at a point.
    /// </summary>
    public class Panel : MonoBehaviour, IShowOnRayCast
    {
        public Text text;

        public void ShowMe(Vector3 point, string message) {
            transform.position = point;
            text.text = message;
            gameObject.SetActive(true);
        }

        public void HideMe() {
            gameObject.SetActive(false);
        }

        public bool IsActive() {
            return gameObject.activeSelf;
        }
    }
}
