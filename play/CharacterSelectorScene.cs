/*
 * Builds the character selector scene from code: one object carries the loaders and type tables,
 * and its CharacterLoader and CharacterTypeToPrefab are handed to the upgrader, the skin loader
 * and both selection components. The lock, the loading text, the gem inventory, the buy panel and
 * the notification panel start inactive. Each click reaches its handler through a lambda that
 * Make.Button or Make.Wire adds to the object's ClickList. The swiper and the squares get their
 * GameModeManager only after it exists, at the end of Build.
 */
using UnityEngine;

/// <summary>
/// The character selector: the shown character with its name, level, upgrade bars, gems and skins; a fast
/// horizontal drag browses; the confirm button goes to the search for an opponent. GameModeManager comes last,
/// so everything its Awake (SelectCharacterAbstract.Initialize) reaches is already there.
/// </summary>
public static class CharacterSelectorScene
{
	public static void Build()
	{
		Make.Camera();

		GameObject data = Make.Obj("Characters");
		// The loader's CharacterTypeToPrefab is reused as types, so the squares, the upgrader and
		// the selectors all read one character list.
		CharacterLoader loader = Prefabs.AddCharacterLoader(data);
		CharacterTypeToPrefab types = loader.characterTypeToPrefab;
		GemsLoader gemsLoader = data.AddComponent<GemsLoader>();
		gemsLoader.GemTypeToPrefab = Prefabs.AddGemTypes(data);

		SwiperController swiper = Make.Add<SwiperController>("Swiper");
		GameObject pivot = Make.Obj("CharacterPivot", null, new Vector3(0, -81, -1));
		UILabel nameLabel = Make.Label("Name", null);
		UILabel subnameLabel = Make.Label("Subname", null);
		GameObject locked = Make.Sprite("Lock", null, "Lock").gameObject;
		// Inactive here; the selectors receive it as LockedCharacterSprite.
		locked.SetActive(false);
		GameObject loading = Make.Obj("Loading");
		Make.Label("LoadingText", loading, "Loading...");
		loading.SetActive(false);

		// A square per character, in the order of CharacterTypeToPrefab.
		BottomSquareSlider squares = Make.Add<BottomSquareSlider>("Squares");
		squares.SquareListContainer = Make.Obj("SquareList", squares.gameObject);
		foreach (CharacterTypeToPrefab.CharsWithType c in types.characters) {
			UISprite square = Make.Sprite("Square" + c.type, squares.SquareListContainer, "Square");
			// The chained assignment makes each square 20 by 20; their positions are left to
			// BottomSquareSlider.
			square.width = square.height = 20;
		}

		// Level, points to spend, the three bars and their upgrade buttons (hidden while the gem inventory is open).
		GameObject playerPanel = Make.Obj("PlayerPanel");
		CharacterLevelUpgrader upgrader = Make.Add<CharacterLevelUpgrader>("Upgrader");
		upgrader.swipeController = swiper;
		upgrader.characterLoader = loader;
		upgrader.UpgradeAvailableSpriteName = "Upgrade_Available";
		upgrader.UpgradeUnavailableSpriteName = "Upgrade_Unavailable";
		upgrader.LevelLabel = Make.Label("Level", playerPanel);
		upgrader.PointsAvailableLabel = Make.Label("PointsAvailable", playerPanel);
		upgrader.arrowPointsAvailable = Make.Sprite("Arrow", playerPanel, "Arrow_Up").gameObject;
		upgrader.AttackSprite = Make.Sprite("AttackBar", playerPanel, "Bar_Attack");
		upgrader.DefenseSprite = Make.Sprite("DefenseBar", playerPanel, "Bar_Defense");
		upgrader.LifeSprite = Make.Sprite("LifeBar", playerPanel, "Bar_Life");
		// global:: is required because, in an expression, the name UpgradeButton first finds this
		// class's UpgradeButton method, and the enum could not be reached through it. The buttons
		// sit 1.2 apart: x = -6, -4.8 and -3.6.
		upgrader.AttackButton = UpgradeButton("UpgradeAttack", playerPanel, upgrader, global::UpgradeButton.ButtonTypeEnum.Attack, -6);
		upgrader.DefenseButton = UpgradeButton("UpgradeDefense", playerPanel, upgrader, global::UpgradeButton.ButtonTypeEnum.Defense, -4.8f);
		upgrader.LifeButton = UpgradeButton("UpgradeLife", playerPanel, upgrader, global::UpgradeButton.ButtonTypeEnum.Life, -3.6f);

		// Gems: three sockets (each click opens or closes the inventory), the inventory with an unequip button per socket.
		GameObject gems = Make.Obj("Gems");
		GemsController gemsController = gems.AddComponent<GemsController>();
		GemsInputManager input = gems.AddComponent<GemsInputManager>();
		// One GemsLoader, the same one the data object holds, is shared by the controller and the
		// input manager.
		gemsController.GemsLoader = input.GemsLoader = gemsLoader;
		gemsController.swiperController = swiper;
		input.controller = gemsController;
		input.GemContainerPrefab = Prefabs.GemContainer;

		UISprite shadow = Make.Sprite("Inventory", null, "Shadow");
		gemsController.shadowSprite = shadow;
		// The panel, grid and description sit under the shadow, so deactivating the shadow hides
		// the whole inventory.
		UIPanel inventoryPanel = Make.Add<UIPanel>("InventoryPanel", shadow.gameObject);
		UIGrid grid = Make.Add<UIGrid>("InventoryGrid", inventoryPanel.gameObject);
		grid.arrangement = UIGrid.Arrangement.Vertical;
		grid.cellHeight = 1.2f;
		UILabel description = Make.Label("GemDescription", shadow.gameObject);
		gemsController.gemDescription = input.descriptionLabel = description;
		input.playerGemsGrid = grid;
		input.gemsInventoryPanel = inventoryPanel;
		// The collider is added after Make.Button, which gives the button only a UIButton and its
		// click.
		Make.Button("CloseGems", shadow.gameObject, text => gemsController.HideGemsPanel()).AddComponent<BoxCollider2D>();
		shadow.gameObject.SetActive(false);

		GemSocket[] sockets = new GemSocket[3];
		for (int i = 0; i < sockets.Length; i++) {
			// Sockets sit at x = 2, 3.2 and 4.4 (y -4); each unequip button uses the same x at y
			// -3, so it sits in line with its socket.
			GameObject socket = Make.Obj("Socket" + (i + 1), gems, new Vector3(2 + 1.2f * i, -4, 0));
			socket.AddComponent<UISprite>().spriteName = "BoxGema_Bloqueada";
			socket.AddComponent<UIButton>();
			socket.AddComponent<BoxCollider2D>();
			sockets[i] = socket.AddComponent<GemSocket>();
			sockets[i].PlayerPanel = playerPanel;
			sockets[i].playerGemsGrid = grid;
			sockets[i].GemContainerPrefab = Prefabs.GemContainer;

			// Unequip: the gem in that socket back to the inventory (GemClickListener.UnequipGem of UnequipGemChooser's gem);
			// on the panel a socket's click opens, which sets GemsController.character.
			GameObject unequip = Make.Obj("Unequip" + (i + 1), shadow.gameObject, new Vector3(2 + 1.2f * i, -3, 0));
			unequip.AddComponent<BoxCollider2D>();
			UnequipGemChooser chooser = unequip.AddComponent<UnequipGemChooser>();
			chooser.gem = sockets[i];
			GemClickListener listener = unequip.AddComponent<GemClickListener>();
			unequip.AddComponent<UIButton>();
			// chooser and listener are declared inside the loop body, so each lambda captures its
			// own pair. GemToUnequip is read at click time, not while building.
			Make.Wire(unequip, text => listener.UnequipGem(chooser.GemToUnequip));
		}
		// The same array instance is given to both components, so they see the same three sockets.
		gemsController.GemsSocket = input.gemSockets = sockets;

		// Skins: a grid filled by SkinLoader (nothing else under it), and the panel a locked skin opens.
		GameObject buyPanel = Make.Obj("BuyPanel");
		Make.Label("BuyText", buyPanel, "Buy this skin");
		// Closing only deactivates the panel.
		Make.Button("CloseBuy", buyPanel, text => buyPanel.SetActive(false)).AddComponent<BoxCollider2D>();
		buyPanel.SetActive(false);
		GameObject skins = Make.Obj("Skins", null, new Vector3(-6, -4, 0));
		skins.AddComponent<UIGrid>().cellWidth = 2.5f;
		SkinLoader skinLoader = skins.AddComponent<SkinLoader>();
		skinLoader.characterLoader = loader;
		skinLoader.skinSelectorPrefab = Prefabs.SkinItem;
		skinLoader.buyPanel = buyPanel;

		Notification notification = Make.Add<Notification>("Notification");
		notification.panel = Make.Obj("NotificationPanel", notification.gameObject);
		notification.title = Make.Label("NotificationTitle", notification.panel);
		notification.message = Make.Label("NotificationMessage", notification.panel);
		Make.Button("CloseNotification", notification.panel, text => notification.panel.SetActive(false)).AddComponent<BoxCollider2D>();
		notification.panel.SetActive(false);

		// Android back returns to the Menu scene.
		Make.Add<AndroidBackScene>("Back").SceneToLoad = "Menu";

		// The two selection modes on one object; its UIButton child is the confirm button (SelectCharacterAbstract.Disable).
		GameObject selector = Make.Obj("Selector");
		SelectCharacter online = selector.AddComponent<SelectCharacter>();
		SelectCharacterOffline offline = selector.AddComponent<SelectCharacterOffline>();
		GameObject confirm = Make.Obj("Confirm", selector, new Vector3(7, -4, 0));
		confirm.AddComponent<UIButton>();
		confirm.AddComponent<BoxCollider2D>();
		// Both selection components get identical references, because GameModeManager decides
		// which one runs.
		foreach (SelectCharacterAbstract select in new SelectCharacterAbstract[] { online, offline }) {
			select.characterTypeToPrefab = types;
			select.characterLevelUpgrader = upgrader;
			select.characterLoader = loader;
			select.nameLabel = nameLabel;
			select.subnameLabel = subnameLabel;
			select.characterPivot = pivot;
			select.gemsParent = gems;
			select.gemsController = gemsController;
			select.LockedCharacterSprite = locked;
			select.LoadingPanel = loading;
			select.onCharacterChangedSoundEvent = "Play_Menu_CharacterChange";
			select.skinLoader = skinLoader;
		}

		// Made after everything it and the selectors use already exists.
		GameModeManager mode = Make.Add<GameModeManager>("GameMode");
		mode.selectCharacterOnline = online;
		mode.selectCharacterOffline = offline;
		swiper.gameMode = mode;
		squares.gameManager = mode;
		// The confirm child (7, -4 under Selector) goes through the manager rather than straight
		// to a selector.
		Make.Wire(confirm, text => mode.ConfirmCharacter());
	}

	/// <summary>
	/// Make.Button adds the UIButton and the click that calls OnUpgradeButtonClick with this type;
	/// the UpgradeButton component carries the same type.
	/// </summary>
	static UISprite UpgradeButton(string name, GameObject parent, CharacterLevelUpgrader upgrader, UpgradeButton.ButtonTypeEnum type, float x)
	{
		GameObject button = Make.Button(name, parent, text => upgrader.OnUpgradeButtonClick(type));
		button.transform.localPosition = new Vector3(x, 3, 0);
		button.AddComponent<BoxCollider2D>();
		button.AddComponent<UpgradeButton>().ButtonType = type;
		// The UISprite is added last and returned; it is what the upgrader keeps as its Attack,
		// Defense or Life button.
		return button.AddComponent<UISprite>();
	}
}
