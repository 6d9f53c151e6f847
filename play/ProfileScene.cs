using UnityEngine;

/// <summary>
/// The Profile scene: ProfileControl's point spreading, drawn with GUI (tap its buttons by screen point).
/// </summary>
public static class ProfileScene
{
	public static void Build()
	{
		Make.Camera();
		ProfileControl profile = Make.Add<ProfileControl>("Profile");
		profile.gameObject.AddComponent<AudioSource>();
		profile.sub = new AudioClip { name = "sub" };
		profile.add = new AudioClip { name = "add" };
	}
}
