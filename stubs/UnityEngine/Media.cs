// Stand-in for Unity's sound and art assets: AudioClip, AudioSource and Sprite. There is no sound
// device, so AudioSource.Play prints the clip's name and pitch.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1.0f;

		public void Play()
		{
			Player.Out.WriteLine("play " + (clip == null ? "nothing" : clip.name) + " pitch " + pitch.ToString("0.###"));
		}
	}

	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}
}
