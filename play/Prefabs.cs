/*
 * Builds every prefab the scenes instantiate in one call to Build and keeps them in static fields
 * and dictionaries. The Add* helpers copy those into scene components. The fighters table drives
 * the characters: each row becomes an arena prefab plus a character, or the car for Bonus. Stats
 * copies the row's values and Skins adds the skins. Build must run before the Add* helpers,
 * because they read Characters, Gems and Backgrounds, and a second Build clears and refills them.
 * GemContainerButton forwards a row button's click to that row's listener, and ItemName renames
 * copies of list items so their names stay distinct.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CharacterType = CharacterTypeToPrefab.CharacterType;
using GemType = GemTypeToPrefab.GemType;

/// <summary>
/// The game's prefabs with their inspector values: the characters (stats, skins, animation clips), the Bonus car,
/// the gems and their inventory container, the battle tile, the arenas and the list items. Blank placeholder art:
/// each sprite is a plain Sprite with a name.
/// </summary>
public static class Prefabs
{
	/// <summary>
	/// Filled by Build from the fighters table, one entry per row; AddCharacterLoader indexes it by
	/// type, so it throws KeyNotFoundException if Build has not run.
	/// </summary>
	public static Dictionary<CharacterType, GameObject> Characters = new Dictionary<CharacterType, GameObject>();
	/// <summary>
	/// One prefab per GemType value, filled by Build over Enum.GetValues.
	/// </summary>
	public static Dictionary<GemType, GameObject> Gems = new Dictionary<GemType, GameObject>();
	/// <summary>The arenas a BackgroundRandomizer picks from (each character's own arena is its Character.background).</summary>
	public static List<GameObject> Backgrounds = new List<GameObject>();
	/// <summary>
	/// These single prefabs stay null until Build runs.
	/// </summary>
	public static GameObject GemContainer;
	public static GameObject Tile;
	public static GameObject SkinItem;
	public static GameObject RankingItem;
	public static GameObject MessageLabel;
	/// <summary>The Menu's decorative lines (RandomLinesController) and the Anims bench's card and cube.</summary>
	public static GameObject VerticalLine, HorizontalLine, Card, Cube;

	/// <summary>
	/// One row of inspector values for a character; unlocked defaults to true and skins to 3, so
	/// only the locked and two-skin rows set them.
	/// </summary>
	class Fighter
	{
		public CharacterType type;
		public string name, description, arena;
		public float primary, secondary, special, attack, defense, life;
		public bool unlocked = true;
		public CharacterType unlockedBy;
		public int skins = 3;
	}

	/// <summary>
	/// The row order is the order of AddCharacterLoader's list and of Backgrounds.
	/// </summary>
	static readonly Fighter[] fighters = {
		new Fighter { type = CharacterType.Dinnamite, name = "Dinnamite", description = "An afro, a fuse and a short temper.", arena = "Dojo",
			primary = 3, secondary = 4, special = 5, attack = 10, defense = 10, life = 40 },
		new Fighter { type = CharacterType.Vinnie, name = "Vinnie", description = "Runs the pizzeria and the block.", arena = "Pizzeria",
			primary = 4, secondary = 4, special = 4, attack = 11, defense = 9, life = 40 },
		new Fighter { type = CharacterType.Kassandra, name = "Kassandra", description = "Fast kicks from the temple steps.", arena = "Temple",
			primary = 2, secondary = 4, special = 5, attack = 9, defense = 10, life = 42 },
		new Fighter { type = CharacterType.XRaptor, name = "X-Raptor", description = "Half lizard, all teeth.", arena = "Jungle",
			primary = 2, secondary = 2, special = 2, attack = 10, defense = 11, life = 39 },
		new Fighter { type = CharacterType.Fightonator, name = "Fightonator", description = "A robot built for one thing.", arena = "Factory",
			primary = 4, secondary = 3, special = 5, attack = 12, defense = 10, life = 38, unlocked = false, unlockedBy = CharacterType.Kassandra },
		new Fighter { type = CharacterType.Moolk, name = "Moolk", description = "The boss at the end of the story.", arena = "Lair",
			primary = 5, secondary = 5, special = 2, attack = 12, defense = 12, life = 44, unlocked = false, unlockedBy = CharacterType.Moolk, skins = 2 },
		new Fighter { type = CharacterType.Bonus, name = "Berto's Car", description = "The bonus stage: break it before the time runs out.", arena = "Parking",
			primary = 2, secondary = 2, special = 2, attack = 0, defense = 0, life = 40, unlocked = false, unlockedBy = CharacterType.Bonus, skins = 2 },
	};

	/// <summary>
	/// Clearing first makes a second call rebuild rather than append a second set of arenas to
	/// Backgrounds; the dictionaries would simply be overwritten.
	/// </summary>
	public static void Build()
	{
		Characters.Clear();
		Gems.Clear();
		Backgrounds.Clear();
		foreach (Fighter f in fighters) {
			// Every row gets its own arena prefab, which Stats stores as the character's
			// background.
			GameObject arena = Background(f.arena);
			// Moolk's and Bonus's arenas stay out of the random pool, so BackgroundRandomizer
			// picks among the other five.
			if (f.type != CharacterType.Moolk && f.type != CharacterType.Bonus)
				Backgrounds.Add(arena);
			// Bonus takes the car build with its own components and three clips; every other type
			// gets the full fighter build.
			Characters[f.type] = f.type == CharacterType.Bonus ? BonusCar(f, arena) : Character(f, arena);
		}
		foreach (GemType type in Enum.GetValues(typeof(GemType)))
			Gems[type] = Gem(type);
		GemContainer = BuildGemContainer();
		Tile = BuildTile();
		SkinItem = BuildSkinItem();
		RankingItem = BuildRankingItem();
		MessageLabel = BuildMessageLabel();
		VerticalLine = Line("VerticalLine");
		HorizontalLine = Line("HorizontalLine");
		// Card gets only a sprite and Cube only a 3D box collider.
		Card = Engine.Prefab("Card");
		Card.AddComponent<SpriteRenderer>().sprite = Art("Card");
		Cube = Engine.Prefab("Cube");
		Cube.AddComponent<BoxCollider>();
	}

	// ---------- helpers the scenes use ----------

	/// <summary>A CharacterLoader on that object, with a CharacterTypeToPrefab listing every character (Void names none).</summary>
	public static CharacterLoader AddCharacterLoader(GameObject go)
	{
		// Entries follow the fighters order and read Characters[f.type], so Build has to come
		// first.
		CharacterTypeToPrefab types = go.AddComponent<CharacterTypeToPrefab>();
		types.characters = new List<CharacterTypeToPrefab.CharsWithType>();
		foreach (Fighter f in fighters)
			types.characters.Add(new CharacterTypeToPrefab.CharsWithType { name = f.name, character = Characters[f.type], type = f.type });
		CharacterLoader loader = go.AddComponent<CharacterLoader>();
		loader.characterTypeToPrefab = types;
		return loader;
	}

	/// <summary>A GemTypeToPrefab on that object with the prefab of each gem type.</summary>
	public static GemTypeToPrefab AddGemTypes(GameObject go)
	{
		GemTypeToPrefab types = go.AddComponent<GemTypeToPrefab>();
		types.Gems = new List<GemTypeToPrefab.GemWithType>();
		// The list follows the dictionary's enumeration, with each name being the enum name, e.g.
		// "MoreTouches".
		foreach (KeyValuePair<GemType, GameObject> gem in Gems)
			types.Gems.Add(new GemTypeToPrefab.GemWithType { name = gem.Key.ToString(), Gem = gem.Value, type = gem.Key });
		return types;
	}

	/// <summary>A BackgroundRandomizer on that object with the arenas.</summary>
	public static BackgroundRandomizer AddBackgrounds(GameObject go)
	{
		BackgroundRandomizer randomizer = go.AddComponent<BackgroundRandomizer>();
		// ToArray copies the list, so a later Build does not change the array an existing
		// randomizer holds.
		randomizer.backgrounds = Backgrounds.ToArray();
		return randomizer;
	}

	public static Sprite Art(string name)
	{
		// Each call makes a new Sprite, so two calls with the same name give two distinct objects.
		return new Sprite { name = name };
	}

	// ---------- characters ----------

	static GameObject Character(Fighter f, GameObject arena)
	{
		// The prefab is named after the enum value, e.g. "XRaptor", not the display name
		// "X-Raptor".
		GameObject go = Engine.Prefab(f.type.ToString());
		Character character = Stats(go, f, arena);
		go.AddComponent<SpriteRenderer>().sprite = Art(f.type.ToString());
		go.AddComponent<AudioSource>();
		go.AddComponent<PlayerFighter>();
		Animator animator = go.AddComponent<Animator>();
		go.AddComponent<AnimationTransitioner>();
		go.AddComponent<AnimationAlerter>();

		// Child 0 is the effect AnimationAlerter.PlayChildrenAnimation plays; the hit effects follow.
		GameObject effect = Make.Obj("Effect", go);
		effect.AddComponent<SpriteRenderer>().sprite = Art("Effect");
		// The effect has a single 0.5 s clip and starts inactive, so it stays hidden until played.
		effect.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController("Effect", new AnimationClip("effect", 0.5f));
		effect.SetActive(false);
		HitEffectController hitEffects = go.AddComponent<HitEffectController>();
		hitEffects.hitAttacks = new List<HitEffectController.HitAttackType>();
		GameObject hits = Make.Obj("HitEffects", go);
		// One inactive child under HitEffects per AttackType, each registered under its type's
		// name so the controller can find it by type.
		foreach (HitEffectController.AttackType type in Enum.GetValues(typeof(HitEffectController.AttackType))) {
			GameObject hit = Make.Obj(type.ToString(), hits);
			hit.AddComponent<SpriteRenderer>().sprite = Art("HitEffect");
			hit.SetActive(false);
			hitEffects.hitAttacks.Add(new HitEffectController.HitAttackType { name = type.ToString(), hit = hit, type = type });
		}

		// Skins also sets the animator's controller to skin 0's, so a fresh copy starts on the
		// first skin.
		Skins(go, f, animator, FighterClips);
		return go;
	}

	static GameObject BonusCar(Fighter f, GameObject arena)
	{
		// Same stats as a fighter, but no AudioSource, AnimationAlerter or HitEffectController.
		GameObject go = Engine.Prefab(f.type.ToString());
		Stats(go, f, arena);
		go.AddComponent<SpriteRenderer>().sprite = Art("BertoCar");
		go.AddComponent<PlayerFighter>();
		Animator animator = go.AddComponent<Animator>();
		go.AddComponent<BonusCarAnimationTransitioner>();
		BonusBertoCar car = go.AddComponent<BonusBertoCar>();
		// Each is an inactive child with a sprite named after it, handed to BonusBertoCar to
		// switch on.
		car.DamageSound = Inactive("DamageSound", go);
		car.DamageDeath = Inactive("DamageDeath", go);
		car.damageEffect = Inactive("DamageEffect", go);
		// idle while whole, attack1 once under half life, attack2 when destroyed (BonusBertoCar.UpdateLife).
		Skins(go, f, animator, () => new[] { new AnimationClip("idle", 1f), new AnimationClip("attack1", 1f), new AnimationClip("attack2", 1f) });
		return go;
	}

	static Character Stats(GameObject go, Fighter f, GameObject arena)
	{
		// Every character starts at level 1 (real and upgraded), with no experience and skin 0;
		// the float points are copied as they are, and MovementsGenerator later truncates them to
		// int.
		Character c = go.AddComponent<Character>();
		c.Type = f.type;
		c.characterName = f.name;
		c.characterDescription = f.description;
		c.pointsPrimary = f.primary;
		c.pointsSecondary = f.secondary;
		c.pointsSpecial = f.special;
		c.Attack = f.attack;
		c.Defense = f.defense;
		c.Life = f.life;
		c.Experience = 0;
		c.RealLevel = 1;
		c.UpgradedLevel = 1;
		c.unlocked = f.unlocked;
		c.SelectedSkin = 0;
		c.UnlockedBy = f.unlockedBy;
		c.background = arena;
		return c;
	}

	/// <summary>A SkinManager with f.skins skins (the first unlocked), each with its icon and its own controller.</summary>
	static void Skins(GameObject go, Fighter f, Animator animator, Func<AnimationClip[]> clips)
	{
		SkinManager manager = go.AddComponent<SkinManager>();
		manager.characterAnimator = animator;
		manager.skins = new List<Skin>();
		// Only skin 0 starts unlocked; for Moolk, with skins = 2, this makes Moolk_skin0, which is
		// unlocked, and Moolk_skin1, which is locked.
		for (int i = 0; i < f.skins; i++) {
			manager.skins.Add(new Skin {
				skinId = i,
				unlocked = i == 0,
				iconSprite = Art(f.type + "_skin" + i),
				animationController = new RuntimeAnimatorController(f.type + "_skin" + i, clips())
			});
		}
		// Needs f.skins of at least 1; with none, skins[0] throws ArgumentOutOfRangeException.
		animator.runtimeAnimatorController = manager.skins[0].animationController;
	}

	/// <summary>The fighter's clips; each attack lands once, through AnimationAlerter.AlertOpponentHitOrDeath, with the hit the opponent shows.</summary>
	static AnimationClip[] FighterClips()
	{
		// Hit events land partway through each attack, e.g. attack1 lasts 0.6 s and reports Hit1
		// at 0.3 s; the combos reuse Hit2 and Hit3 at 0.7 s and 0.8 s.
		return new[] {
			new AnimationClip("idle", 1f),
			new AnimationClip("walk", 0.8f),
			new AnimationClip("win", 1f),
			new AnimationClip("dead1", 1f),
			new AnimationClip("hit1", 0.5f),
			new AnimationClip("hit2", 0.5f),
			new AnimationClip("hit3", 0.6f),
			new AnimationClip("attack1", 0.6f, Hit(0.3f, AnimationAlerter.HitType.Hit1)),
			new AnimationClip("attack2", 0.8f, Hit(0.4f, AnimationAlerter.HitType.Hit2)),
			new AnimationClip("attack3", 1f, Hit(0.6f, AnimationAlerter.HitType.Hit3)),
			new AnimationClip("attack_combo2", 1f, Hit(0.7f, AnimationAlerter.HitType.Hit2)),
			new AnimationClip("attack_combo3", 1f, Hit(0.8f, AnimationAlerter.HitType.Hit3)),
		};
	}

	static AnimationEvent Hit(float time, AnimationAlerter.HitType hit)
	{
		// The event calls its receiver by method name, so the string must match AnimationAlerter's
		// method; the HitType travels as intParameter.
		return new AnimationEvent(time, "AlertOpponentHitOrDeath") { intParameter = (int)hit };
	}

	// ---------- arenas, gems, tile, list items ----------

	static GameObject Background(string arena)
	{
		// For "Dojo" the prefab is "ArenaDojo" and the sprite name "Arena_Dojo".
		GameObject go = Engine.Prefab("Arena" + arena);
		go.AddComponent<UISprite>().spriteName = "Arena_" + arena;
		return go;
	}

	static GameObject Gem(GemType type)
	{
		GameObject go = Engine.Prefab(type + "Gem");
		Gem gem;
		// Every type not listed above falls to the default; among the shown enum values that is
		// only RewardBonusXP.
		switch (type) {
		case GemType.Attack: gem = go.AddComponent<AttackGem>(); break;
		case GemType.Defense: gem = go.AddComponent<DefenseGem>(); break;
		case GemType.BlockFirstAttack: gem = go.AddComponent<BlockFirstAttackGem>(); break;
		case GemType.DeathBlowSavior: gem = go.AddComponent<DeathBlowSaviorGem>(); break;
		case GemType.MoreTouches: gem = go.AddComponent<MoreTouchesGem>(); break;
		case GemType.RewardBonusMoney: gem = go.AddComponent<RewardBonusMoneyGem>(); break;
		default: gem = go.AddComponent<RewardBonusXPGem>(); break;
		}
		gem.type = type;
		// Every gem prefab starts in the Inventory state.
		gem.state = global::Gem.State.Inventory;
		// Attack is red; Defense and BlockFirstAttack are blue; DeathBlowSavior and RewardBonusXP
		// are green; MoreTouches and RewardBonusMoney fall to yellow.
		switch (type) {
		case GemType.Attack: gem.category = global::Gem.Category.RedBox; break;
		case GemType.Defense:
		case GemType.BlockFirstAttack: gem.category = global::Gem.Category.BlueBox; break;
		case GemType.DeathBlowSavior:
		case GemType.RewardBonusXP: gem.category = global::Gem.Category.GreenBox; break;
		default: gem.category = global::Gem.Category.YellowBox; break;
		}
		// BlockFirstAttack's parameter is a MatchControllerFunctions.BlockAttackType (0-3); DeathBlowSavior's is unused.
		gem.EffectsByRarity = type == GemType.BlockFirstAttack
			? new[] { Rarity(global::Gem.RarityEnum.Infrequent, 0, 1, 2), Rarity(global::Gem.RarityEnum.Rare, 3) }
			: type == GemType.DeathBlowSavior
			? new[] { Rarity(global::Gem.RarityEnum.Epic, 1) }
			: new[] { Rarity(global::Gem.RarityEnum.Frequent, 1), Rarity(global::Gem.RarityEnum.Infrequent, 2),
				Rarity(global::Gem.RarityEnum.Rare, 3), Rarity(global::Gem.RarityEnum.Epic, 4, 5) };
		// The Icon child comes first and the Pressed child second, which starts hidden until a
		// press shows it.
		Make.Sprite("Icon", go, "Gem_" + type);
		gem.PressedEffect = Make.Sprite("Pressed", go, "Gem_Pressed").gameObject;
		gem.PressedEffect.SetActive(false);
		return go;
	}

	/// <summary>
	/// Values are the effect parameters for one rarity; apart from the two special gems, each type
	/// gets 1 at Frequent, 2 at Infrequent, 3 at Rare and 4 or 5 at Epic.
	/// </summary>
	static Gem.EffectByRarity Rarity(Gem.RarityEnum rarity, params int[] values)
	{
		return new Gem.EffectByRarity { name = rarity.ToString(), Rarity = rarity, Values = values };
	}

	/// <summary>An inventory row: its description label first (GemSocket fills the first label), then Equip and Delete.</summary>
	static GameObject BuildGemContainer()
	{
		GameObject go = Engine.Prefab("GemContainer");
		GemClickListener listener = go.AddComponent<GemClickListener>();
		go.AddComponent<ItemName>();
		Make.Label("Description", go);
		// The buttons sit at x 2.5 and 3.7, local to the row, and both point at this row's own
		// listener.
		ContainerButton("Equip", go, listener, GemContainerButton.Action.Equip, new Vector3(2.5f, 0, 0));
		ContainerButton("Delete", go, listener, GemContainerButton.Action.Delete, new Vector3(3.7f, 0, 0));
		return go;
	}

	static void ContainerButton(string name, GameObject container, GemClickListener listener, GemContainerButton.Action action, Vector3 position)
	{
		GameObject button = Make.Obj(name, container, position);
		button.AddComponent<UIButton>();
		button.AddComponent<BoxCollider2D>();
		// The action and listener live on the component, so every copy of the row calls its own
		// listener.
		GemContainerButton click = button.AddComponent<GemContainerButton>();
		click.listener = listener;
		click.action = action;
	}

	static GameObject BuildTile()
	{
		GameObject go = Engine.Prefab("Tile");
		go.AddComponent<SpriteRenderer>().sprite = Art("Tile");
		go.AddComponent<Tile>();
		go.AddComponent<BoxCollider2D>();
		// One 0.5 s clip per tile icon state: primary, secondary, special and error.
		go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController("Tile",
			new AnimationClip("Icono_Primary", 0.5f), new AnimationClip("Icono_Secondary", 0.5f),
			new AnimationClip("Icono_Special", 0.5f), new AnimationClip("Icono_Error", 0.5f));
		return go;
	}

	static GameObject BuildSkinItem()
	{
		GameObject go = Engine.Prefab("SkinItem");
		go.AddComponent<UI2DSprite>();
		go.AddComponent<UIButton>();
		go.AddComponent<BoxCollider2D>();
		SkinSelector selector = go.AddComponent<SkinSelector>();
		go.AddComponent<ItemName>();
		// SkinSelector holds the Locked child as its panel, hidden until a skin is locked;
		// ItemName renames copies of this item after their skin.
		selector.lockedSkinPanel = Make.Sprite("Locked", go, "Lock").gameObject;
		selector.lockedSkinPanel.SetActive(false);
		return go;
	}

	/// <summary>The ranking row: the name on its own label, the score on the second (RankingController).</summary>
	static GameObject BuildRankingItem()
	{
		GameObject go = Engine.Prefab("RankingItem");
		go.AddComponent<UILabel>();
		// The root UILabel takes the name and the child "Score" label the score.
		Make.Label("Score", go);
		return go;
	}

	static GameObject BuildMessageLabel()
	{
		GameObject go = Engine.Prefab("MessageLabel");
		go.AddComponent<UILabel>();
		go.AddComponent<UIButton>();
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<MessageLabel>();
		return go;
	}

	static GameObject Line(string name)
	{
		GameObject go = Engine.Prefab(name);
		go.AddComponent<SpriteRenderer>();
		// Zero gravity keeps the line from falling while its Rigidbody2D moves it; its
		// SpriteRenderer has no sprite set.
		go.AddComponent<Rigidbody2D>().gravityScale = 0;
		return go;
	}

	static GameObject Inactive(string name, GameObject parent)
	{
		GameObject go = Make.Obj(name, parent);
		go.AddComponent<SpriteRenderer>().sprite = Art(name);
		go.SetActive(false);
		return go;
	}
}

/// <summary>
/// A button inside the gem container prefab, as its click list was wired: Equip calls GemClickListener.EquipGem
/// and Delete calls GemClickListener.DeleteGem, each given the container. The reference is to the listener of
/// the same copy (Instantiate re-points it), which a scene's click list could not hold.
/// </summary>
public class GemContainerButton : MonoBehaviour
{
	public enum Action { Equip, Delete }

	public GemClickListener listener;
	public Action action;

	void OnClick()
	{
		// Any action other than Equip goes to DeleteGem, and both calls pass the container, the
		// listener's own object.
		if (action == Action.Equip)
			listener.EquipGem(listener.gameObject);
		else
			listener.DeleteGem(listener.gameObject);
	}
}

/// <summary>
/// Names a copy of a list item after what it holds, once SkinLoader or GemSocket has filled it in, so that typed
/// commands (which find objects by name) can tell the copies apart: Skin0, Skin1...; GemAttack with EquipAttack
/// and DeleteAttack (EquipAttack2... for a second gem of a kind).
/// </summary>
public class ItemName : MonoBehaviour
{
	void Start()
	{
		SkinSelector skin = GetComponent<SkinSelector>();
		// A skin item is named after its skin and never looks for a gem.
		if (skin != null) {
			name = Unique("Skin" + skin.skinId);
			return;
		}
		// The gem can be on this object or a child; without one, nothing is renamed.
		Gem gem = GetComponentInChildren<Gem>();
		if (gem == null)
			return;
		// Uniqueness is checked on the gem name, then "Gem" is cut off; a second Attack row finds
		// "GemAttack" taken, gets "GemAttack2" and suffix "Attack2", and its buttons become
		// "EquipAttack2" and "DeleteAttack2".
		string suffix = Unique("Gem" + gem.type).Substring(3);
		name = "Gem" + suffix;
		foreach (GemContainerButton button in GetComponentsInChildren<GemContainerButton>())
			button.name = button.action + suffix;
	}

	string Unique(string wanted)
	{
		string candidate = wanted;
		// The loop stops at the first name that no other active object holds, and this object's
		// own name counts as free; numbering starts at 2 and is appended as is, so "Skin0" taken
		// gives "Skin02".
		for (int i = 2; GameObject.Find(candidate) != null && GameObject.Find(candidate) != gameObject; i++)
			candidate = wanted + i;
		return candidate;
	}
}
