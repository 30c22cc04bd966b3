using UnityEngine;

namespace DalriNor
{
    /// <summary>
    /// Drops a new rock from its own place onto a cell, and takes it away once it hits the ground.
    /// </summary>
    public class Rocks : MonoBehaviour
    {
        public Rock rockPrefab;

        public void MoveTo(Vector3 position) {
            var rock = Instantiate(rockPrefab, transform.position, Quaternion.identity);
            rock.OnCollision += OnRockCollision;
            rock.MoveTo(position);
        }

        void OnRockCollision(string tag, Rock rock) {
            Destroy(rock.gameObject);
        }
    }
}
