/*
 * Moves a rock to a target through a DOTween sequence on its Rigidbody, sometimes via random wall
 * points first, and reacts to each collision with a sound and a particle burst. A hit tagged Light
 * stops that sequence and knocks the rock sideways, and Ground hits are reported through
 * OnCollision.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Random = UnityEngine.Random;

namespace DalriNor {

	public class Rock : MonoBehaviour {

		/// <summary>
		/// Range from which Util.RandomRange picks the total move duration.
		/// </summary>
		public Vector2 speed = new Vector2(0.5f, 0.9f);
		public AudioClip lightSound;
		public AudioClip wallSound;
		public AudioClip groundSound;
		public Transform particlePrefab;

		Rigidbody _rb;
		Transform _transform;
		ParticleSystem _particle;
		AudioSource _audio;
		Sequence _sequence;

		public event Action<string, Rock> OnCollision;

		void Awake() {
			_rb = GetComponent<Rigidbody>();
			_transform = transform;
			_audio = GetComponent<AudioSource>();
		}

		void CreateParticle() {
			Transform t = Instantiate(particlePrefab, _transform.position, Quaternion.identity);
			t.SetParent(_transform);

			_particle = t.GetComponent<ParticleSystem>();
		}

		public void MoveTo(Vector3 position) {
			// MoveTo can run before Awake, so the cached components are filled here.
			if (_rb == null) {
				Awake();
			}

			// Keeps only the height, truncated, so y 3.7 becomes 3.
			int height = (int) _transform.position.y;
			_transform.position = new Vector3(0, height, 0);

			_sequence = DOTween.Sequence();

			float duration = Util.RandomRange(speed);

			// About 30% of moves visit a wall point first and 10% of those a higher second one,
			// e.g. 0.9 seconds splits as 0.3, 0.2, then 0.4.
			if (Random.Range(0f, 1f) > 0.7f) {
				Vector3 dot = GetRandomDotOnWall(8f, 13f);
				_sequence.Append(_rb.DOMove(dot, duration / 3));
				duration -= duration / 3;
				if (Random.Range(0f, 1f) > 0.9f) {
					dot = GetRandomDotOnWall(dot.y, 17f);
					_sequence.Append(_rb.DOMove(dot, duration / 3));
					duration -= duration / 3;
				}
			}
			
			_sequence.Append(_rb.DOMove(position, duration).SetEase(Ease.OutSine));
		}

		Vector3 GetRandomDotOnWall(float start, float end) {
			float x = (Random.Range(0f, 1f) > 0.5f) ? -2.5f : 2.5f;
			float y = Random.Range(start, end);
			float z = (Random.Range(0f, 1f) > 0.5f) ? -2.5f : 2.5f;

			return new Vector3(x, y, z);
		}

		AudioClip GetSound(string tag) {
			if (tag == "Wall") {
				return wallSound;
			}
			else if (tag == "Light") {
				return lightSound;
			}
			else if (tag == "Ground") {
				return groundSound;
			}

			else return null;
		}

		void OnCollisionEnter(Collision collision) {
			string tag = collision.transform.tag;
			if (tag == "Light") {
				_sequence.Kill();
				_rb.velocity = Vector3.zero;
				_transform.position += Vector3.down * 0.5f;
				_rb.AddForce(new Vector3(Random.Range(0f, 5f), 0f, Random.Range(0f, 5f)), ForceMode.Impulse);
			}

			_audio.PlayOneShot(GetSound(tag));

			// Particles are created on the first collision and parented so they follow the rock.
			if (_particle == null) {
				CreateParticle();
			}

			_particle.Play();

			if (OnCollision != null && tag == "Ground") {
				OnCollision(tag, this);
			}
		}

	}
}
