using UnityEngine;

/// <summary>
/// The scene's notification panel, a title and a message. Show fills it in and opens it.
/// </summary>
public class Notification : MonoBehaviour {

	public GameObject panel;
	public UILabel title;
	public UILabel message;

	public static void Show(string title, string message)
	{
		Notification notification = FindObjectOfType<Notification>();
		if(notification == null)
		{
			Debug.LogWarning("No notification panel in the scene: " + title + " " + message);
			return;
		}

		notification.title.text = title;
		notification.message.text = message;
		notification.panel.SetActive(true);
	}
}
