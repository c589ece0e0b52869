/*
 * Makes a trapped bubble that shows a colour-specific graphic and, when released, hands itself to
 * a newly spawned pickup object. Start looks up GeneralScript and LevelUI on the object tagged
 * Manager, registers this object in TrappedBubbles and builds the graphic. Released unregisters
 * it, instantiates _prefabPickup, passes the bubble to FoxPickup.Initiate and plays the freed
 * sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopContained : MonoBehaviour
{

    /// <summary>
    /// Shared by every instance; Released sets it after playing the sound and clears it before
    /// returning.
    /// </summary>
    public static bool _audioPlaying = false;

    BubbleBaseScript bubble;
    GeneralScript general;
    LevelUI lvlUI;
    SpriteRenderer sprite;
    public GameObject graphic;
    public Transform graphicHolder;
    public AudioClip _sfxFreed;


    public GameObject _prefabPickup;

    public TrappedSprites sprites;
    public TrappedSpines spines;

    [System.Serializable]
    public class TrappedSprites
    {
        public Sprite blue, green, orange, pink, purple, red, yellow;
    }
    [System.Serializable]
    public class TrappedSpines
    {
        public GameObject blue, green, orange, pink, purple, red, yellow;
    }

    private void Start()
    {
        sprite = transform.Find("BubbleGraphic").GetComponent<SpriteRenderer>();
        lvlUI = GameObject.FindGameObjectWithTag("Manager").GetComponent<LevelUI>();
        general = GameObject.FindGameObjectWithTag("Manager").GetComponent<GeneralScript>();
        bubble = GetComponent<BubbleBaseScript>();

        // The Contains check keeps the object from being listed twice.
        if (!general.TrappedBubbles.Contains(gameObject))
            general.TrappedBubbles.Add(gameObject);

        SetSprite();
    }

    public void Released()
    {
        general.TrappedBubbles.Remove(gameObject);

        GameObject _Pickup = Instantiate(_prefabPickup);
        FoxPickup _script = _Pickup.GetComponent<FoxPickup>();
        // Initiate puts this bubble in the waiting queue and marks it popping, then takes over its
        // removal.
        _script.Initiate (bubble.colour, bubble);

        if (!_audioPlaying) {
            float _p = UnityEngine.Random.Range(0.9f, 1.1f);
            AudioManager.Instance.PlaySFX(_sfxFreed, 0.7f, _p);
            _audioPlaying = true;
        }

        _audioPlaying = false;

    }

    void SetSprite()
    {

        // A colour outside the seven listed leaves graphic as set in the Inspector, which is then
        // reparented as usual.
        if (Common.Instance.GetActualColourFromGroup(bubble.colour) == Common.LibraryColours.Blue) graphic = Instantiate(spines.blue);
        if (Common.Instance.GetActualColourFromGroup(bubble.colour) == Common.LibraryColours.Green) graphic = Instantiate(spines.green);
        if (Common.Instance.GetActualColourFromGroup(bubble.colour) == Common.LibraryColours.Orange) graphic = Instantiate(spines.orange);
        if (Common.Instance.GetActualColourFromGroup(bubble.colour) == Common.LibraryColours.Pink) graphic = Instantiate(spines.pink);
        if (Common.Instance.GetActualColourFromGroup(bubble.colour) == Common.LibraryColours.Purple) graphic = Instantiate(spines.purple);
        if (Common.Instance.GetActualColourFromGroup(bubble.colour) == Common.LibraryColours.Red) graphic = Instantiate(spines.red);
        if (Common.Instance.GetActualColourFromGroup(bubble.colour) == Common.LibraryColours.Yellow) graphic = Instantiate(spines.yellow);

        // Centres the graphic on graphicHolder at unit local scale.
        graphic.transform.SetParent(graphicHolder);
        graphic.transform.localScale = Vector3.one;
        graphic.transform.localPosition = Vector3.zero;
    }
}
