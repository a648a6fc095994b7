// Plain stand-in for the Unity engine's components and assets (4.x API), not the engine: plain
// state that the host reads and sets; plays, emits and forces are recorded, not simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object { }
    public class Texture : Object { }
    public class Font : Object { }
    public class AudioClip : Object { }

    public class Renderer : Component
    {
        public Material material;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>The clips played by PlayOneShot, in order.</summary>
        public readonly List<AudioClip> OneShots = new List<AudioClip>();

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale) => OneShots.Add(clip);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class ParticleEmitter : Component
    {
        public int Emitted;
        public void Emit() => Emitted++;
    }

    public class Collider : Component { }

    public struct WheelHit
    {
        public float sidewaysSlip;
    }

    public class WheelCollider : Collider
    {
        public float motorTorque, steerAngle, brakeTorque, rpm;
        /// <summary>Host: what the physics engine reports of the wheel's contact.</summary>
        public WheelHit GroundHit;

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = GroundHit;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, centerOfMass;
        /// <summary>The positions of the explosions that pushed this body, in order.</summary>
        public readonly List<Vector3> Explosions = new List<Vector3>();

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) =>
            Explosions.Add(explosionPosition);
    }

    public class Collision
    {
        public Rigidbody rigidbody;
        public Vector3 relativeVelocity;
    }
}
