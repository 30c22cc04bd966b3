using System;
using DG.Tweening;
using UnityEngine;

namespace DalriNor
{
    /// <summary>
    /// A board cell as GameBoard and Game use it.
    /// </summary>
    public interface ILightSwitch
    {
        Action<string> OnLightCollision { get; set; }
        float duration { get; set; }
        Vector3 position { get; }

        void Toggle();
        void SetSwitch(bool isOn);
        void Blink(bool isOn);
    }

    /// <summary>
    /// The cell prefab's component: unlit lies face up, lit is turned over about x; a blinking cell
    /// pulses in height.
    /// </summary>
    public class LightCell : MonoBehaviour, ILightSwitch
    {
        public Action<string> OnLightCollision { get; set; }
        public float duration { get; set; } = 0.5f;
        public Vector3 position { get { return transform.position; } }

        bool _isOn;
        Vector3 _scale;
        Tween _turn, _blink;

        void Awake() {
            _scale = transform.localScale;
        }

        public void Toggle() {
            _isOn = !_isOn;
            // A new turn replaces a running one, so the last toggle decides the face.
            if (_turn != null) {
                _turn.Kill();
            }
            _turn = transform.DORotate(new Vector3(Face(), 0, 0), duration);
        }

        public void SetSwitch(bool isOn) {
            _isOn = isOn;
            if (_turn != null) {
                _turn.Kill();
            }
            transform.rotation = Quaternion.Euler(Face(), 0, 0);
        }

        /// <summary>
        /// The pulse never comes back to the cell's own height, and stopping restores it.
        /// </summary>
        public void Blink(bool isOn) {
            if (_blink != null) {
                _blink.Kill();
            }
            transform.localScale = _scale;

            if (isOn) {
                transform.localScale = new Vector3(_scale.x, _scale.y * 1.5f, _scale.z);
                _blink = transform.DOScaleY(_scale.y * 3, 0.3f).SetLoops(-1, LoopType.Yoyo);
            }
        }

        float Face() {
            return _isOn ? 180 : 0;
        }

        void OnCollisionEnter(Collision collision) {
            OnLightCollision(name);
        }
    }
}
