using UnityEngine;

public class SwiperController : MonoBehaviour
{
    public enum SwipeDirectionEnum
    {
        Left = -1,
        Right = 1
    }

    public delegate void SwipeEvent(bool enabled);

    public SwipeEvent swipeEvent;
    public SwipeDirectionEnum RightDirection = SwipeDirectionEnum.Right;
    public SwipeDirectionEnum LeftDirection = SwipeDirectionEnum.Left;
    public GameModeManager gameMode;
    SelectCharacterAbstract selectCharacter;
    CharacterTypeToPrefab characterTypeToPrefab;
    float timeBefore;
    Vector2 initTouchPos;
    Vector2 firstPressPos;
    bool swipeEnded;

    void Start()
    {
        selectCharacter = gameMode.CurrentSelectCharacterMode;
        characterTypeToPrefab = FindObjectOfType<CharacterTypeToPrefab>();
    }

    void Update()
    {
        MouseEditorSwipe();
        MobileTouchSwipe();
    }

    void MouseEditorSwipe()
    {
        // Input is ignored once selection is finished.
        if (!selectCharacter.selectedFinished)
        {
            if (Input.GetMouseButtonDown(0))
            {
                firstPressPos = Input.mousePosition;
                timeBefore = Time.time;
            }
            if (Input.GetMouseButtonUp(0))
            {
                Vector2 secondPressPos = Input.mousePosition;
                EvaluateSpeed(firstPressPos, secondPressPos);
            }
        }
    }

    void MobileTouchSwipe()
    {
        int fingerCount = 0;
        if (!selectCharacter.selectedFinished)
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    swipeEnded = false;
                    initTouchPos = touch.position;
                    timeBefore = Time.time;
                }

                // swipeEnded is set once a touch is evaluated, so each touch that began is evaluated
                // at most once until a new touch begins.
                if ((touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled) && !swipeEnded)
                {
                    fingerCount++;

                    if (fingerCount == 1 && touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Ended)
                    {
                        swipeEnded = true;
                        Vector2 swipeEndPosition = touch.position;
                        EvaluateSpeed(initTouchPos, swipeEndPosition);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Speed is pixels per second from the last mouse press or touch start; a 300 px drag over 0.2 s gives
    /// 1500 and counts, over 0.5 s gives 600 and is ignored.
    /// </summary>
    void EvaluateSpeed(Vector2 positionBefore, Vector2 positionAfter)
    {
        Vector2 moveVector = (positionAfter - positionBefore).normalized;
        float swipeDistance = Vector2.Distance(positionBefore, positionAfter);
        float currentTime = Time.time;
        float interval = currentTime - timeBefore;
        float speed = swipeDistance / interval;

        if (speed > 1000)
        {
            // A drag toward the right moves to the previous character and a drag toward the left
            // moves to the next one; a mostly vertical drag matches neither test and does nothing.
            if (Vector2.Dot(moveVector, Vector2.right) > Mathf.Abs(moveVector.y))
            {
                SwipeCharacter(SwipeDirectionEnum.Left);
            }

            if (Vector2.Dot(moveVector, -Vector2.right) > Mathf.Abs(moveVector.y))
            {
                SwipeCharacter(SwipeDirectionEnum.Right);
            }
        }
    }

    public void SwipeCharacter(SwipeDirectionEnum swipeDirection)
    {
        int indexDirection = (int)swipeDirection;
        int before = selectCharacter.GetIndexOfCharacterSelected();
        int newIndex = before + indexDirection;

        // Index wraps at both ends: with 4 characters, stepping left from 0 gives 3 and stepping
        // right from 3 gives 0.
        if (newIndex < 0)
        {
            newIndex = characterTypeToPrefab.characters.Count - 1;
        }
        else if (newIndex >= characterTypeToPrefab.characters.Count)
        {
            newIndex = 0;
        }

        // The new character must be selected before its info is shown and before listeners read
        // its unlocked flag.
        selectCharacter.ChangeCharacterWhenSwipe(newIndex);
        selectCharacter.ShowCharacterInfo();

        // Listeners receive whether the newly shown character is unlocked.
        if (swipeEvent != null)
        {
            swipeEvent(selectCharacter.character.unlocked);
        }
    }
}
