/*
 * Builds the board's cell objects and relays their collisions. GenerateBoard replaces any existing
 * children with width × height prefab instances, each named with its flat index and wired so its
 * OnLightCollision calls LightSwitch. LightSwitch punches the board upward, puts it back at its
 * starting position when the punch completes, and raises OnLightSwitch with the cell name, which
 * Game parses as the index.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace DalriNor 
{
    public class GameBoard : MonoBehaviour
    {
        public Transform cellPrefab;
        public ILightSwitch[] cells { get; private set; }

        public Vector3[] moveAxis = new Vector3[]{
            Vector3.left,
            Vector3.right,
            Vector3.up,
            Vector3.down
        };

        public Vector3[] rotateAxis = new Vector3[]{
            Vector3.forward,
            Vector3.back,
            Vector3.up,
            Vector3.down
        };

        public event Action<string> OnLightSwitch;
        Transform _transform;
        Vector3 _start;

        Sequence _sequence;
        
        void Awake() {
            _transform = transform;
            _start = _transform.position;
        }

        public void GenerateBoard(int width, int height) {            
            if (_transform.childCount > 0) {
                // Children are copied to an array first so destroying them does not change the
                // collection being iterated.
                foreach (var child in _transform.Cast<Transform>().ToArray()) {
                    DestroyImmediate(child.gameObject);
                }
            }

            cells = new ILightSwitch[width * height];

            for (var y = 0; y < height; y++) {
                for (var x = 0; x < width; x++) {
                    var instance = Instantiate(cellPrefab);
                    instance.SetParent(_transform);
                    // Integer halves centre the grid on the board: with width 5, -width / 2 is -2,
                    // so x from 0 to 4 gives positions -2 to 2.
                    instance.localPosition = new Vector3(-width / 2 + x, 0, -height / 2 + y);
                    instance.rotation = Quaternion.identity;

                    var i = x + y * width;
                    instance.name = i.ToString();

                    cells[i] = instance.GetComponent<ILightSwitch>();
                    cells[i].OnLightCollision = LightSwitch;
                }
            }
        }

        void LightSwitch(string lightName) {
            _transform.DOPunchPosition(Vector3.up * 2, 0.1f, 10, 1)
            .OnComplete(()=> _transform.position = _start);

            if (OnLightSwitch != null) {
                OnLightSwitch(lightName);
            }
        }
    }
}
