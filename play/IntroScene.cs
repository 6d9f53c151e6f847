using UnityEngine;

/// <summary>
/// The Intro scene: the presentation message, the backend login with its register panel, and the objects kept
/// across scenes (DontDestroyOnLoad).
/// </summary>
public static class IntroScene
{
	public static void Build()
	{
		BuildPersistent();
		Make.Camera();

		GameObject presentation = Make.Obj("Presentation");
		PresentationMessageController message = presentation.AddComponent<PresentationMessageController>();
		message.label = presentation.AddComponent<UILabel>();
		message.label.text = "Presentation";
		message.typeWritterEffect = presentation.AddComponent<TypewriterEffect>();
		message.typeWritterEffect.onFinished = message.MessageEnded;
		message.loadScene = presentation.AddComponent<LoadScene>();
		message.loadScene.SceneToLoad = "Menu";
		Make.Wire(presentation, text => message.Tap());

		LoadMenuFromIntro loadMenu = Make.Add<LoadMenuFromIntro>("LoadMenu");
		loadMenu.SceneToLoad = "Menu";
		Make.Wire(loadMenu.gameObject, text => loadMenu.LoadMenu());

		Make.Add<AndroidBackScene>("Back").SceneToLoad = "__QUIT__";
	}

	/// <summary>
	/// What the Intro keeps across scenes: the backend (with its panels), the server data, the quit actions and Play
	/// Games. Answers the objects their own Start keeps, which the host keeps when it starts on a later scene.
	/// </summary>
	public static GameObject[] BuildPersistent()
	{
		// The register and reconnect panels go with the DataLoader: its login may answer after the Intro is gone.
		GameObject data = Make.Obj("DataLoader");
		DataLoader loader = data.AddComponent<DataLoader>();
		loader.RegisterPanel = Make.Add<UIPanel>("RegisterPanel", data);
		loader.RegisterPanel.gameObject.SetActive(false);
		Make.Button("Register", loader.RegisterPanel.gameObject, name => loader.UpdateUsername(name));
		loader.ReconnectPanel = Make.Obj("ReconnectPanel", data);

		GameObject[] kept = {
			data,
			Make.Add<ServerDataManager>("ServerDataManager").gameObject,
			Make.Add<OnQuitActions>("OnQuitActions").gameObject
		};
		Make.Add<PlayGamesPersistentData>("PlayGamesPersistentData");
		return kept;
	}
}
