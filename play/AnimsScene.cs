using UnityEngine;
using CharacterType = CharacterTypeToPrefab.CharacterType;

/// <summary>
/// The Anims scene (a test bench): two fighters facing each other on pivots, so their animation events
/// (AnimationAlerter, AnimationTransitioner, HitEffectController) reach each other; a character card, a block of
/// cubes, an explosion of pieces and a health bar. Click a fighter with a state name to play it (as the
/// animator window does), its pivot to return it to idle (AnimCharacterStopper); click Explosion to set it off
/// (its execute box).
/// </summary>
public static class AnimsScene
{
	static GameObject cube, card;

	public static void Build()
	{
		GameObject cameraObject = Make.Obj("Main Camera", null, new Vector3(0, 0, -10));
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<ShakeEffect>().enabled = false;
		Variables variables = Make.Add<Variables>("Variables");

		GameObject pivot1 = Pivot("Pivot1", -3);
		GameObject pivot2 = Pivot("Pivot2", 3);
		pivot1.AddComponent<OpponentRef>().gameFighterOpponetPivot = pivot2;
		pivot2.AddComponent<OpponentRef>().gameFighterOpponetPivot = pivot1;
		Fighter("Fighter1", CharacterType.Dinnamite, pivot1, variables);
		Fighter("Fighter2", CharacterType.Vinnie, pivot2, variables);

		if (card == null) {
			card = Engine.Prefab("Card");
			card.AddComponent<SpriteRenderer>().sprite = Prefabs.Art("Card");
		}
		Make.Add<CharacterCard>("CharacterCard").charac = card;

		if (cube == null) {
			cube = Engine.Prefab("Cube");
			cube.AddComponent<BoxCollider>();
		}
		Make.Add<GenerateCubeTEST>("Cubes", null).cubePrefab = cube;

		ExplosionEffect explosion = Make.Add<ExplosionEffect>("Explosion");
		explosion.transform.localPosition = new Vector3(0, 3, 0);
		explosion.numberOfParticles = 8;
		explosion.Force = 5;
		for (int i = 0; i < explosion.numberOfParticles; i++) {
			GameObject piece = Make.Obj("Piece", explosion.gameObject, new Vector3(0.2f * (i % 4), 0.2f * (i / 4), 0));
			piece.AddComponent<Rigidbody>().useGravity = false;
			piece.AddComponent<BoxCollider>().enabled = false;
			DestroyObjectScale destroy = piece.AddComponent<DestroyObjectScale>();
			destroy.startDelay = 1;
			destroy.time = 1;
			destroy.enabled = false;
		}
		Make.Wire(explosion.gameObject, text => explosion.execute = true);

		Make.Add<HealthBar>("HealthBar").gameObject.AddComponent<Renderer>();
	}

	static GameObject Pivot(string name, float x)
	{
		GameObject pivot = Make.Obj(name, null, new Vector3(x, 0, 0));
		TweenPosition walk = pivot.AddComponent<TweenPosition>();
		walk.from = pivot.transform.localPosition;
		walk.to = new Vector3(x * 0.6f, 0, 0);
		walk.duration = 0.5f;
		walk.enabled = false;
		AnimCharacterStopper stopper = pivot.AddComponent<AnimCharacterStopper>();
		Make.Wire(pivot, text => stopper.ReturnToIdle());
		return pivot;
	}

	/// <summary>The character under its pivot, with its life bars, as the match loads a fighter.</summary>
	static void Fighter(string name, CharacterType type, GameObject pivot, Variables variables)
	{
		GameObject fighter = (GameObject)Object.Instantiate(Prefabs.Characters[type]);
		fighter.name = name;
		fighter.transform.parent = pivot.transform;
		fighter.transform.localPosition = Vector3.zero;
		fighter.GetComponent<AnimationTransitioner>().variables = variables;
		PlayerFighter player = fighter.GetComponent<PlayerFighter>();
		player.lifebar = Make.Add<UISlider>(name + "Life", pivot);
		player.darklifebar = Make.Add<UISlider>(name + "DarkLife", pivot);
		player.defenseBar = Make.Add<UISlider>(name + "Defense", pivot);
		player.defenseBar.value = 0;
		player.InitializeLife(fighter.GetComponent<Character>().Life);
		Animator animator = fighter.GetComponent<Animator>();
		animator.Play("idle");
		Make.Wire(fighter, state => animator.Play(state));
	}
}
