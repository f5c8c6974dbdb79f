// Stand-in for the Unity engine's API: 2D bodies, circle colliders, collision messages and ray casts.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    /// <summary>Moves by velocity × deltaTime each frame; no gravity.</summary>
    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float mass = 1;

        /// <summary>Applies the force for one fixed step of 0.02 s.</summary>
        public void AddForce(Vector2 force) => velocity += force * 0.02f / mass;
    }

    public class CircleCollider2D : Behaviour {
        public float radius = 0.5f;
    }

    public class Collision2D {
        /// <summary>The other object.</summary>
        public GameObject gameObject;
    }

    public struct RaycastHit2D {
        public CircleCollider2D collider;
        public float distance;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D {
        /// <summary>The nearest collider of the scene that the ray meets within distance.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) {
            Vector2 d = direction.normalized;
            var nearest = new RaycastHit2D { distance = distance };
            foreach (CircleCollider2D collider in SceneManager.Components<CircleCollider2D>().Where(c => c.enabled)) {
                Vector2 m = origin - (Vector2)collider.transform.position;
                float b = Vector2.Dot(m, d), c = Vector2.Dot(m, m) - collider.radius * collider.radius;
                float discriminant = b * b - c;
                if ((c > 0 && b > 0) || discriminant < 0) {
                    continue;
                }
                float t = MathF.Max(0, -b - MathF.Sqrt(discriminant));
                if (t <= nearest.distance) {
                    nearest = new RaycastHit2D { collider = collider, distance = t };
                }
            }
            return nearest;
        }

        /// <summary>Moves the bodies, then sends OnCollisionEnter2D to both objects of each pair of
        /// colliders that overlap now and did not in the previous frame, one of them with a body.</summary>
        internal static HashSet<(CircleCollider2D, CircleCollider2D)> Step(IEnumerable<Rigidbody2D> bodies, List<CircleCollider2D> colliders, HashSet<(CircleCollider2D, CircleCollider2D)> touching) {
            foreach (Rigidbody2D body in bodies) {
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    if ((a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null)
                        && Vector2.Distance(a.transform.position, b.transform.position) < a.radius + b.radius) {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var (a, b) in now.Where(pair => !touching.Contains(pair)).ToList()) {
                SceneManager.SendToScripts(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                SceneManager.SendToScripts(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
            }
            return now;
        }
    }
}
