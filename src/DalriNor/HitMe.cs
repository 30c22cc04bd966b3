/*
 * Casts a ray from the screen centre each frame and, when it hits a new point, shows the UI panel
 * whose name matches the hit object with a random message from Game, hiding any other active
 * panel. Panels are registered by their object names in Start.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DalriNor
{
    public class HitMe : MonoBehaviour
    {
        public LayerMask layerMask;
        public float radius;
        public Transform[] panels;

        private Camera _camera;
        private Dictionary<string, IShowOnRayCast> _ui = new Dictionary<string, IShowOnRayCast>();
        private Game _game;

        private Vector3 _current;
        

        void Awake() {
            _camera = Camera.main;
            _game = FindObjectOfType<Game>();
        }

        void Start() {
            foreach (var panel in panels) {
                var key = panel.name;
                var value = panel.GetComponent<IShowOnRayCast>();
                // Two panels with the same name make Dictionary.Add throw.
                _ui.Add(key, value);
            }
        }    

        public void TurnOn(string name, Vector3 point) {
            foreach (var pair in _ui) {
                if (pair.Key == name) {
                    pair.Value.ShowMe(point, _game.GetRandomMessage());
                } else if (pair.Value.IsActive()){
                    pair.Value.HideMe();
                }
            }
        }

        void Update () {       
            var center = new Vector3(_camera.pixelWidth/2, _camera.pixelHeight/2, 0);        
            RaycastHit hit;
            var ray = Camera.main.ScreenPointToRay(center);
            // The ray reaches 20 units on layerMask layers; the panel is placed 0.1 units back
            // along this object's forward from the hit point.
            if (Physics.Raycast(ray, out hit, 20, layerMask)) {
                // Only a changed hit point re-shows a panel, so a steady view does not fetch a new
                // message each frame.
                if (_current != hit.point) {
                    TurnOn(hit.transform.name, hit.point - transform.forward*0.1f);
                    _current = hit.point;
                }            
            }
        }
    }
}
