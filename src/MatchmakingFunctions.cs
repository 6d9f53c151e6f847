/*
 * Sets up the matchmaking screen. On Start it spawns the player's stored fighter under its pivot,
 * fills the name and level labels and raises OnPlayerCharacterLoaded. It spawns the opponent when
 * that opponent's data arrives. LoadFighterChangeScene then plays the closing tweens and loads the
 * next scene asynchronously, raising OnBeforeChangeScene just before that scene is activated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PuppySharedData;
using Puppycode.Util;

public class MatchmakingFunctions : MonoBehaviour
{
    public delegate void PlayerCharacterLoaded(Character playerCharacter);

    public PlayerCharacterLoaded OnPlayerCharacterLoaded;

    public delegate void changeSceneEvent(string scene);

    public changeSceneEvent OnBeforeChangeScene;

    public CharacterTypeToPrefab typeToPrefab;
    public GameObject playerFighterPivot;
    public GameObject enemyFighterPivot;
    public CharacterLoader characterLoader;

    public TweenTransform upperTween;
    public TweenTransform bottomTween;

    public UILabel playerLabel;
    public UILabel enemyLabel;
    public UILabel playerRank;
    public UILabel enemyRank;

    public GameObject panelCentral;
    public GameObject panelExternal;
    public GameObject panelBonus;
    public GameObject loadingPanel;

    public GameObject gameFighterGOP1;
    public GameObject gameFighterGOP2;

    public GameObject gearsSpinning;

    protected int playerLevel;

    public void Start()
    {
        LoadGameFighterPlayer();
    }

    /// <summary>
    /// Any exception while reading the stored type, spawning or loading the character sends the
    /// player back to CharacterSelector. The pivot is moved before the fighter is snapped to it, so
    /// the per-type offset applies, and OnPlayerCharacterLoaded fires only on success.
    /// </summary>
    void LoadGameFighterPlayer()
    {
        try
        {
            CharacterTypeToPrefab.CharacterType charType = PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType>("PlayerCharacterType");
            gameFighterGOP1 = Instantiate(typeToPrefab.GetCharacterPrefab(charType));
            gameFighterGOP1.transform.parent = playerFighterPivot.transform;
            gameFighterGOP1.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            RecolocateFighterIfConcrete(playerFighterPivot, charType, 1);
            gameFighterGOP1.transform.position = playerFighterPivot.transform.position;
            Character playerCharacter = characterLoader.LoadFromPlayerPrefs(charType);
            playerLabel.text = gameFighterGOP1.GetComponent<Character>().characterName;
            playerRank.text = "Level " + playerCharacter.RealLevel.ToString();
            playerLevel = playerCharacter.RealLevel;
            gameFighterGOP1.GetComponent<SkinManager>().UpdateSkin(playerCharacter.SelectedSkin);
            if (OnPlayerCharacterLoaded != null) {
                OnPlayerCharacterLoaded(playerCharacter);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            Application.LoadLevel("CharacterSelector");
        }
    }

    /// <summary>
    /// Can be called more than once: an existing opponent is destroyed and replaced, so only the
    /// newest is kept. Moolk and Fightonator sit at x -170, and every other type sits at x 0.
    /// </summary>
    public void LoadGameFighterOponent(CharacterTypeToPrefab.CharacterType type)
    {
        Debug.Log("Loading enemy on scene");
        gearsSpinning.SetActive(false);
        if (gameFighterGOP2 != null)
        {
            Debug.Log("Enemy already on screen. Destroying");
            Destroy(gameFighterGOP2);
        }
        gameFighterGOP2 = Instantiate(typeToPrefab.GetCharacterPrefab(type));
        Character enemyCharacter = characterLoader.LoadEnemyFromPlayerPrefs(type);
        gameFighterGOP2.transform.parent = enemyFighterPivot.transform;
        gameFighterGOP2.GetComponent<SkinManager>().UpdateSkin(enemyCharacter.SelectedSkin);
        Debug.Log("Enemy loaded on scene");
        gameFighterGOP2.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        if (type == CharacterTypeToPrefab.CharacterType.Moolk)
        {
            enemyFighterPivot.transform.localPosition = new Vector3(-170, -236, -10);
        }
        else if(type == CharacterTypeToPrefab.CharacterType.Fightonator)
        {
            enemyFighterPivot.transform.localPosition = new Vector3(-170, -236, -10);
        }
        else
        {
            enemyFighterPivot.transform.localPosition = new Vector3(0, -236, -10);
        }

        gameFighterGOP2.transform.position = enemyFighterPivot.transform.position;
        enemyLabel.text = enemyCharacter.characterName;
        enemyRank.text = "Level " + enemyCharacter.RealLevel.ToString();
    }

    /// <summary>
    /// Places the pivot by character type and multiplies x by orientation; the player passes 1, so
    /// XRaptor goes to (80, -236, -10). Types not listed go to x 0.
    /// </summary>
    void RecolocateFighterIfConcrete(GameObject fighterPivot, CharacterTypeToPrefab.CharacterType characterType, int orientation)
    {
        switch (characterType)
        {
            case CharacterTypeToPrefab.CharacterType.Moolk:
                fighterPivot.transform.localPosition = new Vector3(170 * orientation, -236, -10);
                break;
            case CharacterTypeToPrefab.CharacterType.XRaptor:
                fighterPivot.transform.localPosition = new Vector3(80 * orientation, -236, -10);
                break;
            case CharacterTypeToPrefab.CharacterType.Fightonator:
                fighterPivot.transform.localPosition = new Vector3(136 * orientation, -236, -10);
                break;
            case CharacterTypeToPrefab.CharacterType.Kassandra:
                fighterPivot.transform.localPosition = new Vector3(25 * orientation, -236, -10);
                break;
            default:
                fighterPivot.transform.localPosition = new Vector3(0, -236, -10);
                break;
        }
    }

    /// <summary>
    /// Waits 1 s, starts the tweens, waits 1 s, removes the DontDestroyOnLoadMusic component if one
    /// is found, waits 0.5 s, then starts loading with activation held back. Unity holds async
    /// progress at 0.9 until activation is allowed, so at that point activation is switched on and
    /// OnBeforeChangeScene fires. The allowSceneActivation test limits that to one call.
    /// </summary>
    public IEnumerator LoadFighterChangeScene(CharacterTypeToPrefab.CharacterType oponentType, string scene)
    {
        yield return new WaitForSeconds(1.0f);
        upperTween.enabled = true;
        bottomTween.enabled = true;
        yield return new WaitForSeconds(1.0f);
        if (FindObjectOfType<DontDestroyOnLoadMusic>() != null)
        {
            Destroy(FindObjectOfType<DontDestroyOnLoadMusic>());
        }
        yield return new WaitForSeconds(0.5f);
        AsyncOperation operation = Application.LoadLevelAsync(scene);
        operation.allowSceneActivation = false;
        while (!operation.isDone)
        {
            if (operation.progress >= 0.9f && !operation.allowSceneActivation)
            {
                operation.allowSceneActivation = true;
                if (OnBeforeChangeScene != null)
                {
                    OnBeforeChangeScene(scene);
                }
            }
            yield return null;
        }
    }
}
