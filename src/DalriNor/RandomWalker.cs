/*
 * Moves this object through random points while playing and back to its starting position when
 * stopped. Each step is a DOTween move whose completion chains the next step or, once isPlaying is
 * false, a move home; _tween holds the latest move so Play and Stop can kill it.
 */
using DG.Tweening;
using UnityEngine;

namespace DalriNor
{
    public class RandomWalker : MonoBehaviour
    {
        public Vector2 stepDuration;
        public float cancelDuration;

        
        public bool isPlaying { get; private set; }

        public float range;

        Tween _tween;
        Transform _transform;

        Vector3 _start;

        void Awake () {
            _transform = transform;
            _start = _transform.position;
        }

        public void Play() {
            isPlaying = true;
            // A running step or move home would otherwise go on beside the new walk.
            if (_tween != null && _tween.IsPlaying()) {
                _tween.Kill();
            }
            GoToRandomPoint();
        }

        public void Stop () {
            isPlaying = false;
            GoToStart();
        }

        public void GoToRandomPoint() {
    		_tween = _transform.DOMove(GetRandomPoint(), Util.RandomRange(stepDuration))
                .SetEase(Ease.InOutQuad)
                .OnComplete(()=> {
                    if (isPlaying) {
                        GoToRandomPoint();
                    } else {
                        _tween = _transform.DOMove(_start, cancelDuration);
                    }
                });
        }

        void GoToStart() {
            // Already at the start, nothing new is tweened; a still-running step's completion then
            // moves home itself, since isPlaying is false.
            if (_transform.position != _start) {
                if (_tween != null && _tween.IsPlaying()) {
                    _tween.Kill();
                }
                _tween = _transform.DOMove(_start, cancelDuration);
            }
        }

        Vector3 GetRandomPoint() {
            // Points lie within a sphere around the world origin whose radius swings between 0 and
            // range over time; range 2 at time 3 gives radius 1.
            return Random.insideUnitSphere * Mathf.PingPong(Time.time, range);
        }
    }
}
