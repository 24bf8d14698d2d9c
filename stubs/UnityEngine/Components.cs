// Stand-in for Unity's plain components: Animator, AudioSource, AudioClip, ParticleSystem,
// MeshRenderer, Camera, CanvasGroup, the UI's Text, Image and Button, and a NavMeshAgent that
// walks straight to its destination.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = true; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;
        public List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            isPlaying = true;
            played.Add(clip);
        }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip oneShot) { played.Add(oneShot); }

        /// <summary>
        /// This stub plays and records nothing, while Unity plays the clip from a temporary object
        /// at the given position.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip oneShot, Vector3 position) { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play(bool withChildren = true) { isPlaying = true; }
        public void Stop(bool withChildren = true) { isPlaying = false; }
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                return Host.ActiveObjects().Where(g => g.tag == "MainCamera")
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        /// <summary>
        /// The alpha lands in color at once, and the duration and time-scale flag are ignored;
        /// Unity fades the renderer's alpha over the duration and leaves color unchanged.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color.a = alpha; }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        public bool hasPath;
        public Vector3 destination;

        public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, destination) : 0f; } }

        bool Moving { get { return enabled && hasPath && !isStopped && remainingDistance > stoppingDistance; } }

        public Vector3 desiredVelocity { get { return Moving ? (destination - transform.position).normalized * speed : Vector3.zero; } }

        /// <summary>
        /// Always returns true and walks in a straight line with no navmesh, while Unity plans a
        /// path and can fail.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }

        void Update()
        {
            if (!Moving)
                return;
            Vector3 direction = destination - transform.position;
            float step = Mathf.MoveTowards(0f, remainingDistance - stoppingDistance, speed * Time.deltaTime);
            Vector3 flat = new Vector3(direction.x, 0f, direction.z);
            if (flat.sqrMagnitude > 0f)
                transform.rotation = Quaternion.LookRotation(flat);
            transform.position += direction.normalized * step;
        }
    }
}
