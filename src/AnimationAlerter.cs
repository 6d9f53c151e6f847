/*
 * Receives animation events on a fighter's model. It passes hit timing to the opponent's
 * AnimationTransitioner and drives the fighter's own Animator, sounds, hit effects and walk tween.
 * Start caches the fighter pivot (this object's parent), the opponent pivot found through
 * OpponentRef, and the opponent's transitioner. The other methods rely on those cached references.
 */
using UnityEngine;
using Puppycode.Puppy2D;

public class AnimationAlerter : MonoBehaviour {

    public enum HitType
    {
        Hit1,
        Hit2,
        Hit3
    };

    private GameObject gameFighterPivot, gameOpponentPivot;
    private AnimationTransitioner gameOpponentAnimationTransitioner;
    private HitEffectController hitEffectController; //This should be located in the Fighter's 3D model
    private float _timeBefore, _timeAfter;

    void Start()
    {
        // Only these three scenes fill the cached references, so methods that use the pivots or
        // the transitioner need one of them to be loaded.
        if (Application.loadedLevelName.Equals("Game") || Application.loadedLevelName.Equals("Bonus") || Application.loadedLevelName.Equals("Anims"))
        {
            _timeBefore = _timeAfter = Time.realtimeSinceStartup;
            gameFighterPivot = gameObject.transform.parent.gameObject;
            gameOpponentPivot = gameFighterPivot.GetComponent<OpponentRef>().gameFighterOpponetPivot;
            gameOpponentAnimationTransitioner = gameOpponentPivot.GetComponentInChildren<AnimationTransitioner>();
            hitEffectController = gameObject.GetComponent<HitEffectController>();
        }
    }

    public void MoveFighterForward()
    {
        Vector3 pos = gameFighterPivot.transform.localPosition;
        // Moves the pivot to a local z of -2, whatever depth it had before.
        pos.z = -2;
        gameFighterPivot.transform.localPosition = pos;
    }

    public void AlertOpponentHit(HitType hit)
    {
        // The enum is sent as its index: Hit1 is 0, Hit2 is 1 and Hit3 is 2.
        gameOpponentAnimationTransitioner.ResponseOfOpponentHit((int)hit);
    }

    public void AlertOpponentHitOrDeath(HitType hit)
    {
        gameOpponentAnimationTransitioner.ResponseOfOpponentHitOrDeath((int)hit);
    }

    public void PlaySound(AudioClip clip)
    {
        gameObject.GetComponent<AudioSource>().PlayOneShot(clip);
    }

    public void ChangeSpeed()
    {
        _timeAfter = Time.realtimeSinceStartup;

        // Changes speed only when 2.5 to 3.5 seconds of real time have passed since the last
        // change. For example, a call 3.0 s later picks a new speed from 0.9 to 1.1 and restarts
        // the window, while a call 1.0 s later does nothing.
        if (_timeAfter - _timeBefore >= 2.5f && _timeAfter - _timeBefore <= 3.5f) //Takes into account a difference in time
        {
            _timeBefore = _timeAfter;
            float speed = Random.Range(0.9f, 1.1f);
            gameObject.GetComponent<Animator>().speed = speed;
        }
    }

    public void StopAnimator()
    {
        gameObject.GetComponent<Animator>().speed = 0;
    }

    public void DeactivateAnimator()
    {
        // Same effect as StopAnimator: a speed of zero freezes the Animator, and the component
        // stays enabled.
        StopAnimator();
    }

    public void PlayChildrenAnimation(string childName)
    {
        GameObject childGO = gameObject.transform.GetChild(0).gameObject;
        if (childGO != null)
        {
            childGO.SetActive(true);
            // Shows the first child, plays the named state on its Animator and passes a callback
            // that turns the child off again.
            childGO.GetComponent<Animator>().PlayWithOptions(childName, () =>
            {
                childGO.SetActive(false);
            });
         
        }
    }

    public void PlayHitEffect(HitEffectController.AttackType type)
    {
        // Turns on the hit object that HitEffectController keeps for this attack type.
        hitEffectController.GetHitAttackType(type).hit.SetActive(true);
    }

    public void EnableTweenMoveForWalk()
    {
        // Rewinds the pivot's tween before enabling and playing it, so each walk starts from the
        // tween's beginning.
        gameFighterPivot.GetComponent<TweenPosition>().ResetToBeginning();
        gameFighterPivot.GetComponent<TweenPosition>().enabled = true;
        gameFighterPivot.GetComponent<TweenPosition>().PlayForward();
    }

    public void PlayAnotherAnimation(string anim)
    {
        gameObject.GetComponent<Animator>().Play(anim);
    }
}
