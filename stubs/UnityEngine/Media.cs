// Stands in for Unity's engine: sound, particles, renderers, materials, sprites, camera and screen (values only, nothing drawn or heard).
using System;

namespace UnityEngine;

public class AudioClip : Object
{
	public float length { get; private set; }
	public static AudioClip Create(string name, float length) => new AudioClip { name = name, length = length };
	public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
		new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
}

public class AudioSource : Behaviour
{
	public AudioClip clip;
	public float volume = 1f, pitch = 1f;
	/// <summary>
	/// playOnAwake is only stored and nothing starts the clip when the source is enabled, unlike
	/// Unity, which plays it by itself when this is true.
	/// </summary>
	public bool loop, mute, playOnAwake = true;
	[NonSerialized] double until;
	[NonSerialized] bool looping;
	public bool isPlaying => isActiveAndEnabled && (looping || Time.ut < until - 1e-6);
	public void Play() { looping = loop && clip != null; until = clip != null ? Time.ut + clip.length : 0; }
	public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { if (clip != null) until = Math.Max(until, Time.ut + clip.length); }
	public void Stop() { looping = false; until = 0; }
}

public class ParticleSystem : Component
{
	[NonSerialized] bool playing;
	public bool isPlaying => playing;
	void Each(bool kids, Action<ParticleSystem> f) { if (kids) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) f(p); else f(this); }
	public void Play(bool withChildren = true) => Each(withChildren, p => p.playing = true);
	public void Stop(bool withChildren = true) => Each(withChildren, p => p.playing = false);
}

public class Renderer : Component
{
	public bool enabled = true;
	Material mat;
	[NonSerialized] bool own;
	public Material sharedMaterial { get => mat; set { mat = value; own = false; } }
	public Material material
	{
		get { if (!own) { mat = mat == null ? new Material((Shader)null) : new Material(mat); own = true; } return mat; }
		set { mat = value; own = true; }
	}
}
public class LineRenderer : Renderer
{
	Vector3[] points = new Vector3[2];
	public Color startColor = Color.white, endColor = Color.white;
	public float startWidth = 1f, endWidth = 1f, widthMultiplier = 1f;
	public bool useWorldSpace = true, loop;
	public int positionCount { get => points.Length; set => Array.Resize(ref points, Math.Max(0, value)); }
	public void SetPosition(int index, Vector3 position) => points[index] = position;
}

/// <summary>
/// Any name gives a new Shader here, whereas Unity's Shader.Find returns null for a shader it
/// cannot find.
/// </summary>
public class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }
public class Material : Object
{
	public Color color = Color.white;
	public Shader shader;
	public Material(Shader shader) { this.shader = shader; name = shader?.name ?? "Material"; }
	public Material(Material source) { name = source.name; color = source.color; shader = source.shader; }
}

public class Sprite : Object
{
	public Sprite() { }
	public Sprite(string name) { this.name = name; }
}

public class Camera : Behaviour
{
	public float orthographicSize = 5f;
	const float K = 40f;
	/// <summary>
	/// A fixed 40 pixels per world unit from the screen centre, with world z mapped to reversed
	/// screen x. Camera rotation, projection and orthographicSize are ignored, and z is always 0,
	/// whereas Unity returns depth there.
	/// </summary>
	public Vector3 WorldToScreenPoint(Vector3 p)
	{
		var c = transform.position;
		return new Vector3(Screen.width / 2f - (p.z - c.z) * K, Screen.height / 2f + (p.y - c.y) * K, 0f);
	}
}

public static class Screen
{
	public static int width { get; set; } = 1920;
	public static int height { get; set; } = 1080;
}
