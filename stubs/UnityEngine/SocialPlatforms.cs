// Stand-in for Unity's UnityEngine (not the real engine): the SocialPlatforms namespace, only named in a using.
namespace UnityEngine.SocialPlatforms {
	internal class Placeholder {
	}
}
