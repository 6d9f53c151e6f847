/*
 * Holds inspector references for a matchmaking screen: the animations, tweens, name, rank and
 * ranking labels for each side, the fighter pivots and the character loaders. It also declares an
 * enum of character property indices.
 */
using UnityEngine;
using PuppyBackend.Matchmaking;

public class MatchmakingEvents : MonoBehaviour 
{
	public UI2DSpriteAnimation playerAnimation;
	public UI2DSpriteAnimation enemyAnimation;

	public TweenTransform upperTween;
	public TweenTransform bottomTween;

	public UILabel playerLabel;
	public UILabel enemyLabel;

	public UILabel playerRank;
	public UILabel enemyRank;

	public UILabel playerRanking;
	public UILabel enemyRanking;

	MatchmakingOnline matchmaking;

	public GameObject playerFighterPivot;
	public GameObject enemyFighterPivot;

	public CharacterTypeToPrefab typeToPrefab;
	public CharacterLoader characterLoader;

	public GameObject loadingObject;

	/// <summary>
	/// Numbers the character properties from 0 (Type) to 6 (Experience).
	/// </summary>
	enum CharacterProperty
	{
		Type = 0,
		Attack = 1,
		Defense = 2,
		Life = 3,
		RealLevel = 4,
		UpgradedLevel = 5,
		Experience = 6
	}
}
