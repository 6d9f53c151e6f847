using System.Collections.Generic;
using UnityEngine;
using CharacterType = CharacterTypeToPrefab.CharacterType;
using AttackType = HitEffectController.AttackType;
using HitType = AnimationAlerter.HitType;

/// <summary>
/// The Anims scene (a test bench): two fighters facing each other on pivots, so their animation events
/// (AnimationAlerter, AnimationTransitioner, HitEffectController) reach each other; a character card, a block of
/// cubes, an explosion of pieces, a health bar and a remember countdown. The bench's fighters play their own
/// clips with the events the animator window gave them (BenchClips); each landed hit takes 20 life.
/// Click a fighter with a state name to play it (as the animator window does), its pivot to return it to idle
/// (AnimCharacterStopper); click Explosion to set it off (its execute box), HealthBar with a life value
/// (UpdateLifeValue), Remember with a number of seconds (SetRememberSliderValues).
/// </summary>
public static class AnimsScene
{
	public static void Build()
	{
		Make.Camera().AddComponent<ShakeEffect>().enabled = false;
		Variables variables = Make.Add<Variables>("Variables");
		variables.totalDamage = 20;

		GameObject pivot1 = Pivot("Pivot1", -3);
		GameObject pivot2 = Pivot("Pivot2", 3);
		pivot1.AddComponent<OpponentRef>().gameFighterOpponetPivot = pivot2;
		pivot2.AddComponent<OpponentRef>().gameFighterOpponetPivot = pivot1;
		Fighter("Fighter1", CharacterType.Dinnamite, pivot1, variables);
		Fighter("Fighter2", CharacterType.Vinnie, pivot2, variables);

		Make.Add<CharacterCard>("CharacterCard").charac = Prefabs.Card;
		Make.Add<GenerateCubeTEST>("Cubes").cubePrefab = Prefabs.Cube;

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

		HealthBar bar = Make.Add<HealthBar>("HealthBar");
		bar.gameObject.AddComponent<Renderer>();
		Make.Wire(bar.gameObject, text => bar.UpdateLifeValue(float.Parse(text, System.Globalization.CultureInfo.InvariantCulture)));

		RememberSlider remember = Make.Add<RememberSlider>("Remember");
		remember.rememberLabel = Make.Label("RememberSeconds", remember.gameObject);
		remember.rememberSprite = Make.Sprite("RememberFill", remember.gameObject, "Radial");
		Make.Wire(remember.gameObject, text => remember.SetRememberSliderValues(float.Parse(text, System.Globalization.CultureInfo.InvariantCulture)));
	}

	static GameObject Pivot(string name, float x)
	{
		GameObject pivot = GameScene.Pivot(name, null, x);
		AnimCharacterStopper stopper = pivot.AddComponent<AnimCharacterStopper>();
		Make.Wire(pivot, text => stopper.ReturnToIdle());
		return pivot;
	}

	/// <summary>The character under its pivot, with its life bars, as the match loads a fighter.</summary>
	static void Fighter(string name, CharacterType type, GameObject pivot, Variables variables)
	{
		GameObject fighter = Object.Instantiate(Prefabs.Characters[type]);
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
		animator.runtimeAnimatorController = BenchClips(animator.runtimeAnimatorController);
		animator.Play("idle");
		Make.Wire(fighter, state => animator.Play(state));
	}

	/// <summary>
	/// The skin's clips with the events the bench's animator gives them: idle (3 s) ends with ChangeSpeed; walk starts
	/// EnableTweenMoveForWalk; an attack moves forward (MoveFighterForward), lands its hit with its effect and
	/// Wwise sound (PlayHitEffect, LaunchWwiseSoundEvent; the combos' first hits with AlertOpponentHit) and goes
	/// back to idle (PlayAnotherAnimation); win shows the child effect with a sound and stops (PlayChildrenAnimation,
	/// PlaySound, StopAnimator); dead1 ends with DeactivateAnimator.
	/// </summary>
	static RuntimeAnimatorController BenchClips(RuntimeAnimatorController skin)
	{
		Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		foreach (AnimationClip c in skin.clips)
			clips[c.name] = new AnimationClip(c.name, c.length, c.events.ToArray());
		// ChangeSpeed changes the speed only 2.5 to 3.5 s after its last change: the bench's idle lasts 3 s.
		clips["idle"] = new AnimationClip("idle", 3f, clips["idle"].events.ToArray());
		Event(clips["idle"], 3f, "ChangeSpeed");
		Event(clips["walk"], 0, "EnableTweenMoveForWalk");
		Attack(clips["attack1"], AttackType.attack1_hit1);
		Attack(clips["attack2"], AttackType.attack2_hit1);
		Attack(clips["attack3"], AttackType.attack3_hit1);
		Attack(clips["attack_combo2"], AttackType.attack4_hit1, HitType.Hit1);
		Attack(clips["attack_combo3"], AttackType.attack5_hit1, HitType.Hit1, HitType.Hit2);
		Event(clips["win"], 0, "PlayChildrenAnimation").stringParameter = "effect";
		Event(clips["win"], 0, "PlaySound").objectReferenceParameter = new AudioClip { name = "win" };
		Event(clips["win"], clips["win"].length, "StopAnimator");
		Event(clips["dead1"], clips["dead1"].length, "DeactivateAnimator");
		return new RuntimeAnimatorController(skin.name, new List<AnimationClip>(clips.Values).ToArray());
	}

	/// <summary>An attack clip: forward at its start, then the first hits (no damage) before the one it lands.</summary>
	static void Attack(AnimationClip clip, AttackType effect, params HitType[] firstHits)
	{
		float landed = clip.events.Find(e => e.functionName == "AlertOpponentHitOrDeath").time;
		Event(clip, 0, "MoveFighterForward");
		for (int i = 0; i < firstHits.Length; i++)
			Event(clip, landed * (i + 1) / (firstHits.Length + 1), "AlertOpponentHit").intParameter = (int)firstHits[i];
		Event(clip, landed, "PlayHitEffect").intParameter = (int)effect;
		Event(clip, landed, "LaunchWwiseSoundEvent").stringParameter = "Play_Hit";
		Event(clip, clip.length, "PlayAnotherAnimation").stringParameter = "idle";
	}

	static AnimationEvent Event(AnimationClip clip, float time, string function)
	{
		AnimationEvent e = new AnimationEvent(time, function);
		clip.AddEvent(e);
		return e;
	}
}
