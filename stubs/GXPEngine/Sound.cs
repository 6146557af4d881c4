// Stand-in for the GXPEngine game engine's sound: no sound device is relied on, so it plays
// nothing; the channel it gives keeps its volume.
namespace GXPEngine {
	public class SoundChannel {
		public float Volume { get; set; } = 1;
	}

	public class Sound {
		/// <summary>The channel of the last Play, null until it is played.</summary>
		public SoundChannel lastChannel { get; private set; }

		public Sound(string path) { }

		public SoundChannel Play() {
			lastChannel = new SoundChannel();
			return lastChannel;
		}
	}
}
